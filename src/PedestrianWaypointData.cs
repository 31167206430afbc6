/*
 * Serializable record of one generated waypoint: its grid cell, ground position and optional
 * linked neighbour position.
 */
using UnityEngine;

[System.Serializable]
public class PedestrianWaypointData
{
    public int i;
    public int j;
    public float x;
    public float y;
    public float z;

    public float xNext;
    public float yNext;
    public float zNext;

    public string name;
}
