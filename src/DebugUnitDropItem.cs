/*
 * Drags its object with the touch. A press stores the touch point in game units, and each frame
 * while pressed the move since the last frame is added to the local position, with the coordinates
 * shown on a label.
 */
using UnityEngine;

public class DebugUnitDropItem : MonoBehaviour 
{
    bool press = false;

    Vector2 startPos;

    [SerializeField]
    private UILabel m_lblPos;

    void Update()
    {
        if(press)
        {
            Vector2 GamePos = ConvertPos(InputManager.GetTouchPos(0));
            SubtractionPosition(GamePos);
        }
    }

    public void OnPress(bool press)
    {
        this.press = press;
        startPos = ConvertPos(InputManager.GetTouchPos(0));
    }

    Vector2 ConvertPos(Vector2 pixcelPos)
    {
        // Each axis is converted from display pixels to game units by Configuration.DisplayToGame.
        Vector2 pos = new Vector2((float)Configuration.DisplayToGame(pixcelPos.x),
                                  (float)Configuration.DisplayToGame(pixcelPos.y));
        return pos;
    }

    void SubtractionPosition(Vector2 nguiPos)
    {
        // Example: from (100,50) to (110,45) moves the object by (10,-5).
        Vector3 nextPos = nguiPos - startPos;
        Vector3 currentPos = gameObject.transform.localPosition;
        gameObject.transform.localPosition = nextPos + currentPos;

        // Resetting the start point makes each frame add only its own movement, not the total
        // since the press.
        startPos = ConvertPos(InputManager.GetTouchPos(0));

        SetPosLabel();
    }

    public void SetPosLabel()
    {
        m_lblPos.text = "X :: " + gameObject.transform.localPosition.x + "\n" + "Y :: " + gameObject.transform.localPosition.y;
    }
}
