/*
 * Holds the traffic and pedestrian prefabs, pools and limits, and exposes itself through a static
 * instance. Awake sets that instance and lowers MaxCars according to the quality level. Start
 * collects every WayPointSector among its children, and those sectors add themselves to
 * EnteredSectors and remove themselves again as the player moves through them.
 */
using System.Collections.Generic;
using UnityEngine;

using BlackBoX.Traffic.Simple;
using CharacterPeople;

public class TrafficPoolManager : MonoBehaviour
{
    [Header("Array Order:")]
    [Header("DefaultCar, Lamborguinni, Mustang")]
    [Header("PoliceCar, Suv, TaxiCab")]
    [Header("FirePierce, SchoolBus, Truck")]
    [Space(5)]
    public GameObject[] TrafficCars;
    public GameObject[] LifeCharacters;


    public List<TrafficSystemCar> CarsToUse = new List<TrafficSystemCar>();
    public List<PedestrianController> CharactersToUse = new List<PedestrianController>();
    public List<Transform> CharactersToUseNav = new List<Transform>();
    public int MaxCars = 20;
    public int MaxChars = 20;
    public int DespawnDistance = 100;
    public int MaxUnmovedDistance = 50;
    public WayPointSector[] waypointSectors;
    public List<WayPointSector> EnteredSectors = new List<WayPointSector>();
    public float TimerUnmove;
    private const float DelayToCalculateUnmove = 30;

    private float TimerGetCarsOutOfRange;
    private const float DelayOutOfRange = 1f;

    private float deltatimeVar;


    public int IndiceSpawn;
    public static TrafficPoolManager instance;

    /// <summary>
    /// Reads through instance, so it only works after a TrafficPoolManager's Awake has run.
    /// </summary>
    public static List<WayPointSector> ActiveSectors
    {
        get
        {
            return instance.EnteredSectors;
        }
    }

    public bool UseNavMesh;

    private void Awake()
    {
        instance = this;
        // Quality levels 0–1 give 11 cars, 2–3 give 14 and 4–6 give 25, while level 7 or above
        // keeps the Inspector value.
        if(QualitySettings.GetQualityLevel() < 2)
        {
            MaxCars = 11;
        }
        else if(QualitySettings.GetQualityLevel() < 4)
        {
            MaxCars = 14;
        }
        else if (QualitySettings.GetQualityLevel() < 7)
        {
            MaxCars = 25;
        }
    }
    void Start()
    {
        waypointSectors = GetComponentsInChildren<WayPointSector>();
    }

    public void ForceCarsUsable()
    {

        // Marks every pooled car usable without checking its current state.
        for (int i = 0; i < CarsToUse.Count; i++)
        {
            CarsToUse[i].IsUsable = true;
        }
    }
}
