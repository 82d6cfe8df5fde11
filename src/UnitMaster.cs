/*
 * Subclass of UnitData that adds no fields or methods of its own.
 */
using UnityEngine;

public class UnitMaster : UnitData {
   
}
