/*
 * Alpha tween that, each time its object is enabled, sets any UISprite on that object fully
 * transparent before the tween runs.
 */
using UnityEngine;
//----------------------------------------------
//    有効化時にスプライトのα値を0にするクラス
//----------------------------------------------


public class TweenAlphaDefaultZero : TweenAlpha
{
   
    private void OnEnable()
    {
        //スプライトがあるならα値を０に
        UISprite sp = this.gameObject.GetComponent<UISprite>();
        if (sp != null)
        {
            sp.alpha = 0;
        }
    }
}
