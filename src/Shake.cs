using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour {
    public bool m_IsShake = false;

    //安定させるため
    private Vector3 originPosition;

    // 補正値
    private float shake_intensity = 0.1f;

    private float m_ShakeTime = 1f;
    public void StartShake( float shakeTime = -1f ){
        // A shake still running keeps its origin, and this call's end replaces its end.
        if (m_IsShake) { StopAllCoroutines(); } else { originPosition = transform.localPosition; }
        m_IsShake = true;
        // -1 keeps the previous duration, 1 second at first; any other value also stays for later
        // calls.
        if (shakeTime != -1f)
        {
            m_ShakeTime = shakeTime;
        }
        StartCoroutine(ShakeEnd());
    }

    // Update is called once per frame
    void Update () {
        if (m_IsShake) {
            // Offset radius is shake_intensity, 0.1 local units, around the position saved at
            // start.
            transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
        }
    }

    IEnumerator ShakeEnd() {
        // WaitForSeconds follows scaled time, so Time.timeScale stretches the shake.
        yield return new WaitForSeconds( m_ShakeTime );
        m_IsShake = false;
        transform.localPosition = originPosition;
    }
}
