/*
 * Draws a scene-view debug overlay: the waypoint path as lines, then an outline of every grid cell
 * flagged in quadranteComItem at height 300, each with a text label showing its cell indices.
 * quadranteComItem must be at least sizeI by sizeJ, and lstTexto needs one entry per flagged cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class PedestrianDebugQuadrante : MonoBehaviour {

	public Transform[] waypoints;
	public Vector2 offsetQuadrado = Vector2.zero;

	public int offsetI;
	public int offsetJ;

	public int sizeI;
	public int sizeJ;


	private Vector3 p1;
	private Vector3 p2;

	public bool[,] quadranteComItem;

	public List<TextMesh> lstTexto;

	void OnDrawGizmos() {
		if(waypoints == null || waypoints.Length < 1)
			return;
		
		Gizmos.color = Color.yellow;

		// Stops one short of the end so each segment joins a waypoint to the next one; with a
		// single waypoint no line is drawn.
		for(int i = 0; i < waypoints.Length -1; i++)
		{
			Gizmos.color = (i % 3 == 0  ? Color.red : (i % 3 == 1 ? Color.blue : Color.green));
			Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i+1].transform.position);
		}

		p1.y = 300;
		p2.y = 300;

		Gizmos.color = Color.blue;

		// Overwritten on every draw, so only the y of offsetQuadrado set in the inspector has any
		// effect.
		offsetQuadrado.x = -PedestrianManager.PEDESTRIAN_MATRIX_FAR;

		int cont = 0;
		for(int i = 0; i < sizeI; i++)
		{
			for(int j = 0; j < sizeJ; j++)
			{
				if(quadranteComItem[i,j])
				{
					p1.x = (i-offsetI) * PedestrianManager.PEDESTRIAN_MATRIX_FAR + offsetQuadrado.x;
					p1.z = (j - offsetJ)* PedestrianManager.PEDESTRIAN_MATRIX_FAR + offsetQuadrado.y;
					p2 = p1;
					p2.x += PedestrianManager.PEDESTRIAN_MATRIX_FAR;
					Gizmos.DrawLine(p1, p2);
					p1 = p2;
					p2.z -= PedestrianManager.PEDESTRIAN_MATRIX_FAR;
					Gizmos.DrawLine(p1, p2);
					p1 = p2;
					p2.x -= PedestrianManager.PEDESTRIAN_MATRIX_FAR;
					Gizmos.DrawLine(p1, p2);
					p1 = p2;
					p2.z += PedestrianManager.PEDESTRIAN_MATRIX_FAR;
					Gizmos.DrawLine(p1, p2);

					// After the four edges p1 is back at the cell's far-z corner (x0, z0 - F);
					// moving it up by F/2 puts the label at the middle of the west edge. With F =
					// 50, a corner at (0, 0) gives a label at (0, -25).
					p1.z += PedestrianManager.PEDESTRIAN_MATRIX_FAR/2;
					lstTexto[cont].transform.position = p1;
					lstTexto[cont].text = (i)+", "+j;
					cont++;
				}
			}
		}
	}
}
