/*
 * Damage and destruction effects for the aircraft, all switched off by IgnoreCollision. Each
 * updateSparkePosition call places one of five pooled sparkle effects and adds to ctdDestroy.
 * updateSparkeVisibility hides sparkles that stop being updated. Once ctdDestroy passes 200, the
 * once-a-second checkAircraftDestroyed marks the aircraft dead, loops the explosion sound,
 * attaches a flame at a random turbine and spawns an explosion every two seconds. ReviveAirplane
 * undoes this and restarts the timers.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


/*
    ESTE SCRIPT CRIA O EFEITO DE DESTRUIÇÃO
    TEM QUE COLOCAR COMO DEPENDENCIA NO SCRPIT PRINCIPAL DO AIRPLANE
    TEM QUE TER O COLLIDER LOCAL POSITION ZERADO E EM CENTRO ZERADO.
    TEM QUE COLOCAR OS COLLIDERS PARA SEREM DESTRUIDOS NA ORDEM CORRETA SEGUNDO ARREY Colliders.
    PREFAB DE EXPLOSÃO TEM QUE ESCOLHER CORRETAMENTE.
*/

public class TGDestroyAircraft : MonoBehaviour
{
    public GameObject explosionPrefab;
    public GameObject flamePrefab;

    public GameObject sparclePrefab;

    /// <summary>
    /// These are parallel arrays indexed by sparkle slot, each qtde long. They are built on first
    /// use by createSparke.
    /// </summary>
    Transform[] sparkeTransform;
    TGSparkle[] sparcles;
    bool[] isShowned;
    int[] ctdSparke;

    /// <summary>
    /// Goes up on each updateSparkePosition call that passes its checks. Above 200,
    /// checkAircraftDestroyed kills the aircraft.
    /// </summary>
    public int ctdDestroy;

    public bool isAirplaneDead;

    public Transform[] colliders;
    MeshFilter[] meshFilters;

    GameObject flame;
    private int qtde = 5;

    public bool IgnoreCollision;

    /// <summary>
    /// Caches one MeshFilter per collider at the same index. createExplosions skips any slot whose
    /// filter is null.
    /// </summary>
    void Start()
    {
        meshFilters = new MeshFilter[colliders.Length];

        for (int i = 0; i < colliders.Length; ++i)
        {
            meshFilters[i] = colliders[i].GetComponent<MeshFilter>();
        }
    }

    void updateSparkeVisibility()
    {
        // Runs every 0.1 s. updateSparkePosition resets a slot's counter, so a sparkle left
        // without updates for more than about two ticks is hidden.
        for (int i = 0; i < sparkeTransform.Length; ++i)
        {
            if (ctdSparke[i] > 1)
            {
                showSparke(i, false);
            }
            ctdSparke[i]++;
        }
    }

    public void createSparke()
    {
        if (IgnoreCollision)
            return;

        // A null pool means no sparkles have been built yet. The first call builds them and starts
        // both timers, and later calls skip this block. Building needs TGAircraft.aircraft.
        if (sparkeTransform == null)
        {
            sparkeTransform = new Transform[qtde];
            sparcles = new TGSparkle[qtde];
            isShowned = new bool[qtde];
            ctdSparke = new int[qtde];


            // The effect scale is aircraftSize / 74, clamped to 0.1..1. Example: a size of 37
            // gives 0.5, while any size under 20 is forced to 0.01.
            float newSize = TGStaticsAndTools.clamp(TGAircraft.aircraft.aircraftInfo.aircraftSize / 74, 0.1f, 1);
            newSize = (TGAircraft.aircraft.aircraftInfo.aircraftSize < 20) ? 0.01f : newSize;

            for (int i = 0; i < qtde; ++i)
            {
                GameObject sparcleSpark = Instantiate(sparclePrefab);
                sparkeTransform[i] = sparcleSpark.transform;
                sparcles[i] = sparcleSpark.GetComponent<TGSparkle>();

                // ########### EDIT ADJUST SPARKLE COMPONENTS SIZE ############
                sparcles[i].sparklePoint.SetStartSpeed(sparcles[i].sparklePoint.main.startSpeed.constant * newSize);
                // The scaled particle count is truncated by the int cast.
                sparcles[i].sparklePoint.SetMaxParticles((int)(sparcles[i].sparklePoint.main.maxParticles * newSize));
                sparcles[i].sparkleTail.SetStartSpeed(sparcles[i].sparkleTail.main.startSpeed.constant * newSize);
                sparcles[i].sparkleTail.SetEmissionSize(sparcles[i].sparkleTail.main.startSize.constant * newSize);
                // ---------------------------------------------------------


                isShowned[i] = false;
                ctdSparke[i] = 0;
            }
            // The timers start only together with the pool, so each starts once per pool build.
            InvokeRepeating("updateSparkeVisibility", 0.1f, 0.1f);
            InvokeRepeating("checkAircraftDestroyed", 1, 1);
        }
    }

