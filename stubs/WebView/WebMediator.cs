// Stand-in for the web-view plugin's WebMediator: the component that hosts the native web view. The scripts only
// add it to the resident manager object; WebViewWindow (src) shows the pages.
using UnityEngine;

public class WebMediator : MonoBehaviour
{
}
