// Stand-in for NGUI's UIRoot: the top of a UI hierarchy (scripts find it above them).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
