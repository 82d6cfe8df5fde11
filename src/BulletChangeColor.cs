/*
 * On enable, picks one color from the four check flags and recolors the listed particle systems.
 * It can swap in a material whose name contains that color's lowercase word, set their start
 * color, or both, and can then remove itself. The flags are checked in the order Blue, Red, Green,
 * Yellow, so the first checked one wins; with none checked nothing changes. [ExecuteInEditMode]
 * makes OnEnable run in the editor as well.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BulletChangeColor : MonoBehaviour
{
	// Enum
	enum eSelectColor 							// 色列挙
	{
		Blue = 0,
		Red = 1,
		Green = 2,
		Yellow = 3
	}

	// 色
	public bool Blue;										// 青チェック
	public bool Red;										// 赤チェック
	public bool Green;										// 緑チェック
	public bool Yellow;										// 黄色チェック
	private eSelectColor setSelectColor;					// 色情報格納

	public bool isAutoDestroy;								// 色を反映したら自分を削除
	public bool isChangeMt;									// マテリアルを変更するか
	public bool isChangeColor;								// 色を変更するか

	public List<ParticleSystem> m_changePtList = new List<ParticleSystem>();		// 対象リスト
	public List<Material> m_coloreMtList = new List<Material>();					// マテリアルリスト
	private Material useMaterial;													// 使用マテリアル格納用

	public Color newStartColor = new Color(255, 255, 255, 255);						// 変更後のカラー格納
	/// <summary>
	/// When false, ChangeColor keeps each system's current start alpha and takes only r, g and b
	/// from newStartColor.
	/// </summary>
	public bool isAlphaChange = true;												// 変化オンオフ

	public string textField = "";

	void OnEnable()
	{
		// 色選択
		if(Blue){
			setSelectColor = eSelectColor.Blue;
		}else if(Red){
			setSelectColor = eSelectColor.Red;
		}else if(Green){
			setSelectColor = eSelectColor.Green;
		}else if(Yellow){
			setSelectColor = eSelectColor.Yellow;
		}
		else{
			// なにもチェックしてないのなら関数を抜ける
			return;
		}
		// マテリアルを変えるならマテリアル変更
		if(isChangeMt) ChangeMaterial();
		// 色を変えるなら色変更
		if(isChangeColor)ChangeColor();
		// 操作が終わったら消える
		if(isAutoDestroy)DeleteScr();
	}

	/// <summary>  マテリアル変更 </summary>
	void ChangeMaterial()
	{
		if(m_coloreMtList == null)
			return;

		if(m_changePtList != null && m_changePtList.Count > 0)
		{
			// Each case takes the first material in list order whose name contains the lowercase
			// word. string.Contains is case-sensitive, so a name with "Blue" does not match
			// "blue". If nothing matches, useMaterial keeps its previous value (null on the first
			// run), and that value is assigned below.
			switch(setSelectColor)
			{
			case eSelectColor.Blue:
				for(int i = 0; i < m_coloreMtList.Count; i++)
				{
					string str = m_coloreMtList[i].name;
					if(str.Contains("blue"))
					{
						useMaterial = m_coloreMtList[i];
						 break;
					}
				}

				break;
			case eSelectColor.Red:
				for(int i = 0; i < m_coloreMtList.Count; i++)
				{
					string str = m_coloreMtList[i].name;
					if(str.Contains("red"))
					{
						useMaterial = m_coloreMtList[i];
						break;
					}
				}
				break;
			case eSelectColor.Green:
				for(int i = 0; i < m_coloreMtList.Count; i++)
				{
					string str = m_coloreMtList[i].name;
					if(str.Contains("green"))
					{
						useMaterial = m_coloreMtList[i];
						break;
					}
				}
				break;
			case eSelectColor.Yellow:
				for(int i = 0; i < m_coloreMtList.Count; i++)
				{
					string str = m_coloreMtList[i].name;
					if(str.Contains("yellow"))
					{
						useMaterial = m_coloreMtList[i];
						break;
					}
				}
				break;
			}
			// リストのマテリアル達を変更して行く
			for(int i = 0; i < m_changePtList.Count; i++)
			{
				// Null entries in the target list are skipped.
				if(m_changePtList[i] != null)
					m_changePtList[i].renderer.material = useMaterial;
			}
		}
		else
		{
			// データがないのは変更なし
		}

	}
	/// <summary>  色変更 </summary>
	void ChangeColor()
	{
		if(m_changePtList != null)
		{
			for(int i = 0; i < m_changePtList.Count; i++)
			{
				if(m_changePtList[i] != null)
				{
					// Example: newStartColor (1, 0, 0, 1) over a start color with alpha 0.3 gives
					// (1, 0, 0, 0.3).
					if(isAlphaChange == false){
						m_changePtList[i].startColor =
							new Color(newStartColor.r, newStartColor.g, newStartColor.b ,m_changePtList[i].startColor.a);
					}
					else
					{
						m_changePtList[i].startColor = newStartColor;
					}
				}
			}
		}
		else
		{
			// データがないのは変更なし
		}
	}

	// 削除関数
	void DeleteScr()
	{
		// Destroy(this) removes only this component, not the GameObject or its particle systems,
		// so the applied material and color stay.
		Destroy(this);
	}
}
