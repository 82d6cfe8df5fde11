/*
 * Inherits all of LoadIcon's behaviour without adding or overriding anything.
 */
using UnityEngine;

public class LoadUnitIcon : LoadIcon {



}
