/*
 * Runs the mission flow through one static instance set in Awake, so the static members work only
 * after that Awake has run. While idle, Update starts the next main mission in mainIndex order
 * each second, or points the player at the nearest telephone once all main missions are done.
 * startMission shows the mission's GameObject and starts timing it. winMission ranks the elapsed
 * time against three thresholds, shows the completion screen, grants rewards and advances the
 * saved main-mission counter. A start request made during an active mission drops the current one
 * and then starts the requested one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalMissionsManager : MonoBehaviour {
    /// <summary>
    /// Per-mission settings. The rank times are upper bounds in seconds, checked from rank3Time to
    /// rank1Time, so they must rise in that order for every rank to be reachable, and rank 3 is the
    /// best. Other mission scripts show tasks[2] as step text.
    /// </summary>
    [System.Serializable]
    public struct GlobalMission
    {
        public string label;
        public MissionType type;
        public GameObject gameObject;
        public float rank3Time;
        public float rank2Time;
        public float rank1Time;
        public float conclusionTime;
        public bool isMainMission;
        public int mainIndex;
        public string[] tasks;
        // these are set when the mission is over
        public int aquiredRank;
        public int index;
        public MissionReward[] rank1Rewards;
        public MissionReward[] rank2Rewards;
        public MissionReward[] rank3Rewards;
    }
    public enum MissionRewardType { Money, Ammo, Grenades }
    /// <summary>
    /// amount is read by type: a money base that gets ±10% randomness, an ammo currency amount, or
    /// a grenade count truncated to int.
    /// </summary>
    [System.Serializable]
    public struct MissionReward
    {
        public MissionRewardType type;
        public GTA2GameManager.GMHud.SpriteType sprite;
        public float amount;
    }
    /// <summary>
    /// Assigned in Awake. Every static accessor dereferences it and throws a NullReferenceException
    /// before that.
    /// </summary>
    private static GlobalMissionsManager instance;

    /// <summary>
    /// isMissionActive and activeMissionIndex change together; an index of -1 means no mission is
    /// running.
    /// </summary>
    private bool isMissionActive;
    // index of the currentMissionActive
    private int activeMissionIndex = -1;
    // times of no mission running
    private float noMissionTime = 30;
    // last objective position set
    private Vector3 LastPos = Vector3.zero;

    public GlobalMission[] missions;
    /// <summary>
    /// Scratch buffer sized in Start to missions.Length. GetRandomMissionByType overwrites it, and
    /// only the entries up to its local count are valid.
    /// </summary>
    public int[] missionsQuery;
    /// <summary>
    /// Seconds elapsed in the active mission. Time does not advance while LockChangeObjective is
    /// set.
    /// </summary>
    public float missionTime;
    public MissionCompletedScreen MissionCompleteScreen;
    private Transform objectivePoint;
    private Telephone tempPhone;
    public Transform[] AssassinationPoints;
    public int CurrentMainMission;


    public enum MissionType
    {
        Raid,
        Assassination,
        MilitaryHeist,
        VehicleHeist,
        BankHeist,
        Race
    }

    public static bool IsMissionActive { get { return instance.isMissionActive; } }

    public static MissionType ActiveMissionType { get { return instance.missions[instance.activeMissionIndex].type; } }

    /// <summary>
    /// Indexes with activeMissionIndex, so call it (and ActiveMissionType) only while a mission is
    /// active; with -1 it throws IndexOutOfRangeException.
    /// </summary>
    public static GlobalMission CurrentActiveMission()
    {
        return instance.missions[instance.activeMissionIndex];
    }
    void Awake()
    {
        instance = this;

        if (MissionCompleteScreen == null)
        {
            // Fallback lookup by scene path; if nothing is found there, GetComponent is called on
            // null and throws.
            MissionCompleteScreen = GameObject.Find("GameCanvas/CanvasScaler/InGame/MissionCompleted").GetComponent<MissionCompletedScreen>();
        }
        
        // SetObjectivePosition moves this child, so a child named "ObjectivePoint" must exist.
        objectivePoint = transform.Find("ObjectivePoint");

        // Player death drops the active mission without showing the failure text.
        GTA2GameManager.OnPlayerDeath += DropMission;
    }

    private int missionTypeIndex;

    // Use this for initialization
    void Start () {
        missionsQuery = new int[missions.Length];

        // The integer Range gives 0 to 4. GetNextRandomMissionByType increments the index before
        // use, so its first try is one of types 1 to 5, never Raid.
        missionTypeIndex = Random.Range(0, 5);


        // Stores missions-array indices of main missions, in array order; GetMainMissionIndex maps
        // a mainIndex to one of them.
        MainMissions = new List<int>();
        for (int i = 0; i < missions.Length; i++)
        {
            if (missions[i].isMainMission)
            {
                MainMissions.Add(i);
            }
        }
        // Progress is saved in PlayerPrefs. A saved counter at or above the number of main
        // missions means the chain is finished.
        CurrentMainMission = PlayerPrefs.GetInt("CurrentMainMission", 0);
        AllMissionsCompleted = CurrentMainMission >= MainMissions.Count; 
    }
    public static Transform GetAssassinationPoint()
    {
        return instance.AssassinationPoints[Random.Range(0, instance.AssassinationPoints.Length)];
    }

    private List<int> MainMissions;
    /// <summary>
    /// Also set by Update when no mission carries the next mainIndex.
    /// </summary>
    public static bool AllMissionsCompleted;
    public static bool MainMissionActive;
    // Update is called once per frame
    void Update () {

        // check if we are inside a mission
        if (isMissionActive)
        {
            // Pausing the timer while LockChangeObjective is set keeps the lock from counting
            // against the rank.
            if (!LockChangeObjective)
                missionTime += Time.deltaTime;
        }
        else
        {
            // noMissionTime starts at 30, so the first idle frame already passes the one-second
            // check below.
            noMissionTime += Time.deltaTime;
            // Acts about once a second, because each successful action resets noMissionTime to
            // zero.
            if(noMissionTime > 1f)
            {
                if (AllMissionsCompleted)
                {
                    // noMissionTime is reset only when a phone is found, so with no phone this
                    // lookup repeats every frame.
                    tempPhone = Telephone.GetClosestTo(ThirdPersonPlayerController.PlayerTransform.position);
                    if (tempPhone != null)
                    {
                        SetObjectivePosition(tempPhone.transform.position, true);
                        noMissionTime = 0;
                    }
                }
                else
                {
                    // Main missions start on their own. For example, with CurrentMainMission 2
                    // this starts the entry whose mainIndex is 2, wherever it sits in missions.
                    int index = GetMainMissionIndex(CurrentMainMission);
                    if (index != -1)
                    {
                        startMission(index); // refers to the missions index not maindex
                        noMissionTime = 0;
                    }
                    else
                    {
                        // A gap in the mainIndex numbering ends the main chain here.
                        AllMissionsCompleted = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Linear search that returns the missions-array index, not the mainIndex. The first match
    /// wins, and -1 means none.
    /// </summary>
    public int GetMainMissionIndex(int mainMissionIndex)
    {
        for (int i = 0; i < MainMissions.Count; i++)
        {
            if (missions[MainMissions[i]].mainIndex == mainMissionIndex)
                return MainMissions[i];
        }
        return -1;
    }
    private int requestedMission = -1;

    /// <summary>
    /// Drops through confirmMissionDrop, so a pending requested mission would start right after the
    /// failure text.
    /// </summary>
    public static void FailMission()
    {
        ShowMissionFailedText();
        ConfirmMissionDrop();
    }
    
    public static void ShowMissionFailedText()
    {
        GTA2GameManager.instance.canvasController.DisplayText("Mission Failed!");
    }
    /// <summary>
    /// shows the objective vector in the minimap and some distance from the player
    /// </summary>
    public static void SetObjectivePosition(Vector3 position, bool UpdateMinimap = false) 
    {
        // Repeats of the last position (using the Approximately extension) are ignored, so callers
        // can resend the same point each second without resetting the marker.
        if (!position.Approximately(instance.LastPos))
        {
            // While locked, the call is discarded and LastPos stays as it was, so the same
            // position is accepted again after unlock.
            if (!LockChangeObjective)
            {
                if (!instance.objectivePoint.gameObject.activeSelf)
                    instance.objectivePoint.gameObject.SetActive(true);
                instance.objectivePoint.position = position;

                ObjectiveMarker.SetTargetPosition(position, UpdateMinimap, true);

                instance.LastPos = position;
            }
        }
    }
    /// <summary>
    /// Tries up to 100 random draws for a non-main mission, then falls back to a linear scan. It
    /// returns -1 only when every mission is a main mission.
    /// </summary>
    public static int GetRandomMissionIndex()
    {
        int retries = 0;
        do
        {
            int index = UnityEngine.Random.Range(0, instance.missions.Length);
            
            if (!instance.missions[index].isMainMission)
                return index;

            retries++;

        } while (retries < 100);
        for (int i = 0; i < instance.missions.Length; i++)
        {
            if (!instance.missions[i].isMainMission)
                return i;
        }
        return -1;
    }
    public static int GetRandomMissionByType(MissionType type)
    {
        // Main missions become candidates only after all main missions are completed.
        int queryIndex = 0;
        for (int i = 0; i < instance.missions.Length; i++)
        {
            if (!instance.missions[i].isMainMission || AllMissionsCompleted)
            {
                if (instance.missions[i].type == type)
                {
                    instance.missionsQuery[queryIndex] = i;
                    queryIndex++;
                }
            }
        }
        if (queryIndex > 0)
        {
            // For races it picks a random race and copies its gold, silver and bronze times into
            // the rank thresholds of missions[17]. racemissionManager must therefore be assigned.
            if (type == MissionType.Race)
            {
                instance.racemissionManager.CurrentRaceIndex = Random.Range(0, instance.racemissionManager.races.Length);
                instance.missions[17].rank3Time = instance.racemissionManager.races[instance.racemissionManager.CurrentRaceIndex].RaceTimeGold;
                instance.missions[17].rank2Time = instance.racemissionManager.races[instance.racemissionManager.CurrentRaceIndex].RaceTimeSilver;
                instance.missions[17].rank1Time = instance.racemissionManager.races[instance.racemissionManager.CurrentRaceIndex].RaceTimeBronze;
            }
            // Picks uniformly among the first queryIndex candidates.
            return instance.missionsQuery[Random.Range(0, queryIndex)];
        }
        return -1;
    }

    public RaceMissionManager racemissionManager;

    /// <summary>
    /// Round-robin over the mission types. The stored index advances and wraps before each try, and
    /// at most six tries are made, so types with no candidates are skipped; from index 5 (Race) the
    /// next try is Raid. The next call continues after the type just returned.
    /// </summary>
    public static int GetNextRandomMissionByType()
    {
        int idx;
        // From Raid through Race this evaluates to 6, the number of types.
        for (int i = 0; i < (int)MissionType.Race - (int)MissionType.Raid + 1; i++)
        {
            instance.missionTypeIndex = (instance.missionTypeIndex + 1) % ((int)MissionType.Race - (int)MissionType.Raid + 1);
            idx = GetRandomMissionByType((MissionType)(instance.missionTypeIndex + (int)MissionType.Raid));
            if (idx != -1)
                return idx;
        }

        return -1;
    }
    /// <summary>
    /// Writes the array index into the stored entry, then returns a copy of the struct.
    /// </summary>
    public static GlobalMission GetMission(int index)
    {
        instance.missions[index].index = index;
        return instance.missions[index];
    }
    [ContextMenu("Cheat win mission")]
    public static void WinMission(float MissionTime = 0)
    {
        instance.winMission(MissionTime);
    }
    /// <summary>
    /// A MissionTime of 0 means the internal timer is used. Any other value replaces both the
    /// reported time and the timer that the ranking reads.
    /// </summary>
    private void winMission(float MissionTime = 0)
    {
        if (isMissionActive)
        {
            isMissionActive = false;
            // This is a struct copy, so rank and conclusion time reach the screen and the rewards
            // but are not written back into missions.
            GlobalMission mission = missions[activeMissionIndex];
            if (MissionTime == 0)
                mission.conclusionTime = missionTime;
            else
            {
                mission.conclusionTime = MissionTime;
                missionTime = MissionTime;
            }

            // Example: with rank3Time 60, rank2Time 90, rank1Time 120, a time of 75 gives rank 2.
            // A time of 130 gives rank 0, and rank 0 grants no reward.
            if (missionTime < missions[activeMissionIndex].rank3Time)
            {
                mission.aquiredRank = 3;
            }
            else if (missionTime < missions[activeMissionIndex].rank2Time)
            {
                mission.aquiredRank = 2;
            }
            else if (missionTime < missions[activeMissionIndex].rank1Time)
            {
                mission.aquiredRank = 1;
            }
            else
            {
                mission.aquiredRank = 0;
            }
            MissionCompleteScreen.Show(mission);
            RewardPlayer(mission);
            //hide mission gameobject
            missions[activeMissionIndex].gameObject.SetActive(false);

            // if this mission is the next main mission then increment the CurrentMainMission
            if (missions[activeMissionIndex].isMainMission)
            {
                // Advances by one whichever main mission finished, and saves the new counter at
                // once.
                CurrentMainMission++;
                PlayerPrefs.SetInt("CurrentMainMission", CurrentMainMission);
                AllMissionsCompleted = CurrentMainMission >= MainMissions.Count;
                MainMissionActive = false;
            }
            // hide objective marker
            ObjectiveMarker.Hide();
            NotorietyManager.ReduceNotoriety(10000f);
        }

    }
    public void RewardPlayer(GlobalMission mission)
    {
        // Rank 0 or any other unlisted value falls to default and grants nothing.
        switch (mission.aquiredRank)
        {
            case 1: // bronze
                for (int i = 0; i < mission.rank1Rewards.Length; i++)
                {
                    switch (mission.rank1Rewards[i].type)
                    {
                        case MissionRewardType.Money:
                            // Example: amount 1000 gives a random float from 900 to 1100, floored
                            // to an int.
                            int rewardMoney = Mathf.FloorToInt(Random.Range(mission.rank1Rewards[i].amount * 0.9f, mission.rank1Rewards[i].amount * 1.1f));
                            GTA2GameManager.instance.canvasController.UpdatePlayerMoney(rewardMoney, false);
                            break;
                        case MissionRewardType.Ammo:
                            TGTools.Billing.AddCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT, mission.rank1Rewards[i].amount);
                            // The ammo count is resynced from the currency total, not incremented
                            // separately.
                            FPSWeaponsController.CurrentAmmoTotal = (int)TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT);
                            GTA2GameManager.instance.uiWeaponDisplay.UpdateTexts();
                            break;
                        case MissionRewardType.Grenades:
                            CanvasController.AddGrenades((int)mission.rank1Rewards[i].amount);
                            break;
                        default:
                            break;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < mission.rank2Rewards.Length; i++)
                {
                    switch (mission.rank2Rewards[i].type)
                    {
                        case MissionRewardType.Money:
                            int rewardMoney = Mathf.FloorToInt(Random.Range(mission.rank2Rewards[i].amount * 0.9f, mission.rank2Rewards[i].amount * 1.1f));
                            GTA2GameManager.instance.canvasController.UpdatePlayerMoney(rewardMoney, false);
                            break;
                        case MissionRewardType.Ammo:
                            TGTools.Billing.AddCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT, mission.rank2Rewards[i].amount);
                            FPSWeaponsController.CurrentAmmoTotal = (int)TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT);
                            GTA2GameManager.instance.uiWeaponDisplay.UpdateTexts();
                            break;
                        case MissionRewardType.Grenades:
                            CanvasController.AddGrenades((int)mission.rank2Rewards[i].amount);
                            break;
                        default:
                            break;
                    }
                }
                break;
            case 3:
                for (int i = 0; i < mission.rank3Rewards.Length; i++)
                {
                    switch (mission.rank3Rewards[i].type)
                    {
                        case MissionRewardType.Money:
                            int rewardMoney = Mathf.FloorToInt(Random.Range(mission.rank3Rewards[i].amount * 0.9f, mission.rank3Rewards[i].amount * 1.1f));
                            GTA2GameManager.instance.canvasController.UpdatePlayerMoney(rewardMoney, false);
                            break;
                        case MissionRewardType.Ammo:
                            TGTools.Billing.AddCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT, mission.rank3Rewards[i].amount);
                            FPSWeaponsController.CurrentAmmoTotal = (int)TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT);
                            GTA2GameManager.instance.uiWeaponDisplay.UpdateTexts();
                            break;
                        case MissionRewardType.Grenades:
                            CanvasController.AddGrenades((int)mission.rank3Rewards[i].amount);
                            break;
                        default:
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }

    public static void StartMission(int missionIndex)
    {
        instance.startMission(missionIndex);
    }
    public static void ConfirmMissionDrop()
    {
        instance.confirmMissionDrop();
    }
    public static void DenyMissionDrop()
    {
        instance.denyMissionDrop();
    }
    /// <summary>
    /// A start while another mission runs is stored as requestedMission and the current mission is
    /// dropped. confirmMissionDrop then calls back in here with isMissionActive false.
    /// </summary>
    private void startMission(int missionIndex)
    {
        if (!isMissionActive)
        {
            isMissionActive = true;
            activeMissionIndex = missionIndex;
            //show mission gameobject
            missions[activeMissionIndex].gameObject.SetActive(true);
            missionTime = 0f;
            noMissionTime = 0;
            // Clearing the request stops a later drop from restarting this mission.
            requestedMission = -1;

            // Main missions hide the cancel button. Side missions, and any mission once the chain
            // is complete, can be cancelled.
            if (missions[activeMissionIndex].isMainMission && !AllMissionsCompleted)
            {
                MainMissionActive = true;
                CanvasController.HideCancelMissionButton();
            }
            else
            {
                MainMissionActive = false;
                CanvasController.ShowCancelMissionButton();
            }

            Debug.Log("Mission Started");
        }
        else
        {
            requestedMission = missionIndex;
            confirmMissionDrop();
        }
    }
    /// <summary>
    /// Freezes both missionTime and objective updates while set.
    /// </summary>
    public static bool LockChangeObjective;
    /// <summary>
    /// Also the player-death handler registered in Awake.
    /// </summary>
    public static void DropMission()
    {
        instance.confirmMissionDrop();
    }

    private void confirmMissionDrop()
    {
        // Does nothing with no active mission, and a pending requestedMission is then left in
        // place.
        if (activeMissionIndex == -1)
            return;
        
        missions[activeMissionIndex].gameObject.SetActive(false);
        isMissionActive = false;
        activeMissionIndex = -1;
        // hide objective marker
        ObjectiveMarker.Hide();
        // Resetting LastPos lets the next objective accept a point equal to the old one.
        LastPos = Vector3.zero;

        // State is cleared first, so startMission takes its start branch instead of dropping
        // again.
        if (requestedMission >= 0)
        {
            startMission(requestedMission);
        }
    }
    private void denyMissionDrop()
    {
        // Discards the pending request; the current mission keeps running.
        requestedMission = -1;
    }
    private static GTA2GameManager.gameManagerVoidEvent fn;
}
