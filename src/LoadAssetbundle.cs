/// <summary>
/// Empty class deriving from SingletonMonoBehaviour of itself, adding no members.
/// </summary>
public class LoadAssetbundle : SingletonMonoBehaviour<LoadAssetbundle> 
{
   
}
