/*
 * Declares a menu type derived from OokamiBaseMenu that adds no members of its own.
 */
using UnityEngine;

public class DebugMenu : OokamiBaseMenu {

}
