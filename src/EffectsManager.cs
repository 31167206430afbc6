/*
 * Holds prefab references for effects such as explosions, sparks, blood and water splashes, along
 * with empty pooling lists that each have a matching index counter. It also holds scream and cry
 * clips and the scene's directional light. The class has no methods of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using EVP;

public class EffectsManager : MonoBehaviour {
    /// <summary>
    /// Every prefab field below carries the same header text, so the Inspector draws one repeated
    /// heading above each prefab.
    /// </summary>
    [Header("Prefab Game Object to Generate")]
    public GameObject NewCarSparkle;
    [Header("Prefab Game Object to Generate")]
    public GameObject CarExplosion;
    [Header("Prefab Game Object to Generate")]
    public GameObject CarSparkle;
    [Header("Prefab Game Object to Generate")]
    public GameObject GlassParticle;
    [Header("Prefab Game Object to Generate")]
    public GameObject FireExplosion;
    [Header("Prefab Game Object to Generate")]
    public GameObject FlameCycle;
    [Header("Prefab Game Object to Generate")]
    public GameObject ParticleSplash;
    [Header("Prefab Game Object to Generate")]
    public GameObject ParticleSmoke;
    [Header("Prefab Game Object to Generate")]
    public GameObject BloodParticle;
    [Header("Prefab Game Object to Generate")]
    public GameObject BloodSplash;
    [Header("Prefab Game Object to Generate")]
    public GameObject MoneyPrefab;
    [Header("Prefab Game Object to Generate")]
    public GameObject PeopleFire;
    [Header("Prefab Game Object to Generate")]
    public GameObject AirplaneWaterEffect;
    [Header("Prefab Game Object to Generate")]
    public GameObject HelicopterWaterEffect;

    //Pooling Lists
    [HideInInspector]
    public List<GameObject> BulletHolePool = new List<GameObject>();
    /// <summary>
    /// The pool lists start empty and are hidden from the Inspector, so they cannot be filled
    /// there; this class never adds to them.
    /// </summary>
    [HideInInspector]
    public List<GameObject> BulletTrailPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> FireExplosionPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> ExplosionPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> BloodParticlePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> BloodQuadPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> FlameMolotovPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> SparklePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> GlassParticlePool = new List<GameObject>();
    [HideInInspector] 
    public List<GameObject> RpgBulletPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> GrenadeLauncherPool = new List<GameObject>();
    [HideInInspector] 
    public List<GameObject> C4Pool = new List<GameObject>();
    [HideInInspector] 
    public List<GameObject> GrenadePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> NewSparklePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> SmokePool = new List<GameObject>();
    /// <summary>
    /// Each index below pairs by name with one pool list, for example SmokePoolIndex with
    /// SmokePool. All start at zero, and this class never changes them.
    /// </summary>
    [HideInInspector]
    public int bulletHoleIndex;
    [HideInInspector]
    public int BulletTrailIndex;
    [HideInInspector]
    public int FireExplosionPoolIndex;
    [HideInInspector]
    public int ExplosionPoolIndex;
    [HideInInspector]
    public int BloodParticleIndex;
    [HideInInspector]
    public int BloodQuadIndex;
    [HideInInspector]
    public int FlameMolotovPoolIndex;
    [HideInInspector]
    public int SparklePoolIndex;
    [HideInInspector]
    public int GlassParticleIndex;
    [HideInInspector] public int RpgBulletIndex;
    [HideInInspector] public int GrenadeLauncherIndex;
    [HideInInspector] public int C4Index;
    [HideInInspector] public int GrenadeIndex;
    [HideInInspector] public int NewsparkleIndex;
    [HideInInspector] public int SmokePoolIndex;
    /// <summary>
    /// Scream clip arrays for male and female characters, plus a single Cry clip.
    /// </summary>
    [Header("--Sounds--")]
    public AudioClip[] ManScream;
    public AudioClip[] WomanScream;
    public AudioClip Cry;
    [Header("Cena")]
    public Light directionalLight;
}
