/*
 * Serializable data for one traffic light: the waypoint it controls and its index, its current
 * status, its placement and its three light renderers.
 */
using UnityEngine;

[System.Serializable]
public class TrafficLight
{
    public Waypoint targetWaypoint;
    public int targetWaypointIndex;
    public TraficLightStatus currentStatus;

    public Vector3 position;
    public int rotation;

    [HideInInspector]
    public MeshRenderer[] listOfLights = new MeshRenderer[3];
}
