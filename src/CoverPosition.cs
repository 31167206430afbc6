/*
 * Holds one cover spot's geometry, occupancy flags, last evaluation results and links to nearby
 * spots; CoverSurface keeps an array of these and CoverSearcher reads and flags them.
 */
using UnityEngine;

[System.Serializable]
public struct CoverPosition
{
	public string editorLabel;
	public Vector3 position;
	public Quaternion direction;
	public int side;
	public Vector3 forward;
	public Vector3 lateral;
	public bool taken;
    public bool backupTaken;
	public float value;
	public float targetDistance;
	public bool isTargetVisible;
	public int next;
	public int prev;
	/// <summary>
	/// Indices into the owning surface's positions array, parallel to siblingDistances.
	/// </summary>
	public int[] siblings;         
	public float[] siblingDistances;
	public Transform referenceTransform;

    public Vector3 WorldPosition { get { return referenceTransform.TransformPoint(position); } }
}
