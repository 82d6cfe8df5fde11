// Stand-in for NGUI's UIDrawCall: the batch that draws widgets of one panel, here only its render queue value.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue = 3000;

	public int finalRenderQueue { get { return renderQueue; } }
}
