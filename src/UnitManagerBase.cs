/*
 * Empty MonoBehaviour subclass that declares no members of its own.
 */
using UnityEngine;
public class UnitManagerBase : MonoBehaviour {

}
