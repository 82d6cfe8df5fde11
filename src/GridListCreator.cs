/*
 * Specializes ScrollListCreator by name only and adds no members.
 */
using UnityEngine;

public class GridListCreator : ScrollListCreator
{
}
