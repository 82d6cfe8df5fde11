/*
 * Sets a sibling TextMesh's colour from r, g, b and alpha every LateUpdate, also in edit mode, so
 * colours set elsewhere are overwritten each frame.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TextMeshAlpha : MonoBehaviour
{
    //カラー
	[Range(0,1f)]
    public float r = 1.0f;
	[Range(0,1f)]
    public float g = 1.0f;
	[Range(0,1f)]
    public float b = 1.0f;

    //エディタに表示するスライダーの最小値、最大値
	[Range(0,1f)]
    //スライドさせるのは透過度
    [SerializeField]
    float alpha = 1.0f;
    
    TextMesh m_TexMesh;

    // 初期化時に呼ばれる
    void OnEnable()
    {
        m_TexMesh = GetComponent<TextMesh>();
        // Applies the colour once immediately, so it is right before the first LateUpdate.
        LateUpdate();
    }

    //Updateの後に実行される、Updateの後のカメラの動作を記録するのに向いています。
    void LateUpdate()
    {
        // Without a TextMesh on this object, nothing happens.
        if (m_TexMesh != null)
        {
            Vector4 color = new Vector4(r, g, b, alpha);

            //テキストメッシュの色を変更する
            m_TexMesh.color = (Color)color;
        }
    }
}
