/*
 * Draws a gimmick unit as a chip on the guild battle map. SetParameter looks up the unit's object
 * and gimmick master data and sets up the chip: main and sub sprites (from gimmick atlases, or a
 * common fallback image), depth, rotation, HP gauge, attribute icon, markers and support symbol.
 * When the unit's tile number has changed, the sprite is offset to the old tile and tweened home,
 * and CompleteScreenOutHandler restores depth and layer when the tween ends. LoadEffect shares a
 * request list and prefab dictionary on GuildBattleManager with other chips, and hands missing
 * effects to the delegate given to SetCallbackEffectLoad. PlayActionEffect later shows the loaded
 * action effect on the map chip while hiding this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GuildBattleChipGimmick : GuildBattleChip
{

    private const int CONST_DEFAULT_SORT_LAYER = (-1);
    private const int CONST_MOVE_SORT_LAYER = (1);


    [SerializeField]
    private UISprite m_sprAttribute;
    [SerializeField]
    private UISprite m_sprSubImage;

    //ギミックのエフェクト表示用オブジェクト(pause、finish でもエフェクトが動くように、オブジェクトで表示する
    [SerializeField]
    private GameObject m_rootFrontEffect;   //前面
    [SerializeField]
    private GameObject m_rootBackEffect;    //後面
    [SerializeField]
    private GameObject m_rootActionEffect;  //不可視状態で指定時間エフェクトが実行されるだけで
    bool m_isLoadEffect;
    string m_tempLoadFrontEffect; //エフェクトロードが終わるまで一時退避
    string m_tempLoadBackEffect;
    string m_tempLoadActionEffect;

    List<ResourceObj> m_resEffectList;
    Action<List<string>> m_callbackEffectLoad;

    /// <summary>
    /// Instance of the action effect made by LoadEffect. PlayActionEffect reparents it and shows
    /// it, and delayDestroy only deactivates it.
    /// </summary>
    GameObject m_actionEffectObject;

    /// <summary>
    /// Object id whose effects were last requested. SetParameter starts LoadEffect only when the
    /// unit's object id differs from this, so the same gimmick does not instantiate its effects
    /// twice.
    /// </summary>
    long m_currentId = -1;
    int m_defaultLayer;
    int m_moveLayer;


    /// <summary>
    /// The layers are looked up by name. The HP gauge is put on the move layer once here, and
    /// SetLayer(int) never touches the gauge afterwards.
    /// </summary>
    void Start()
    {
        m_defaultLayer = LayerMask.NameToLayer("BaseUI");
        m_moveLayer = LayerMask.NameToLayer("EffectAnimation");
        m_uiHpGauge.gameObject.layer = m_moveLayer;
    }

    /// <summary>
    /// Keeps the chain tile on the sprite's position every update, including while the move tween
    /// is running.
    /// </summary>
    public override void OnUpdate()
    {
        //tile が存在する場合は位置情報を代入
        if ( HaveChainTileObject() )
        {
            m_objChainTile.SetPos(m_Sprite.transform.GetPos());
        }
    }

    public override void SetParameter(int reinforcement_num, bool isMyReinforcement, int icon_size, GuildBattleUnitInfo unit, bool isMoveCheck = true)
    {
        // The action root stays inactive so an action effect instantiated under it is hidden until
        // PlayActionEffect moves it out to the map chip.
        m_rootActionEffect.SetActive(false);
        m_nGuildId = unit.m_nTrnGuildId;
        //ギミック画像
        MasterFrontLineObject.ObjectData data = MasterFrontLineObject.Get(unit.m_BattleUnit.m_lObjectId.ToString());
        MasterGimmick.MasterGimmickData gimmickData = null;
        if (data != null)
        {
            gimmickData = MasterGimmick.Get(data.mst_fl_gimmick_id.ToString());
        }
        // Defaults used when an atlas is named but fails to load: the main sprite then still shows
        // the common thumbnail from the common atlas.
        UIAtlas commonAtlas = GuildBattleManager.Instance.GetCommonAtlas();
        UIAtlas atlas = commonAtlas;
        string spriteName = "common_other_thum01";
        UIAtlas atlasSub = commonAtlas;
        string spriteNameSub = "common_other_thum01";
        if (gimmickData != null)
        {
            if (!string.IsNullOrEmpty(gimmickData.main_atlas))
            {
                //メイン画像のロード
                UIAtlas atlasLoaded = ResourceAtlas.GetAtlas(ResourceAtlas.GetGimmickResourceKey((uint)gimmickData.main_resource_id, gimmickData.main_atlas));
                if (atlasLoaded != null)
                {
                    spriteName = gimmickData.main_image;
                    atlas = atlasLoaded;
                    unit.SetMainImage(atlasLoaded, gimmickData.main_image);
                }
                m_Sprite.gameObject.SetActive(true);
                m_Sprite.atlas = atlas;
                m_Sprite.spriteName = spriteName;
            }

            if (!string.IsNullOrEmpty(gimmickData.sub_atlas))
            {
                //サブ画像
                UIAtlas atlasLoaded = ResourceAtlas.GetAtlas(ResourceAtlas.GetGimmickResourceKey((uint)gimmickData.sub_resource_id, gimmickData.sub_atlas));
                if (atlasLoaded != null)
                {
                    spriteNameSub = gimmickData.sub_image;
                    atlasSub = atlasLoaded;
                    unit.SetSubImage(atlasLoaded, gimmickData.sub_image);
                }
            }
        }

        // Sizes the sprite to its atlas sprite's native size, whether the gimmick image or the
        // fallback thumbnail ended up assigned.
        if (gimmickData != null && !string.IsNullOrEmpty(gimmickData.main_atlas))
        {
            m_Sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            m_Sprite.width = m_Sprite.GetAtlasSprite().width;
            m_Sprite.height = m_Sprite.GetAtlasSprite().height;
        }

        m_Sprite.enabled = (gimmickData != null && !string.IsNullOrEmpty(gimmickData.main_atlas));
        if (gimmickData != null && !string.IsNullOrEmpty(gimmickData.sub_atlas))
        {
            m_sprSubImage.atlas = atlasSub;
            m_sprSubImage.spriteName = spriteNameSub;

            m_sprSubImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            m_sprSubImage.width = m_sprSubImage.GetAtlasSprite().width;
            m_sprSubImage.height = m_sprSubImage.GetAtlasSprite().height;
        }
        m_sprSubImage.enabled = (gimmickData != null && !string.IsNullOrEmpty(gimmickData.sub_image));

        //エフェクトを表示する（前面・後面・アクション時
        if (gimmickData != null && m_currentId != unit.m_BattleUnit.m_lObjectId)
        {
            m_currentId = unit.m_BattleUnit.m_lObjectId;
            SceneManager.Instance.StartCoroutine(LoadEffect(gimmickData.front_asset_name, gimmickData.back_asset_name, gimmickData.action_asset_name));
        }


        //sort前後Layer設定
        AddDepth((m_Sprite.depth * (-1)) + (gimmickData != null ? gimmickData.depth + unit.m_nThipNo : 10000));

        //移動表示する
        if (isMoveCheck && unit.m_nPrevThipNo != -1 && unit.m_nPrevThipNo != unit.m_nThipNo && m_nMapChipId != unit.m_nThipNo)
        {
            // Temporarily holds the previous tile so the row and column differences below are
            // measured from it.
            m_nMapChipId = unit.m_nPrevThipNo;
            // Each tile is 80 units. Moving from row 2 to row 5 gives (5 - 2) * 80 = 240 on y, and
            // from column 1 to column 3 gives (3 - 1) * -80 = -160 on x. The sprite starts at the
            // old tile's offset and tweens back to local (0, 0).
            int deff_y = (GuildBattleManager.Instance.ConvertThipNoToRowIdx(unit.m_nThipNo) - GuildBattleManager.Instance.ConvertThipNoToRowIdx(m_nMapChipId)) * 80;
            m_Sprite.transform.SetPosY(deff_y);
            int deff_x = (GuildBattleManager.Instance.ConvertThipNoToColumnIdx(unit.m_nThipNo) - GuildBattleManager.Instance.ConvertThipNoToColumnIdx(m_nMapChipId)) * (-80);
            m_Sprite.transform.SetPosX(deff_x);
            m_isMove = true;
            m_vStartPos.x = m_Sprite.transform.GetPosX();
            m_vStartPos.y = m_Sprite.transform.GetPosY();

            float animation_time = 0.7f;
            Hashtable moveData = new Hashtable();
            moveData.Add("x", 0);
            moveData.Add("y", 0);
            moveData.Add("time", animation_time);
            moveData.Add("isLocal", true);
            // iTween calls CompleteScreenOutHandler by name on this gameObject, so renaming that
            // method stops the move from finishing.
            moveData.Add("oncomplete", "CompleteScreenOutHandler");
            moveData.Add("oncompletetarget", base.gameObject);
            moveData.Add("easetype", iTween.EaseType.easeOutQuad);
            iTween.MoveTo(m_Sprite.gameObject, moveData);

            OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Move);
            //演出チップが移動する時は、演出が終わるまでバトルを進行停止させる
            if (GuildBattleManager.Instance.IsSingleBattle())
            {
                // In a single battle the battle waits for the tween's length. The chip is lifted
                // to a very high depth and the move layer so it draws above the map while moving.
                GuildBattleManager.Instance.SingleBattleWaitGame(animation_time);
                AddDepth(100000);
                SetLayer(m_moveLayer);
                m_Sprite.gameObject.SetActive(false);
                m_Sprite.gameObject.SetActive(true);
            }
            else
            {
                AddDepth(10);
            }
        }
        // From here m_nMapChipId is the new tile, which CompleteScreenOutHandler and
        // PlayActionEffect read.
        m_nMapChipId = unit.m_nThipNo;
        m_lUsrUserId = unit.m_nUsrUserId;

        //HPゲージ
        float hp_value = unit.m_nMaxHp > 0 ? ((float)unit.m_nHp / (float)unit.m_nMaxHp) : 0;
        m_uiHpGauge.value = hp_value;
        m_sprGaugeForeground.color = GuildDataManager.GetGaugeColor(unit, GuildBattleManager.Instance.GetMyGuildId());

        // This method hides the gauge for gimmick-status units or team type 3 and never re-enables
        // it.
        if (unit.IsGimmickStatus() || unit.m_BattleUnit.m_nTeamTypeCd == 3) {
            m_uiHpGauge.foregroundWidget.gameObject.SetActive(false);
            m_uiHpGauge.backgroundWidget.gameObject.SetActive(false);

        }

        //属性表示
        if (unit.m_eUnitType != OokamiConst.eUnitType.NotShow && unit.m_eMoveUnitType != OokamiConst.eUnitType.NotShow)
        {
            m_sprAttribute.gameObject.SetActive(true);
            //ゲージ中央に移動
            m_Sprite.GetParts("ProgressBar").SetOffsetX(-19.0f);
            //属性表示
            m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName(unit.m_eUnitType);
        }
        else
        {
            m_sprAttribute.gameObject.SetActive(false);
        }

        //マーカー表示
        if (unit.IsVisibleMarker())
        {
            m_sprTargetMarker.enabled = true;
            if (unit.IsInterferenceMarker())
                m_sprTargetMarker.spriteName = "guildbattle_icon_blocktarget01"; //妨害マーカー
            else
                m_sprTargetMarker.spriteName = "guildbattle_icon_attacktarget01"; //攻略マーカー
        }
        else
        {
            m_sprTargetMarker.enabled = false;
        }

        //回転
        if (gimmickData != null)
        {
            base.gameObject.transform.SetRotZ(gimmickData.rotation_angle);
        }

        //サポートシンボル
        UpdateSymolSupport(reinforcement_num, isMyReinforcement);
    }

    /// <summary>
    /// Runs when the move tween ends. It clears the move flag and snaps the sprite to its resting
    /// position. In a single battle, it plays a sound if a Special gimmick shares the arrival tile,
    /// then resets depth to 10000 and the layer to default. Otherwise it resets depth to 3.
    /// </summary>
    void CompleteScreenOutHandler()
    {
        m_isMove = false;
        m_Sprite.transform.SetPos(Vector3.zero);

        //バトル進行を一時停止しているため進行させる
        if (GuildBattleManager.Instance.IsSingleBattle())
        {
            //移動後にそのユニットが特殊マスであれば音を鳴らす
            GuildBattleMapChip mapChip = GuildBattleManager.Instance.GetMapChip(m_nMapChipId);
            if(mapChip != null)
            {
                GuildBattleChip[] chips = mapChip.GetBattleChips();
                if (chips != null && chips.Length > 0)
                {
                    for (int j = 0; j < chips.Length; j++)
                    {
                        GuildBattleUnitInfo unitinfo = GuildBattleManager.Instance.GetUnitInfo(chips[j].GetUsrUserId());
                        if (unitinfo != null && unitinfo.IsGimmick())
                        {
                            //マスタから取得
                            MasterFrontLineObject.ObjectData data = MasterFrontLineObject.Get(unitinfo.m_lObjectId.ToString());
                            if (data != null)
                            {
                                MasterGimmick.MasterGimmickData gimmickdata = MasterGimmick.Get(data.mst_fl_gimmick_id.ToString());
                                if (gimmickdata != null && gimmickdata.gimmick_cd == (int)GuildBattleConst.eGimmickCd.Special)
                                {
                                    // support_effect above 10000 plays the up sound and below
                                    // plays the down sound; exactly 10000 plays neither. Only the
                                    // first Special gimmick found is checked.
                                    if (data.support_effect > 10000)
                                    {
                                        OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_011_on_special_mass_up);
                                    }
                                    else if (data.support_effect < 10000)
                                    {
                                        OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_012_on_special_mass_down);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            //座標、layer値をもとに戻す
            AddDepth((m_Sprite.depth * (-1)) + 10000);
            SetLayer(m_defaultLayer);
        }
        else
        {
            AddDepth((m_Sprite.depth * (-1)) + 3);
        }
    }

    private void ChangeSize(int size)
    {
        m_Sprite.width = size;
        m_Sprite.height = size;
    }

    /// <summary>
    /// Shifts every chip widget by the same amount so their draw order relative to each other is
    /// kept.
    /// </summary>
    private void AddDepth(int value)
    {
        m_Sprite.depth += value;
        m_sprSubImage.depth += value;
        m_sprSymbolSupport.depth += value;
        m_uiHpGauge.foregroundWidget.depth += value;
        m_uiHpGauge.backgroundWidget.depth += value;
        m_sprAttribute.depth += value;
        m_lblSupportNum.depth += value;
        m_sprSymbolSupportFrame.depth += value;
        m_sprBlock.depth += value;
        m_sprTargetMarker.depth += value;
        m_lblUnitName.depth += value;
    }

    /// <summary>
    /// Leaves the HP gauge out; its layer was set once in Start.
    /// </summary>
    private void SetLayer(int value)
    {
        m_Sprite.gameObject.layer = value;
        m_sprSubImage.gameObject.layer = value;
        m_sprSymbolSupport.gameObject.layer = value;
        m_lblSupportNum.gameObject.layer = value;
        m_sprSymbolSupportFrame.gameObject.layer = value;
        m_sprBlock.gameObject.layer = value;
        m_sprTargetMarker.gameObject.layer = value;
        m_lblUnitName.gameObject.layer = value;
    }

    /// <summary>
    /// セットしたパラメータを初期化.
    /// </summary>
    public override void ResetParameter()
    {
        base.ResetParameter();
    }

    /// <summary>
    /// ギミックデータからエフェクトをロードして表示する
    /// </summary>
    public IEnumerator LoadEffect(string frontFileName, string backFileName, string actionFileName)
    {
        //演出の同時実行禁止
        while (GuildBattleManager.Instance.isGimmickEffectLoad)
        {
            yield return null;
        }

        var dic = GuildBattleManager.Instance.GetGimmickEffectDictionary();
        List<string> reqList = new List<string>();

        //前面
        if (!string.IsNullOrEmpty(frontFileName) && !GuildBattleManager.Instance.m_gimmickEffectRequestList.Contains(frontFileName))
        {
            reqList.Add(frontFileName);
        }
        else if (!string.IsNullOrEmpty(frontFileName) && dic.ContainsKey(frontFileName))
        {
            GameObject go = Instantiate(dic[frontFileName]) as GameObject;
            if (go != null)
            {
                go.transform.AttachParent(m_rootFrontEffect.transform);
                SetLayer(go, m_rootFrontEffect.layer);
            }
        }

        //後面
        if (!string.IsNullOrEmpty(backFileName) && !GuildBattleManager.Instance.m_gimmickEffectRequestList.Contains(backFileName))
        {
            reqList.Add(backFileName);
        }
        else if (!string.IsNullOrEmpty(backFileName) && dic.ContainsKey(backFileName))
        {
            GameObject go = Instantiate(dic[backFileName]) as GameObject;
            if (go != null)
            {
                go.transform.AttachParent(m_rootBackEffect.transform);
                SetLayer(go, m_rootBackEffect.layer);
            }
        }

        //アクション（非表示で実行
        if (!string.IsNullOrEmpty(actionFileName) && !GuildBattleManager.Instance.m_gimmickEffectRequestList.Contains(actionFileName))
        {
            reqList.Add(actionFileName);
        }
        else if (!string.IsNullOrEmpty(actionFileName) && dic.ContainsKey(actionFileName))
        {
            GameObject go = Instantiate(dic[actionFileName]) as GameObject;
            if (go != null)
            {
                go.transform.AttachParent(m_rootActionEffect.transform);
                SetLayer(go, m_rootActionEffect.layer);
                m_actionEffectObject = go;
            }
        }

        //補充分があれば、リクエストファイルに追加して、ロードする
        if(reqList.Count > 0)
        {
            // Queued names are marked as requested before the callback runs, so other chips asking
            // for them skip requesting them again. With no callback set, nothing is loaded or
            // retried.
            GuildBattleManager.Instance.m_gimmickEffectRequestList.AddRange(reqList);
            if(m_callbackEffectLoad != null)
            {
                m_callbackEffectLoad(reqList);
                // The new pass finds these names in the request list. It waits for the load flag
                // to clear, then instantiates whatever the dictionary holds.
                SceneManager.Instance.StartCoroutine(LoadEffect(frontFileName, backFileName, actionFileName));
            }
        }
    }

    //再帰的に子のレイヤーを再設定する
    public void SetLayer(GameObject gameObject, int layerNo)
    {
        if (gameObject == null)
        {
            return;
        }

        gameObject.layer = layerNo;
        foreach (Transform trans in gameObject.transform)
        {
            SetLayer(trans.gameObject, layerNo);
        }
    }

    /// <summary>
    /// Does nothing if no action effect was loaded. Otherwise the effect is moved to the map chip
    /// of the current tile, so deactivating this chip does not hide it.
    /// </summary>
    public void PlayActionEffect(float playTime)
    {
        if(m_actionEffectObject == null)
        {
            return;
        }

        m_actionEffectObject.transform.AttachParent(GuildBattleManager.Instance.GetMapChip(m_nMapChipId).gameObject);
        this.gameObject.SetActive(false);
        m_actionEffectObject.SetActive(true);

        // Started on SceneManager because this chip's gameObject was just deactivated, and a
        // coroutine cannot run on an inactive object.
        SceneManager.Instance.StartCoroutine(delayDestroy(playTime));
    }

    /// <summary>
    /// After the delay the effect is only deactivated; it stays parented to the map chip.
    /// </summary>
    IEnumerator delayDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (m_actionEffectObject == null)
        {
            yield break;
        }

        //無効化のみ
        m_actionEffectObject.SetActive(false);
    }


    /// <summary>
    /// Called by LoadEffect with the names it newly requested; the callback must load them into the
    /// manager's gimmick effect dictionary.
    /// </summary>
    public void SetCallbackEffectLoad(Action<List<string>> callback)
    {
        m_callbackEffectLoad = callback;
    }

    /// <summary>
    /// エフェクトを表示/非表示にする（外部から制御）
    /// </summary>
    public void SetFrontEffectActive(bool isActive)
    {
        m_rootFrontEffect.SetActive(isActive);
    }

}
