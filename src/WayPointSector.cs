/*
 * Trigger volume that lists itself in the parent TrafficPoolManager's EnteredSectors while a
 * Player-tagged collider is inside it.
 */
using System.Collections.Generic;
using UnityEngine;

using BlackBoX.Traffic.Simple;
using CharacterPeople;

public class WayPointSector : MonoBehaviour
{
    TrafficPoolManager Poolmanager;
    public List<TrafficSystemCar> CarsInThisSector = new List<TrafficSystemCar>();
    public List<PedestrianController> CharactersInThisSector = new List<PedestrianController>();
    public int[] WayPointsAttachedArray;

    void Start()
    {
        // Looks only at the immediate parent, so the sector must be a direct child of the manager.
        Poolmanager = transform.parent.GetComponent<TrafficPoolManager>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Poolmanager.EnteredSectors.Add(this);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Remove drops a single matching entry, so each exit undoes one enter.
            Poolmanager.EnteredSectors.Remove(this);
        }
    }
}
