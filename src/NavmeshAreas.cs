/*
 * NavMesh area indices by name, numbered explicitly from zero to three.
 */
using UnityEngine;

public enum NavmeshAreas
{
	Walkable = 0,
	Not_Walkable = 1,
	Jump = 2,
    Streets = 3
}
