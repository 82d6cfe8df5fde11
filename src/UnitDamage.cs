/*
 * Shows a number above a unit as a row of digit sprites, then floats it upward with an iTween
 * move. Play sets the digits' size, colour and layout and picks FadeOut or FadeIn as the per-frame
 * tween callback. Both callbacks go through UpdateScale to change alpha and scale, and OnCompleate
 * hides the object when the move ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitDamage : MonoBehaviour {
  const int CONST_NUMBER_MAX = 8;
  /// <summary>
  /// Hit sizes against enemy and boss targets at which Play enlarges the digits.
  /// </summary>
  const int m_threshold1 = 100000;
  const int m_threshold2 = 300000;
  const int m_threshold3 = 500000;
  const float m_thresholdValue1 = 1.5f;
  const float m_thresholdValue2 = 2.0f;
  const float m_thresholdValue3 = 2.5f;

  [SerializeField]
  List<UISprite> m_uiNumbers = new List<UISprite>();
  /// <summary>
  /// How many digit sprites the last Play showed; UpdateScale fades only these.
  /// </summary>
  int m_Count;

  // Use this for initialization
  void Start() {
  }

  // Update is called once per frame
  void Update() {
  }

  public void Play(int num, UnitBase target, float offset, bool flagCare, Color color) {
    // Large hits on enemies override offset: 320000 passes m_threshold2, so offset becomes 72,
    // then 57.6 after the 0.8 factor.
    if (target.MyStanding == UnitData.eKindStanding.Enemy || target.MyStanding == UnitData.eKindStanding.BossEnemy) {
      if (num >= m_threshold3) {
        offset = 90;
      }
      else if (num >= m_threshold2) {
        offset = 72f;
      }
      else if (num >= m_threshold1) {
        offset = 54f;
      }
    }

    gameObject.SetActive(true);
    transform.SetPos(target.GetDamagePos());
    int absVal = Math.Abs(num);
    var numStr = absVal.ToString();
    offset *= 0.8f;
    // Half the row width, since each digit advances offset * 0.65; subtracting it centres the row.
    // Three digits at offset 40 give 39.
    var add = ((numStr.Length * offset * 0.65f) / 2f);

    if (flagCare) {
      color = UtilColor.Green;
      color.a = 0.3f;
    }

    // Digits beyond the sprite list are dropped, so a long number shows only its leading digits.
    m_Count = (numStr.Length < m_uiNumbers.Count) ? numStr.Length : m_uiNumbers.Count;
    for (int i = 0; i < m_Count; i++) {

      var uiNum = m_uiNumbers[i];
      uiNum.gameObject.SetActive(true);
      uiNum.spriteName = "score" + numStr[i];
      uiNum.SetDimensions((int)offset, (int)offset);
      uiNum.color = color;
      uiNum.transform.AttachParent(transform, new Vector3(((offset * i * 0.65f) - add), (offset / 2), 0));
    }
    for (int i = m_Count; i < m_uiNumbers.Count; i++) {
      m_uiNumbers[i].gameObject.SetActive(false);
    }

    Hashtable ht = new Hashtable();
    if (!flagCare) {
      transform.SetScale(1);
      ht.Add("x", 0.02f);
      ht.Add("onupdate", "FadeOut");
    }
    else {
      transform.SetScale(0.5f);
      ht.Add("onupdate", "FadeIn");
    }
    ht.Add("y", 0.04f);
    ht.Add("time", 1.0f);
    ht.Add("oncomplete", "OnCompleate");

    // Stopping first keeps a replayed popup from running two moves at once.
    iTween.Stop(gameObject);
    iTween.MoveAdd(gameObject, ht);
  }

  void UpdateScale(float deltaTime) {
    // Alpha is read from the first sprite only, so the list must not be empty.
    float alpha = m_uiNumbers[0].alpha;
    alpha += deltaTime;
    if (alpha > 1) alpha = 1;
    else if (alpha < 0) alpha = 0;
    for (int i = 0; i < m_Count; i++) {
      m_uiNumbers[i].alpha = alpha;
    }

    // Scale grows during FadeIn and shrinks during FadeOut, by a third of the frame time per call.
    float scale = transform.GetScaleX() + (deltaTime / 3f);
    transform.SetScale(scale);
  }

  void FadeIn() {
    UpdateScale(TimeManager.deltaTime);
  }
  void FadeOut() {
    UpdateScale(-TimeManager.deltaTime);
  }

  void OnCompleate() {
    gameObject.SetActive(false);
  }
}
