/*
 * Runs raid missions as a scene singleton whose static members all go through instance, which
 * Awake sets. ActivateMission reveals a mission's start trigger, which MissionStarter uses to
 * offer the raid. StartMission clears any previous raid, spawns pooled enemies onto patrol routes
 * and vantage points, moves the player to the start and optionally plays a locked-input intro.
 * During play an objective marker follows one enemy at a time, and reaching the required kill
 * count fires success. DeactivateMission tears the raid down. Context-menu methods build mission
 * data from a source transform's children, gather cover surfaces and draw debug lines.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

#region ENUMS
#endregion

#region STRUCS
#endregion

public class MissionsManager : MonoBehaviour
{
    #region HIDDEN PUBLIC
    /// <summary>
    /// -1 means no mission is running; IsMissionStarted, ActiveMission and clearMission all read
    /// this sentinel.
    /// </summary>
    [HideInInspector] public int activeMissionIndex = -1;
    #endregion

    #region PUBLIC
    /// <summary>
    /// Patrol-route enemies come first, then vantage-point enemies; this order is the sequence
    /// OnTargetKilled walks when picking the next objective.
    /// </summary>
    public List<GameObject> enemyInstances = new List<GameObject>();
    #endregion

    #region INTERNAL
    #endregion

    #region PRIVATE
    /// <summary>
    /// Round-robin cursors used by the two-argument PlaceEnemy; startMission zeroes them before
    /// spawning.
    /// </summary>
    int currentVantagePoint;
    int currentPatrolRoute;
    int currentIntroClip;
    int killCount;
    #endregion

    #region STATIC
    #endregion

    #region PROPERTIES
    #endregion

    #region READONLY/CONSTS
    /// <summary>
    /// Assigned in Awake; every static accessor dereferences it, so none may run before that.
    /// </summary>
    public static MissionsManager instance = null;
    #endregion

    #region UNITY EVENTS
    [System.Serializable]
    public class Mission
    {
        public string editorLabel;
        public CoverSurface[] coverSurfaces;
        public Transform startingPosition;
        public AIPatrol.PatrolRoute[] patrolRoutes;
        public VantagePoint[] vantagePoints;

        /// <summary>
        /// ParseSourceTransforms and ConfigMission set all three counts to the number of vantage
        /// points plus the number of patrol routes.
        /// </summary>
        public int totalEnemyCount;
        public int startingEnemyCount;
        public int requiredKillCount;
        public CinematicCam.CinematicClip[] introSequence;

        /// <summary>
        /// Parent whose "VantagePoints" and "PatrolRoutes" children the editor config methods read.
        /// </summary>
        [Header("Configuration")]
        public Transform sourceTransform;
    }
    public Mission[] missions;
    public UnityEvent onMissionSucceded;
    #endregion

    #region EVENTS
    #endregion

    #region METHODS
    /// <summary>
    /// The enemy the objective marker tracks; currentTargetIndex is its position in enemyInstances.
    /// </summary>
    GameObject currentTarget;
    int currentTargetIndex;

    /// <summary>
    /// Stays false while an intro plays, so Update does not move the objective marker during the
    /// cinematic.
    /// </summary>
    bool introEnded;

    /// <summary>
    /// Mission index that ConfigMission rebuilds.
    /// </summary>
    public int MissionToConfig;
    #endregion

    #region PUBLIC PROPERTIES
    /// <summary>
    /// Indexes missions directly, so reading it while activeMissionIndex is -1 raises
    /// IndexOutOfRangeException; callers must know a mission is running.
    /// </summary>
    public Mission ActiveMission {
        get { return missions[activeMissionIndex]; }
        private set { }
    }

    public static int ActiveMissionIndex {
        get { return instance.activeMissionIndex; }
    }

    public static bool IsMissionStarted {
        get { return instance.activeMissionIndex > -1; }
    }

    /// <summary>
    /// Setting a value at or above requiredKillCount drops the target and calls OnMissionSucceeded.
    /// For example, with a requirement of 5, setting 4 does nothing and setting 5 succeeds. The
    /// check runs on every set, so any later set at or above the requirement calls it again.
    /// </summary>
    public static int KillCount {
        get { return instance.killCount; }
        set {
            instance.killCount = value;
            if (instance.ActiveMission.requiredKillCount <= instance.killCount) {
                instance.currentTarget = null;
                instance.OnMissionSucceeded();
            }
        }
    }
    #endregion

    #region INTERNAL
    #endregion

    #region PRIVATE
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Start triggers stay hidden until ActivateMission enables one.
        InitializeColliders();
    }

    void Update()
    {
        // The second argument is false here, while ActivateMission passes true for the
        // starting-point marker.
        if (currentTarget != null && introEnded) {
            GlobalMissionsManager.SetObjectivePosition(currentTarget.transform.position, false);
        }
    }

    /// <summary>
    /// Each mission's starting position gets the PlayerOnly layer, a 50-unit trigger sphere and a
    /// MissionStarter holding its index. Each run adds new components rather than reusing existing
    /// ones.
    /// </summary>
    [ContextMenu("Config Mission Start Triggers")]
    public void ConfigMissionStartTriggers()
    {
        for (int i = 0; i < missions.Length; i++) {
            missions[i].startingPosition.gameObject.layer = (int)Layers.PlayerOnly;

            SphereCollider sphereCollider = missions[i].startingPosition.gameObject.AddComponent<SphereCollider>();
            sphereCollider.radius = 50;
            sphereCollider.isTrigger = true;

            MissionStarter missionStarter = missions[i].startingPosition.gameObject.AddComponent<MissionStarter>();
            missionStarter.missionIndex = i;
        }
    }

    [ContextMenu("RestartMission")]
    public void RestartMissionContext()
    {
        // Restarts the active mission; startMission clears the previous enemies and covers first.
        startMission(activeMissionIndex);
    }
    #endregion

    #region PUBLIC METHODS
    void InitializeColliders()
    {
        for (int i = 0; i < missions.Length; i++) {
            missions[i].startingPosition.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only when the killed object is the current target and kills are still short of the
    /// requirement. It scans forward from the next index for the first living enemy. For example,
    /// if enemy 0 dies, enemy 1 is already dead and enemy 2 is alive, the target becomes index 2.
    /// If nothing ahead is alive, currentTarget stays as it was.
    /// </summary>
    public static void OnTargetKilled(GameObject target)
    {
        if (target == instance.currentTarget && KillCount < instance.ActiveMission.requiredKillCount) {
            for (int i = instance.currentTargetIndex + 1; i < instance.enemyInstances.Count; i++) {
                // The index advances past dead enemies too, so later scans never revisit them.
                instance.currentTargetIndex = i;
                if (instance.enemyInstances[i].GetComponent<HealthHandler>().IsAlive) {
                    instance.currentTarget = instance.enemyInstances[i];
                    break;
                }
            }
        }
    }

    [ContextMenu("StartIntro")]
    public void StartIntro()
    {
        StartClip(0);
    }

    /// <summary>
    /// Input stays locked until OnIntroEnded releases it.
    /// </summary>
    public void StartClip(int clipIndex)
    {
        InputController.LockAllAxis = true;
        CinematicCam.InitializeCinematic(ActiveMission.introSequence[clipIndex]);
    }

    /// <summary>
    /// Reverses the intro setup from startMission by unlocking input and restoring the player's
    /// collider and physics. It also switches to third-person view and lets Update resume moving
    /// the objective marker.
    /// </summary>
    public void OnIntroEnded()
    {
        InputController.LockAllAxis = false;
        introEnded = true;
        AutoAimHandler.ReleaseTarget(false);
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
        ThirdPersonPlayerController.Player.GetComponent<CapsuleCollider>().enabled = true;
        ThirdPersonPlayerController.Player.GetComponent<Rigidbody>().isKinematic = false;
    }

    /// <summary>
    /// Cover surfaces are switched off again so they stay inactive outside a running mission.
    /// </summary>
    public void OnMissionSucceeded()
    {
        if (onMissionSucceded != null) {
            onMissionSucceded.Invoke();
        }

        for (int i = 0; i < ActiveMission.coverSurfaces.Length; i++) {
            ActiveMission.coverSurfaces[i].enabled = false;
        }

        GlobalMissionsManager.WinMission(0);
    }

    /// <summary>
    /// Public entry point: hides the start popup and passes 100000 to ReduceNotoriety before
    /// starting the mission.
    /// </summary>
    public static void StartMission(int index)
    {
        MissionAvailablePopup.Hide();
        NotorietyManager.ReduceNotoriety(100000);
        instance.startMission(index);
    }

    /// <summary>
    /// Enabling the starting position turns on its MissionStarter trigger, and the objective marker
    /// is pointed at that spot.
    /// </summary>
    public static void ActivateMission(int index)
    {
        instance.missions[index].startingPosition.gameObject.SetActive(true);
        GlobalMissionsManager.SetObjectivePosition(instance.missions[index].startingPosition.position, true);
    }

    public static void DeactivateMission(int index)
    {
        // The null guard lets this be called when no manager has run Awake.
        if (instance != null) {
            MissionAvailablePopup.Hide();
            instance.missions[index].startingPosition.gameObject.SetActive(false);

            instance.clearMission();

            GTA2GameManager.instance.ManageMusicMission(false);
        }
    }

    /// <summary>
    /// Returns early when no mission is active, leaving enemyInstances untouched. Otherwise it
    /// disables the mission's covers, deactivates every spawned enemy that still exists and empties
    /// the list.
    /// </summary>
    void clearMission()
    {
        if (activeMissionIndex == -1) return;

        for (int i = 0; i < ActiveMission.coverSurfaces.Length; i++) {
            ActiveMission.coverSurfaces[i].enabled = false;
        }

        activeMissionIndex = -1;
        for (int i = 0; i < enemyInstances.Count; i++) {
            if (enemyInstances[i] != null) {
                enemyInstances[i].SetActive(false);
            }
        }
        enemyInstances.Clear();
    }

    /// <summary>
    /// One enemy is spawned per patrol route and one per vantage point; a null from the pool is
    /// skipped, so fewer enemies may appear. For example, 3 routes and 2 vantage points give up to
    /// 5 enemies, on routes 0, 1 and 2 and then at points 0 and 1.
    /// </summary>
    void startMission(int index)
    {
        currentVantagePoint = 0;
        currentPatrolRoute = 0;
        clearMission();

        // Must be set before spawning, because PlaceEnemy reads ActiveMission.
        activeMissionIndex = index;
        int count = 0;

        for (int i = 0; i < ActiveMission.patrolRoutes.Length; i++) {
            GameObject enemy = PoolingManager.Instantiate(PooledObjectType.Enemy);
            if (enemy != null) {
                PlaceEnemy(enemy.transform, EnemySpawnMode.PatrolPoint);
                count++;
                enemyInstances.Add(enemy);
            }
        }

        for (int i = 0; i < ActiveMission.vantagePoints.Length; i++) {
            GameObject enemy = PoolingManager.Instantiate(PooledObjectType.Enemy);
            if (enemy != null) {
                PlaceEnemy(enemy.transform, EnemySpawnMode.VantagePoint);
                enemyInstances.Add(enemy);
            }
        }

        ThirdPersonPlayerController.PlayerTransform.position = ActiveMission.startingPosition.position;
        ThirdPersonPlayerController.PlayerTransform.rotation = ActiveMission.startingPosition.rotation;
        // The player's collider is disabled and its body made kinematic so it cannot be pushed or
        // hit while placed at the start.
        ThirdPersonPlayerController.Player.GetComponent<CapsuleCollider>().enabled = false;
        ThirdPersonPlayerController.Player.GetComponent<Rigidbody>().isKinematic = true;

        // Without an intro, introEnded and the player's collider/physics are restored here at
        // once; otherwise OnIntroEnded restores them.
        if (ActiveMission.introSequence != null && ActiveMission.introSequence.Length > 0) {
            introEnded = false;
            StartIntro();
            GTA2GameManager.instance.ManageMusicMission(true);
        } else {
            introEnded = true;
            ThirdPersonPlayerController.Player.GetComponent<CapsuleCollider>().enabled = true;
            ThirdPersonPlayerController.Player.GetComponent<Rigidbody>().isKinematic = false;
        }

        for (int i = 0; i < ActiveMission.coverSurfaces.Length; i++) {
            ActiveMission.coverSurfaces[i].enabled = true;
        }

        // The first spawned enemy, a patrol enemy when any routes exist, becomes the initial
        // objective.
        if (enemyInstances.Count > 0) {
            currentTarget = enemyInstances[0];
            currentTargetIndex = 0;
        }

        // Assigned to the field rather than through KillCount, so resetting it cannot trigger the
        // success check.
        killCount = 0;
    }

    /// <summary>
    /// Uses and then advances the cursor for the mode, wrapping by the array length. With 3 routes
    /// it yields 0, 1, 2, 0. startMission calls it once per entry, so within one start the cursor
    /// visits each slot once.
    /// </summary>
    public void PlaceEnemy(Transform enemy, EnemySpawnMode mode)
    {
        switch (mode) {
            case EnemySpawnMode.PatrolPoint:
                PlaceEnemy(enemy, mode, currentPatrolRoute);
                currentPatrolRoute = (++currentPatrolRoute % ActiveMission.patrolRoutes.Length);
                break;

            case EnemySpawnMode.VantagePoint:
                PlaceEnemy(enemy, mode, currentVantagePoint);
                currentVantagePoint = (++currentVantagePoint % ActiveMission.vantagePoints.Length);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Patrol enemies get the route, the Patrolling state and the route's designated cover. Vantage
    /// enemies are moved to the point's pose and set to Idle. VantagePointAssigned records which of
    /// the two applies.
    /// </summary>
    public void PlaceEnemy(Transform enemy, EnemySpawnMode mode, int position)
    {
        switch (mode) {
            case EnemySpawnMode.PatrolPoint:
                enemy.GetComponent<AIPatrol>().Route = ActiveMission.patrolRoutes[position];
                enemy.GetComponent<AIStateMachine>().ChangeState((int)AIStateMachineStates.Patrolling);
                enemy.GetComponent<EnemyController>().designatedCover = ActiveMission.patrolRoutes[position].designatedCover;
                enemy.GetComponent<AIStateAssistant>().VantagePointAssigned = false;
                break;

            case EnemySpawnMode.VantagePoint:
                enemy.position = ActiveMission.vantagePoints[position].position;
                enemy.rotation = ActiveMission.vantagePoints[position].rotation;
                enemy.GetComponent<AIStateMachine>().ChangeState((int)AIStateMachineStates.Idle);
                enemy.GetComponent<AIStateAssistant>().VantagePointAssigned = true;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Applies the same state choice as PlaceEnemy, but one frame later.
    /// </summary>
    IEnumerator ConfigureEnemy(Transform enemy, EnemySpawnMode mode)
    {
        //wait one cycle for the AIStateMachine to be instantiated
        yield return null;

        switch (mode) {
            case EnemySpawnMode.PatrolPoint:
                enemy.GetComponent<AIStateMachine>().ChangeState((int)AIStateMachineStates.Patrolling);
                break;

            case EnemySpawnMode.VantagePoint:
                enemy.GetComponent<AIStateMachine>().ChangeState((int)AIStateMachineStates.Idle);
                break;
        }
    }

    /// <summary>
    /// For every mission with a source transform, rebuilds vantage points from the poses of the
    /// "VantagePoints" children. Patrol routes are rebuilt from the "PatrolRoutes" children, each
    /// route's points being its own children's positions in order.
    /// </summary>
    [ContextMenu("Parse Source Transforms")]
    public void ParseSourceTransforms()
    {
        for (int i = 0; i < missions.Length; i++) {
            Mission mission = missions[i];
            if (mission.sourceTransform != null) {
                Transform vantagePoints = mission.sourceTransform.Find("VantagePoints");
                if (vantagePoints != null) {
                    mission.vantagePoints = new VantagePoint[vantagePoints.childCount];
                    for (int j = 0; j < vantagePoints.childCount; j++) {
                        VantagePoint vantagePoint = new VantagePoint();
                        vantagePoint.position = vantagePoints.GetChild(j).position;
                        vantagePoint.rotation = vantagePoints.GetChild(j).rotation;
                        mission.vantagePoints[j] = vantagePoint;
                    }
                }

                Transform patrolRoutes = mission.sourceTransform.Find("PatrolRoutes");
                if (patrolRoutes != null) {
                    mission.patrolRoutes = new AIPatrol.PatrolRoute[patrolRoutes.childCount];
                    for (int j = 0; j < patrolRoutes.childCount; j++) {
                        Transform patrol = patrolRoutes.GetChild(j);
                        AIPatrol.PatrolRoute patrolRoute = new AIPatrol.PatrolRoute();
                        patrolRoute.points = new Vector3[patrol.childCount];
                        for (int k = 0; k < patrol.childCount; k++) {
                            patrolRoute.points[k] = patrol.GetChild(k).position;
                        }
                        mission.patrolRoutes[j] = patrolRoute;
                    }
                }


                // If either child group is missing, the previously stored array is counted. For
                // example, 4 vantage points and 2 routes give 6 for all three counts.
                mission.requiredKillCount = mission.vantagePoints.Length + mission.patrolRoutes.Length;
                mission.startingEnemyCount = mission.requiredKillCount;
                mission.totalEnemyCount = mission.requiredKillCount;
            }
        }
    }

    /// <summary>
    /// Does the same rebuild as ParseSourceTransforms for the single mission at MissionToConfig,
    /// also giving each route an editor colour and carrying over designated covers.
    /// </summary>
    [ContextMenu("ConfigMission")]
    public void ConfigMission()
    {
        Mission mission = missions[MissionToConfig];

        Color[] editorColors = new Color[]{Color.red,
                                         Color.yellow,
                                         Color.blue,
                                         Color.green,
                                         Color.Lerp(Color.red, Color.yellow, 0.5f),
                                         Color.Lerp(Color.red, Color.blue, 0.5f),
                                         Color.Lerp(Color.red, Color.green, 0.5f)
                                        };

        if (mission.sourceTransform != null) {
            Transform vantagePoints = mission.sourceTransform.Find("VantagePoints");
            if (vantagePoints != null) {
                mission.vantagePoints = new VantagePoint[vantagePoints.childCount];
                for (int j = 0; j < vantagePoints.childCount; j++) {
                    VantagePoint vantagePoint = new VantagePoint();
                    vantagePoint.position = vantagePoints.GetChild(j).position;
                    vantagePoint.rotation = vantagePoints.GetChild(j).rotation;
                    mission.vantagePoints[j] = vantagePoint;
                }
            }

            Transform patrolRoutes = mission.sourceTransform.Find("PatrolRoutes");
            if (patrolRoutes != null) {
                AIPatrol.PatrolRoute[] oldRoutes = mission.patrolRoutes;
                mission.patrolRoutes = new AIPatrol.PatrolRoute[patrolRoutes.childCount];
                for (int j = 0; j < patrolRoutes.childCount; j++) {
                    Transform patrol = patrolRoutes.GetChild(j);
                    AIPatrol.PatrolRoute patrolRoute = new AIPatrol.PatrolRoute();
                    patrolRoute.points = new Vector3[patrol.childCount];
                    // Colours repeat every seven routes, so route 7 reuses route 0's colour.
                    patrolRoute.editorColor = editorColors[j % editorColors.Length];

                    // Route j keeps the cover of the old route at the same index, but only when
                    // the old array had at least j+1 entries.
                    if (oldRoutes != null && oldRoutes.Length > j) {
                        patrolRoute.designatedCover = oldRoutes[j].designatedCover;
                    }
                    for (int k = 0; k < patrol.childCount; k++) {
                        patrolRoute.points[k] = patrol.GetChild(k).position;
                    }
                    mission.patrolRoutes[j] = patrolRoute;
                }
            }


            mission.requiredKillCount = mission.vantagePoints.Length + mission.patrolRoutes.Length;
            mission.startingEnemyCount = mission.requiredKillCount;
            mission.totalEnemyCount = mission.requiredKillCount;
        }
    }


    [ContextMenu("TraceMissions")]
    public void TraceMissions()
    {
        for (int i = 0; i < missions.Length; i++) {
            TraceMissionPoints(i);
        }
    }

    /// <summary>
    /// Collects each distinct CoverSurface within 125 units of the starting position's parent, then
    /// disables them so they are active only while startMission has them enabled.
    /// </summary>
    [ContextMenu("Fill Covers")]
    public void FillCoverArray()
    {
        for (int i = 0; i < missions.Length; i++) {
            List<CoverSurface> covers = new List<CoverSurface>();
            Collider[] colliders = Physics.OverlapSphere(missions[i].startingPosition.parent.position, 125f);
            for (int j = 0; j < colliders.Length; j++) {
                // Several colliders can belong to the same cover, so duplicates are filtered.
                if (colliders[j].GetComponent<CoverSurface>() != null && !covers.Contains(colliders[j].GetComponent<CoverSurface>())) {
                    covers.Add(colliders[j].GetComponent<CoverSurface>());
                }
            }
            missions[i].coverSurfaces = covers.ToArray();

            for (int j = 0; j < missions[i].coverSurfaces.Length; j++) {
                missions[i].coverSurfaces[j].enabled = false;
            }
        }
    }

    /// <summary>
    /// Replaces every mission's cover array with an empty one.
    /// </summary>
    [ContextMenu("Clear CoverSurface")]
    public void ClearCovers()
    {
        for (int i = 0; i < missions.Length; i++) {
            missions[i].coverSurfaces = new CoverSurface[0];
        }
    }

    /// <summary>
    /// Indexes at or past missions.Length are ignored. Each vantage point gets a green 10-unit
    /// vertical line and a blue 2-unit line along its facing. Each route is drawn as a closed loop
    /// in its editor colour, and all lines last 10 seconds.
    /// </summary>
    public void TraceMissionPoints(int mission)
    {
        if (mission < missions.Length) {
            for (int i = 0; i < missions[mission].vantagePoints.Length; i++) {
                Debug.DrawLine(missions[mission].vantagePoints[i].position, missions[mission].vantagePoints[i].position + Vector3.up * 10, Color.green, 10);
                Debug.DrawLine(missions[mission].vantagePoints[i].position, missions[mission].vantagePoints[i].position + missions[mission].vantagePoints[i].rotation * Vector3.forward * 2, Color.blue, 10);
            }

            for (int i = 0; i < missions[mission].patrolRoutes.Length; i++) {
                for (int j = 0; j < missions[mission].patrolRoutes[i].points.Length - 1; j++) {
                    Debug.DrawLine(missions[mission].patrolRoutes[i].points[j], missions[mission].patrolRoutes[i].points[j + 1], missions[mission].patrolRoutes[i].editorColor, 10);
                }
                // Closing segment from the last point back to the first.
                Debug.DrawLine(missions[mission].patrolRoutes[i].points[missions[mission].patrolRoutes[i].points.Length - 1], missions[mission].patrolRoutes[i].points[0], missions[mission].patrolRoutes[i].editorColor, 10);
            }
        }
    }

    #endregion

    #region STRUCTS

    [System.Serializable]
    public class VantagePoint
    {
        public Vector3 position;
        public Quaternion rotation;
        public CoverSurface designatedCover;
    }

    /// <summary>
    /// Chooses which PlaceEnemy branch, and therefore which AI state, a spawned enemy receives.
    /// </summary>
    public enum EnemySpawnMode
    {
        PatrolPoint,
        VantagePoint
    }
    #endregion
}
