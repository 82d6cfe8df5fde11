/*
 * Builds a quest unit in a fixed order: the root, a body collider with a gravity-free and fully
 * frozen Rigidbody, an attack-range collider, then the model under the body with its texture and
 * weapons, its motion, and a cargo for bullet units. The unit component is added last and gets its
 * standing and hit area before InitParam runs. CreateHorse and CreateSpectrums place a ready-made
 * horse or an empty collider object under a given parent.
 */
using UnityEngine;

/// <summary>
/// クエストのユニット生成：読み込み済みのモデル・テクスチャ・武器・モーションからユニットのGameObjectを組み立てる。
/// The object is "立場 / model (体の当たり判定) / model (モデル)" and "立場 / hitArea (攻撃範囲)", as UnitBase.InitParam and
/// the collision handlers expect (a bullet unit also "立場 / cargo", as UnitDangan.InitDangan expects), and carries the unit
/// class of its standing. Each collider relays its contacts to the unit through CheckHit; the body has the Rigidbody.
/// </summary>
public static class UnitFactory
{
	public static GameObject CreateUnit(UnitData.eKindStanding standing, string modelName, string texName, int weaponCd, string animationNo, Transform parent)
	{
		QuestResourceManager resource = SingletonMonoBehaviour<QuestResourceManager>.Instance;

		// The enum name becomes the object name, for example "Dangan" for a bullet unit.
		GameObject root = new GameObject(standing.ToString());
		root.transform.parent = parent;
		root.transform.localPosition = Vector3.zero;
		root.transform.localScale = Vector3.one;

		// 当たり判定
		GameObject hit = new GameObject(QuestConstants.UNIT_MODEL_OBJ_NAME);
		hit.transform.parent = root.transform;
		hit.transform.localPosition = Vector3.zero;
		BoxCollider bodyBox = hit.AddComponent<BoxCollider>();
		// 大ボス・レイドボスの体は出現時に中心を5下げる (UnitManager.AppearBossEnemy)：自分の列から下へ全長11マス
		if (standing == UnitData.eKindStanding.BossEnemy &&
			(SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest || SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle))
		{
			// Other units keep the BoxCollider's default 1x1x1 size.
			bodyBox.size = new Vector3(1.0f, 11.0f, 1.0f);
		}
		hit.AddComponent<CheckHit>().parent = root;
		Rigidbody body = hit.AddComponent<Rigidbody>();
		body.useGravity = false;
		// FreezeAll stops physics from moving or turning the body. The Rigidbody is still needed,
		// because Unity reports contacts only when at least one side has one.
		body.constraints = RigidbodyConstraints.FreezeAll;

		// 攻撃範囲
		GameObject area = new GameObject("hitArea");
		area.transform.parent = root.transform;
		area.transform.localPosition = Vector3.zero;
		area.AddComponent<BoxCollider>();
		// The range collider keeps its default size here and reaches the unit as HitArea.
		area.AddComponent<CheckHit>().parent = root;

		// モデル
		GameObject model = resource.GetInstanceObj(QuestResourceManager.eKindQuestResource.UnitModel, uint.Parse(modelName));
		model.name = QuestConstants.UNIT_MODEL_OBJ_CHILD_NAME;
		model.transform.parent = hit.transform;
		model.transform.localPosition = Vector3.zero;
		Texture tex = resource.GetTexture(QuestResourceManager.eKindQuestResource.UnitTex, uint.Parse(texName));
		if (tex != null)
		{
			foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>())
			{
				// Renderer.material gives each renderer its own material instance, so the shared
				// asset is not changed.
				renderer.material.mainTexture = tex;
			}
		}

		// 武器（左手は両手武器のみ）
		UnitManager units = SingletonMonoBehaviour<UnitManager>.Instance;
		// Without weapon use neither hand gets a model; a left-hand model is only ever added along
		// with the right-hand one.
		if (units.IsWeaponUse(weaponCd))
		{
			AttachWeapon(resource.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponModelR, (uint)weaponCd), model.transform);
			if (units.IsWeaponBothHands(weaponCd))
			{
				AttachWeapon(resource.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponModelL, (uint)weaponCd), model.transform);
			}
		}

		// モーション
		SingletonMonoBehaviour<AnimationDataManager>.Instance.SetUnitAnimation(model, animationNo);

		// 弾ユニットはカーゴを引く
		if (standing == UnitData.eKindStanding.Dangan)
		{
			// The cargo sits under the root beside the body, not under the model.
			GameObject cargo = units.CreateCargo();
			cargo.name = QuestConstants.CARGO_MODEL_NAME;
			cargo.transform.parent = root.transform;
			cargo.transform.localPosition = Vector3.zero;
		}

		// The component is added last, so InitParam runs on the finished hierarchy with MyStanding
		// and HitArea already set.
		UnitBase unit = AddUnit(root, standing);
		unit.MyStanding = standing;
		unit.HitArea = area.GetComponent<BoxCollider>();
		unit.InitParam();
		return root;
	}

	/// <summary>戦馬（弾ユニットの0番）</summary>
	public static GameObject CreateHorse(Transform parent)
	{
		GameObject horse = SingletonMonoBehaviour<UnitManager>.Instance.CreateHorse();
		horse.transform.parent = parent;
		horse.transform.localPosition = Vector3.zero;
		horse.transform.localScale = Vector3.one;
		return horse;
	}

	/// <summary>弾（スペクトラム）を出す親：当たり判定つき (当たりは弾ユニットへ知らせる)</summary>
	public static GameObject CreateSpectrums(Transform parent)
	{
		GameObject spectrum = new GameObject(QuestConstants.SPECTRUM_MODEL_NAME);
		spectrum.transform.parent = parent;
		spectrum.transform.localPosition = Vector3.zero;
		spectrum.transform.localScale = Vector3.one;
		spectrum.AddComponent<BoxCollider>();
		// GetComponentInParent starts at parent itself, so parent must be on or inside a unit that
		// has been built, or the lookup fails.
		spectrum.AddComponent<CheckHit>().parent = parent.GetComponentInParent<UnitBase>().gameObject;
		return spectrum;
	}

	private static void AttachWeapon(GameObject weapon, Transform model)
	{
		weapon.transform.parent = model;
		weapon.transform.localPosition = Vector3.zero;
		// Only position and rotation are reset; the weapon keeps its own scale.
		weapon.transform.localRotation = Quaternion.identity;
	}

	private static UnitBase AddUnit(GameObject root, UnitData.eKindStanding standing)
	{
		switch (standing)
		{
		case UnitData.eKindStanding.Wall:
			return root.AddComponent<UnitWall>();
		case UnitData.eKindStanding.Guard:
			return root.AddComponent<UnitGuard>();
		case UnitData.eKindStanding.Princess:
			return root.AddComponent<UnitPrincess>();
		case UnitData.eKindStanding.Dangan:
			return root.AddComponent<UnitDangan>();
		case UnitData.eKindStanding.BossEnemy:
			return root.AddComponent<UnitBossEnemy>();
		case UnitData.eKindStanding.Nubobo:
			return root.AddComponent<UnitNubobo>();
		case UnitData.eKindStanding.OtherUnit:
			return root.AddComponent<UnitOther>();
		// Any standing that is not listed above gets UnitWeakEnemy.
		default:
			return root.AddComponent<UnitWeakEnemy>();
		}
	}
}