    public void checkAircraftDestroyed()
    {
        if (IgnoreCollision)
            return;

        // isAirplaneDead makes this block run once per death, even though the check repeats every
        // second.
        if (ctdDestroy > 200 && isAirplaneDead == false)
        {
            // The player is killed only when inside a vehicle and that vehicle is this aircraft's;
            // GetComponentInParent must find a VehicleFindScript.
            if (GTA2GameManager.instance.PlayerInsideVehicle && GetComponentInParent<VehicleFindScript>().PlayerInsideThisVehicle)
                GTA2GameManager.instance.KillPlayer();

            isAirplaneDead = true;

            AudioSource somExplosao = TGAircraft.aircraft.aircraftCreator.soundExplosion.GetComponent<AudioSource>();

            somExplosao.loop = true;
            somExplosao.volume = 1;
            somExplosao.Play();
            flame = TGStaticsAndTools.InstantiateAtZero(flamePrefab, transform);
            // Random.Range with int bounds excludes the upper bound, so any turbine can be picked.
            // The list must have at least one entry.
            flame.transform.position = TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor[UnityEngine.Random.Range(0, TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor.Length)].transform.position;
            flame.transform.localEulerAngles = new Vector3(0, -180, 0);

            // Helicopter flames have their particle start speed set to 2.
            if (TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter){
                ParticleSystem ps = flame.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule mPS = ps.main;
                mPS.startSpeed = 2f;
            }

            // Explosions repeat every 2 s until ReviveAirplane cancels them.
            InvokeRepeating("createExplosions", 0.1f, 2);
        }
    }

    void createExplosions()
    {
        // Picks a random collider and places the explosion at a random vertex of its mesh,
        // converted to world space with TransformPoint.
        int randomMesh = UnityEngine.Random.Range(0, colliders.Length);
        if (meshFilters[randomMesh] != null)
        {
            GameObject explosion = TGStaticsAndTools.InstantiateAtZero(explosionPrefab, colliders[randomMesh]);
            explosion.transform.position = colliders[randomMesh].TransformPoint(meshFilters[randomMesh].sharedMesh.vertices[UnityEngine.Random.Range(0, meshFilters[randomMesh].sharedMesh.vertices.Length)]);
        }
    }

    public void updateSparkePosition(int indice, Vector3 position, bool show)
    {
        if (IgnoreCollision)
            return;

        // Builds the pool on first use.
        createSparke(); // to create only if is in play game

        // Slots at or above qtde are ignored, and such calls do not add to ctdDestroy.
        if (indice >= qtde)
            return;

        if (isAirplaneDead)
        {
            showSparke(indice, false);
            return;
        }
        if (!isShowned[indice])
        {
            showSparke(indice, show);
        }

        // Resetting the counter keeps this sparkle visible through the next visibility ticks.
        ctdSparke[indice] = 0;
        sparkeTransform[indice].position = position;
        // Only the aircraft's yaw is copied, so the sparkle stays level.
        sparkeTransform[indice].eulerAngles = new Vector3(0, TGAircraft.aircraftTransform.eulerAngles.y, 0);
        // The sparkle's collision quad is moved to world x 0 and z 0, at the shadow altitude.
        sparcles[indice].colisionQuad.position = new Vector3(0,ShadowManager.altitudeShadow,0);
        ctdDestroy++;
    }

    public void showSparke(int indice, bool show)
    {
        if (IgnoreCollision)
            return;

        createSparke();

        sparkeTransform[indice].gameObject.SetActive(show);

        if (show)
        {
            if (sparcles[indice].audioSource.isPlaying != true)
            {
                sparcles[indice].audioSource.Play();
                // The pitch is random each time a sound starts, between 0.6 and 1.59.
                sparcles[indice].audioSource.pitch = 0.6f + (UnityEngine.Random.Range(0, 100) / 100f);
            }
        }
        else
        {
            sparcles[indice].audioSource.Stop();
        }
    }

    /// <summary>
    /// Does nothing unless the aircraft is dead. It unpauses the game, resets the damage count,
    /// lifts the aircraft to y 500 keeping its x, z and yaw, and levels pitch and roll.
    /// </summary>
    public void ReviveAirplane()
    {
        if (!isAirplaneDead)
            return;

        TGTools.PauseGame(false);

        ctdDestroy = 0;

        isAirplaneDead = false;

        Vector3 newPosition = TGAircraft.aircraftTransform.position;
        Vector3 newEulerAngles = TGAircraft.aircraftTransform.eulerAngles;

        newPosition.y = 500;
        newEulerAngles.x = 0;
        newEulerAngles.z = 0;

        TGAircraft.aircraftTransform.position = newPosition;
        TGAircraft.aircraftTransform.eulerAngles = newEulerAngles;

        TGAircraftFacade.aircraftRigidBody.isKinematic = false;

        // The pool always exists here, because a death needs checkAircraftDestroyed, which only
        // createSparke schedules.
        for (int i = 0; i < sparkeTransform.Length; i++)
        {
            sparkeTransform[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < isShowned.Length; i++)
        {
            isShowned[i] = false;
        }

        for (int i = 0; i < ctdSparke.Length; i++)
        {
            ctdSparke[i] = 0;
        }

        AudioSource somExplosao = TGAircraft.aircraft.aircraftCreator.soundExplosion.GetComponent<AudioSource>();
        somExplosao.loop = false;
        somExplosao.volume = 0;
        somExplosao.Stop();
        Destroy(flame);

        // Cancelling the explosion timer stops the explosions. The other two timers are cancelled
        // and restarted, so their intervals begin again from now.
        CancelInvoke("createExplosions");
        CancelInvoke("updateSparkeVisibility");
        CancelInvoke("checkAircraftDestroyed");

        InvokeRepeating("updateSparkeVisibility", 0.1f, 0.1f);
        InvokeRepeating("checkAircraftDestroyed", 1, 1);
    }
}
