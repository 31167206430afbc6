/*
 * Breaks detachable body parts off a vehicle on hard impacts, wrecks the whole car when it is
 * destroyed, and puts everything back on repair. Awake sizes the per-part arrays to DropParts,
 * records each part's local pose, and subscribes ProcessImpact to the controller's onImpact event.
 * A part is damaged in two stages through DamagePart: the first hit plays its damage animation and
 * the next one detaches it as a free rigidbody. DestroyParts detaches every remaining part and
 * swaps the wheels for physics clones, and RepairParts reverses both and resets glass, lights,
 * material and fire state. The mesh and node helpers deform or restore geometry toward saved
 * originals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace EVP
{
 [RequireComponent(typeof(VehicleController))]
 public class VehicleDamage:MonoBehaviour
 {
  /// <summary>
  /// Parent that RepairParts reattaches parts to, so the local poses saved in Awake are reapplied
  /// relative to it.
  /// </summary>
  public Transform CarFather;
  public MeshCollider[] colliders;
  public Transform[] nodes;
  /// <summary>
  /// Index has a fixed meaning in ProcessImpact: 0 hood, 1 front bumper, 2 trunk, 3 rear bumper, 4
  /// left door, 5 right door, 6 right back door, 7 left back door. Awake reads a
  /// DamageAnimationManager from every entry, so each part needs one.
  /// </summary>
  public GameObject[] DropParts;
  [HideInInspector]
  public Vector3[] SavedPos;
  [HideInInspector]
  public Quaternion[] SavedRot;
  /// <summary>
  /// True once a part has been detached; RepairParts clears it.
  /// </summary>
  private bool[] PartsDroped;
  [HideInInspector]
  public bool[] PartsWithJoint;
  /// <summary>
  /// For each part, the index of the animation manager that DamagePart started, used again when the
  /// part is detached.
  /// </summary>
  private int[] SavedIndexPart;
  public bool isRepairing
  {
   get
   {
    return m_repairing;
   }
  }

  /// <summary>
  /// Zeroed by StartCar.
  /// </summary>
  public float meshDamage
  {
   get
   {
    return m_meshDamage;
   }
  }

  public float colliderDamage
  {
   get
   {
    return m_colliderDamage;
   }
  }

  public float nodeDamage
  {
   get
   {
    return m_nodeDamage;
   }
  }

  [HideInInspector]
  public VehicleController m_vehicle;
  private bool m_repairing;
  private float m_meshDamage;
  private float m_colliderDamage;
  private float m_nodeDamage;
  private VehicleFindScript vehicleFindScript;
  public SkinnedMeshRenderer CarRenderers;
  public Material CarDestroyedMat;
  /// <summary>
  /// The renderer's material as read in Awake; RepairParts puts it back in place of CarDestroyedMat
  /// and recolours it.
  /// </summary>
  private Material renderMaterials;
  //Animations
  [HideInInspector]
  public DamageAnimationManager[] damageAnimationManager;
  [SpaceAttribute(5f)]
  public float minVelocity = 1f;
  /// <summary>
  /// Scales the world impact vector together with the fixed 0.02 factor.
  /// </summary>
  public float multiplier = 1f;
  [SpaceAttribute(5f)]
  public float damageRadius = 1f;
  public float maxDisplacement = 0.5f;
  public float maxVertexFracture = 0.1f;
  [SpaceAttribute(5f)]
  public float nodeDamageRadius = 0.5f;
  public float maxNodeRotation = 14f;
  public float nodeRotationRate = 10f;
  [SpaceAttribute(5f)]
  public float vertexRepairRate = 0.1f;
  public bool enableRepairKey = true;
  public KeyCode repairKey = KeyCode.R;
  /// <summary>
  /// Glass is hidden by scaling these to zero and shown again by scaling them back to one.
  /// </summary>
  public List<GameObject> GlassObjects;
  /// <summary>
  /// Keeps the shatter sound and particles in ProcessImpact to once per repair cycle.
  /// </summary>
  private bool GlassIsDestroyed;
  private AudioSource thisAudio;
  [HideInInspector]
  public VehicleTireEffects vehicleTireEffects;
  [HideInInspector]
  public VehicleAudio vehicleAudio;
  /// <summary>
  /// Scale captured in Awake and restored by RepairParts.
  /// </summary>
  private Vector3 VehicleScale;
  public SkinnedMeshRenderer GlassRenderer;
  private VehicleColorPresets colorPresets;
  public Material RendererMaterial;
  //PassengerSeat
  public Transform PilotPosition;
  public Transform PassengerPosition;
  public Transform LeftDoorPosition;
  public Transform RightDoorPosition;

  /// <summary>
  /// Index of the last DropParts entry whose category matched the door; it stays 0 if none did.
  /// </summary>
  private int rightDoor;
  private int leftDoor;
  /// <summary>
  /// Parts that were unparented when detached and so are no longer destroyed along with the
  /// vehicle's hierarchy.
  /// </summary>
  private GameObject[] ToDestroyWithVehicle;

  /// <summary>
  /// Cleans up detached parts that would otherwise outlive the vehicle. Wheel clones are not
  /// tracked here; each gets its own timed component in DestroyParts.
  /// </summary>
  private void OnDestroy()
  {
   for (int i = 0; i < this.ToDestroyWithVehicle.Length; i++)
   {
    if (this.ToDestroyWithVehicle[i] != null)
    {
     UnityEngine.Object.Destroy(this.ToDestroyWithVehicle[i]);
    }
   }
  }

  /// <summary>
  /// Order matters: the arrays must exist before the part loop fills them, and StartCar subscribes
  /// to impacts before the animations are switched off. CarRenderers must be assigned.
  /// </summary>
  private void Awake()
  {
   this.m_vehicle = base.GetComponent<VehicleController>();
   this.thisAudio = base.GetComponent<AudioSource>();
   this.vehicleTireEffects = base.GetComponent<VehicleTireEffects>();
   this.vehicleAudio = base.GetComponent<VehicleAudio>();
   // All per-part arrays are parallel to DropParts and share its length.
   this.ToDestroyWithVehicle = new GameObject[this.DropParts.Length];
   this.PartsDroped = new bool[this.DropParts.Length];
   this.PartsWithJoint = new bool[this.DropParts.Length];
   this.SavedIndexPart = new int[this.DropParts.Length];
   this.SavedPos = new Vector3[this.DropParts.Length];
   this.SavedRot = new Quaternion[this.DropParts.Length];
   this.damageAnimationManager = new DamageAnimationManager[this.DropParts.Length];
   this.renderMaterials = this.CarRenderers.material;
   this.colorPresets = base.GetComponent<VehicleColorPresets>();
   RendererMaterial = CarRenderers.material;
   if (this.DropParts.Length > 0)
   {
    for (int i = 0; i < this.DropParts.Length; i++)
    {
     this.damageAnimationManager[i] = DropParts[i].GetComponent<DamageAnimationManager>();
     this.SavedPos[i] = this.DropParts[i].transform.localPosition;
     this.SavedRot[i] = this.DropParts[i].transform.localRotation;
     // Only the two door cases have an effect, recording indices for GetPart.
     switch (damageAnimationManager[i].partCategory)
     {
      case PartCategory.ParachoqueF:
       break;
      case PartCategory.ParachoqueR:
       break;
      case PartCategory.Hood:
       break;
      case PartCategory.LeftDoor:
       leftDoor = i;
       break;
      case PartCategory.RightDoor:
       rightDoor = i;
       break;
      case PartCategory.BagDoor:
       break;
      case PartCategory.LeftDoorBack:
       break;
      case PartCategory.RightDoorBack:
       break;
     }

    }
   }
   VehicleScale = transform.localScale;
   this.StartCar();
   // This array's length equals DropParts.Length, so nothing happens for a car without parts.
   if (this.damageAnimationManager.Length > 0)
        {
      this.EnableAndDisableDamageAnimation(false);
        }
  }
  [ContextMenu ("FindPassengerPosition")]
  public void FindPassengerPosition()
  {
   PassengerPosition = transform.Find ("Passenger");
  }
  /// <summary>
  /// Each manager is initialized before being toggled, whether enabling or disabling.
  /// </summary>
  public void EnableAndDisableDamageAnimation(bool state)
  {

   for (int i = 0; i < this.damageAnimationManager.Length; i++)
   {
    damageAnimationManager [i].Initialize ();
    damageAnimationManager[i].enabled = state;
   }
  }


  /// <summary>
  /// Any value other than the two doors falls back to the left door.
  /// </summary>
  public DamageAnimationManager GetPart(VehicleDamage.CarPart part)
  {
   switch (part)
   {
    case CarPart.LeftDoor:
     return damageAnimationManager[leftDoor];

    case CarPart.RightDoor:
     return damageAnimationManager[rightDoor]; 

    default:
     return  damageAnimationManager[leftDoor]; 
   }
  }

  /// <summary>
  /// Called once from Awake, so the impact handler is subscribed only once. It also clears the
  /// damage counters and caches the sibling VehicleFindScript.
  /// </summary>
  private void StartCar()
  {

   this.m_vehicle.processContacts = true;
   this.m_vehicle.onImpact += new VehicleController.OnImpact(this.ProcessImpact);
   this.m_repairing = false;
   this.m_meshDamage = 0f;
   this.m_colliderDamage = 0f;
   this.m_nodeDamage = 0f;
   vehicleFindScript = GetComponent<VehicleFindScript>();
  }

  public void Repair()
  {
   RepairParts();

  }

  /// <summary>
  /// First call for a part: finds the first manager whose category matches, remembers its index,
  /// and plays it. If no manager matches, nothing changes. Second call: stops that animation and
  /// detaches the part as a light rigidbody thrown by force.
  /// </summary>
  private void DamagePart(int index,PartCategory partCategory,float mass,Vector3 force)
  {
   if (!this.PartsWithJoint[index])
   {
    for (int i = 0; i < this.damageAnimationManager.Length; i++)
    {
     if (this.damageAnimationManager[i].partCategory == partCategory)
     {
      this.SavedIndexPart[index] = i;
      damageAnimationManager[i].enabled = true;
      damageAnimationManager[i].AnimationPlay();
      this.PartsWithJoint[index] = true;
      return;
     }
    }
   }
   else
   {
    // This local name hides the field of the same name within this block.
    DamageAnimationManager damageAnimationManager = this.damageAnimationManager[this.SavedIndexPart[index]];
    damageAnimationManager.SetAnimStateToZero();
    damageAnimationManager.enabled = false;
    // Unparents the part while keeping its world pose.
    DropParts[index].transform.SetParent(null, true);
    DropParts[index].AddComponent<Rigidbody>().mass = mass;
    DropParts[index].GetComponent<Rigidbody>().AddForce(force);
    DropParts[index].GetComponent<Rigidbody>().drag = 3;
    ToDestroyWithVehicle[index] = DropParts[index];
    if (DropParts[index].GetComponent<MeshFilter>() != null)
    {
     // Unity requires mesh colliders on a non-kinematic rigidbody to be convex.
     DropParts[index].AddComponent<MeshCollider>().convex =true;
    }
    else
    {
     DropParts[index].AddComponent<BoxCollider>();
    }
    DropParts[index].layer = (int)Layers.CityOnly;
    PartsDroped[index] = true;
   }
  }

  /// <summary>
  /// DeformNode returns 0 while this is false.
  /// </summary>
  private bool CarSteerDamage = false;
  /// <summary>
  /// Runs on each impact raised by the controller. It reports the hit, then on hard impacts picks
  /// at most one part from the front/side group and at most one back door, shakes the camera and
  /// shatters the glass.
  /// </summary>
  private void ProcessImpact()
  {
   
   Vector3 impactVector = Vector3.zero;
   VehicleFindScript otherVehicle = null;
   if (m_vehicle.CurrentCollision.GetComponent<VehicleFindScript> () != null)
   {
    otherVehicle = m_vehicle.CurrentCollision.GetComponent<VehicleFindScript> ();
   }

   bool carCrash = false;
   // The carCrash flag is set for any collided object that carries a VehicleFindScript.
   if (otherVehicle != null)
   {
    carCrash = true;
   }
  
   // Every contact that is not tagged Player is reported with zero damage, even when it is too
   // soft to count below.
   if (!m_vehicle.CurrentCollision.CompareTag ("Player"))
   {
    vehicleFindScript.VehicleHit (0f,  m_vehicle.newhitpoint, Quaternion.Euler (m_vehicle.CollisionRot),vehicleFindScript.PlayerInsideThisVehicle, carCrash);

   }

   // Example: minVelocity 1 and local velocity (0,0,-3) give 9 > 1, so impactVector has length 3 ×
   // 0.02 = 0.06.
   if (this.m_vehicle.localImpactVelocity.sqrMagnitude > this.minVelocity * this.minVelocity)
   {
    impactVector = (this.m_vehicle.cachedTransform.TransformDirection (this.m_vehicle.localImpactVelocity) * this.multiplier * 0.02f);
   }
     
   // With multiplier 1, this needs an impact speed above 25 (25 × 0.02 = 0.5, squared 0.25). The
   // 0.06 example above stops here.
   if (impactVector.sqrMagnitude > 0.25f)
   {
    if (m_vehicle.isHardImpact && m_vehicle.CurrentCollision.tag != "Player")
    {
    // Damage is the squared impact length times 15, so a speed of 30 gives 0.6² × 15 = 5.4.
    vehicleFindScript.VehicleHit (impactVector.sqrMagnitude * 15, m_vehicle.newhitpoint, Quaternion.Euler (m_vehicle.CollisionRot),false, carCrash);
    if (DropParts.Length > 0)
    {
     // Zones are tried in order. The first eligible part among indices 0 to 4 jumps to end, and
     // index 5 falls through to it anyway. A part mid-animation is not yet dropped, so a second
     // hit in its zone detaches it.
     if (DropParts.Length > 0 && DropParts[0] != null)
     {
      // Hood zone: far front (z > 1.5) and above 0.2 in local space.
      if (m_vehicle.localImpactPosition.z > 1.5f)
      {
       if (m_vehicle.localImpactPosition.y > 0.2f)
       {
        if (!PartsDroped[0])
        {
         DamagePart (0, PartCategory.Hood, 0.1f, new Vector3 (0, 10, 0));

         goto end;
        }
       }
      }
     }
     // Front bumper zone: z > 1.2 at any height, so it also catches low front hits and hits once
     // the hood is gone.
     if (DropParts.Length > 1 && DropParts[1] != null)
     {
      if (m_vehicle.localImpactPosition.z > 1.2f)
      {
       if (!PartsDroped[1])
       {
        // The integer Range excludes its upper bound, so this is 0 or 1, picking one front light.
        int index = UnityEngine.Random.Range (0, 2);

        if (index < m_vehicle.vehicleLightManager.ListBlobLight.Count)
        {
         // The flag set below stops the same light from being hidden twice.
         if (!m_vehicle.vehicleLightManager.LightFrontEnabled [index])
         {
          m_vehicle.vehicleLightManager.ListBlobLight [index].localScale = Vector3.zero;
          m_vehicle.vehicleLightManager.LightFrontEnabled [index] = true;
         }
  
        }

        DamagePart (1, PartCategory.ParachoqueF, 0.1f, new Vector3 (0, 10, 0));
        goto end;
       }
      }
     }
     if (DropParts.Length > 2 && DropParts[2] != null)
     {
      // Trunk zone: behind z = -1 and above 0.2; it wins over the rear bumper for heights between
      // 0.2 and 0.5.
      if (m_vehicle.localImpactPosition.z < -1f)
      {
       if (m_vehicle.localImpactPosition.y > 0.2f)
       {
        if (!PartsDroped[2])
        {
         int index = UnityEngine.Random.Range (0, 2);
         if (index < m_vehicle.vehicleLightManager.ListBlobLightBack.Count)
         {
          if (!m_vehicle.vehicleLightManager.LightBackEnabled [index])
          {
           m_vehicle.vehicleLightManager.ListBlobLightBack [index].localScale = Vector3.zero;
           // Each light list is bounds-checked separately because they may differ in length.
           if (index < m_vehicle.vehicleLightManager.ListBlobLightRear.Count) m_vehicle.vehicleLightManager.ListBlobLightRear [index].localScale = Vector3.zero;
           if (index < m_vehicle.vehicleLightManager.ListBackLight.Count) m_vehicle.vehicleLightManager.ListBackLight [index].localScale = Vector3.zero;
           if (index < m_vehicle.vehicleLightManager.ListRearLight.Count) m_vehicle.vehicleLightManager.ListRearLight [index].localScale = Vector3.zero;
           m_vehicle.vehicleLightManager.LightBackEnabled [index] = true;

          }
   
         }
         DamagePart (2, PartCategory.BagDoor, 0.1f, new Vector3 (0, 10, 0));
 
         goto end;
        }
       }
      }
     }
     if (DropParts.Length > 3 && DropParts[3] != null)
     {
      // Rear bumper zone: behind z = -1 and below 0.5.
      if (m_vehicle.localImpactPosition.z < -1f)
      {
       if (m_vehicle.localImpactPosition.y < 0.5f)
       {
        if (!PartsDroped[3])
        {
         DamagePart (3, PartCategory.ParachoqueR, 0.1f, new Vector3 (0, 10, 0));
       
         goto end;
        }
       }
      }
     }
     if (DropParts.Length > 4 && DropParts[4] != null)
     {
      // Left door: left of x = -0.1 and forward of z = 0.5.
      if (m_vehicle.localImpactPosition.x < -0.1f)
      {
       if (m_vehicle.localImpactPosition.z > 0.5f)
       {
        if (!PartsDroped[4])
        {
         DamagePart (4, PartCategory.LeftDoor, 0.1f, new Vector3 (-5, 10, 0));
         goto end;
        }
       }
      }
     }
     if (DropParts.Length > 5 && DropParts[5] != null)
     {
      if (m_vehicle.localImpactPosition.x > 0.1f)
      {
       if (m_vehicle.localImpactPosition.z > 0.5f)
       {
        if (!PartsDroped[5])
        {
         DamagePart (5, PartCategory.RightDoor, 0.1f, new Vector3 (5, 10, 0));
        }
       }
      }
     }
     // Back doors are checked even when a front or side part was already hit by this impact; index
     // 6 jumps past index 7.
     end:
     if (DropParts.Length > 6 && DropParts[6] != null)
     {
      if (m_vehicle.localImpactPosition.x > 0.1f)
      {
       if (m_vehicle.localImpactPosition.z > 0f)
       {
        if (!PartsDroped[6])
        {
         DamagePart (6, PartCategory.RightDoorBack, 0.1f, new Vector3 (5, 10, 0));
         goto endOne;
        }
       }
      }
     }
     if (DropParts.Length > 7 && DropParts[7] != null)
     {
      if (m_vehicle.localImpactPosition.x < -0.1f)
      {
       if (m_vehicle.localImpactPosition.z > 0f)
       {
        if (!PartsDroped[7])
        {
         DamagePart (7, PartCategory.LeftDoorBack, 0.1f, new Vector3 (5, 10, 0));
        }
       }
      }
     }
    }
    // Reached on every hard impact, whether or not a part was hit. The shake strength is the
    // squared length over 4, so 0.36 gives 0.09 for 0.2.
    endOne:
    if (impactVector.sqrMagnitude > 0.3f)
    {
     GTA2GameManager.instance.cameraShake.ActivateCameraShake (impactVector.sqrMagnitude/4 , 0.2f);
     // Glass shatters only once until RepairParts resets it; each piece spawns particles and is
     // hidden by zero scale.
     if (!GlassIsDestroyed && GlassObjects.Count > 0)
     {
      thisAudio.Play ();
      for (int g = 0; g < GlassObjects.Count; g++)
      {
       vehicleFindScript.CreateGlassParticles (GlassObjects [g].transform.position, GTA2GameManager.instance.effectsM.GlassParticle.transform.rotation,Vector3.zero);
       GlassObjects[g].transform.localScale = Vector3.zero;
      }
       GlassIsDestroyed = true;
     }
    }
   }
  }
  }

  /// <summary>
  /// Runs once until RepairParts clears isDestroyed. It stops the animations, swaps in the
  /// destroyed material and detaches every part still attached, including ones mid-animation.
  /// </summary>
  public void DestroyParts()
   {
   if (vehicleFindScript.isDestroyed)
       return;
   EnableAndDisableDamageAnimation (false);
   CarRenderers.material = CarDestroyedMat;
    if (DropParts.Length > 0)
       {
        for (int i = 0; i < DropParts.Length; i++)
        {
         if (!PartsDroped[i])
         {
          DropParts[i].transform.SetParent(null, true);
          DropParts[i].AddComponent<Rigidbody>().mass = 0.1f;
          DropParts[i].GetComponent<Rigidbody>().AddForce(5f, 10f, 0);
          DropParts[i].GetComponent<Rigidbody>().drag = 3;
          ToDestroyWithVehicle[i] = DropParts[i];
          if (DropParts[i].GetComponent<MeshFilter>() != null)
          {
           DropParts[i].AddComponent<MeshCollider>().convex = true;
          }
          else
          {
           DropParts[i].AddComponent<BoxCollider>();
          }
          DropParts[i].layer = (int)Layers.CityOnly;
          PartsDroped[i] = true;
         }
        }
       }
     // With the controller disabled, each wheel is replaced by a thrown clone at the same pose
     // while the original is hidden and its collider turned off.
     m_vehicle.enabled = false;
     for (int i = 0; i < this.m_vehicle.wheels.Length; i++)
   {
    GameObject wheelClone = UnityEngine.Object.Instantiate<GameObject>(this.m_vehicle.wheels[i].wheelTransform.gameObject, this.m_vehicle.wheels[i].wheelTransform.position, this.m_vehicle.wheels[i].wheelTransform.rotation);
    this.m_vehicle.wheels[i].wheelTransform.gameObject.SetActive(false);
    m_vehicle.wheels[i].wheelCollider.enabled = false;
    wheelClone.transform.SetParent(null, true);
    wheelClone.AddComponent<Rigidbody>().mass = 0.1f;
    // A random sideways push between -15 and 15 and a fixed upward push of 45.
    wheelClone.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-15f, 15f), 45f, 0f);
    wheelClone.AddComponent<CapsuleCollider>();
    wheelClone.layer = (int)Layers.CityOnly;
    wheelClone.AddComponent<onlyDestroyAfterSeconds>().time = 20f;
   }
   // Glass breaks here without the shatter sound.
   if (!GlassIsDestroyed)
   {
       if (GlassObjects.Count > 0)
       {
        for (int g = 0; g < GlassObjects.Count; g++)
        {
        vehicleFindScript.CreateGlassParticles (GlassObjects [g].transform.position, GTA2GameManager.instance.effectsM.GlassParticle.transform.rotation,Vector3.zero);
        GlassObjects[g].transform.localScale = Vector3.zero;
       }
      }
     }
         vehicleFindScript.isDestroyed = true;
  }

  /// <summary>
  /// Reverses DestroyParts and all part damage: restores scale, fire state, lights and health, then
  /// reattaches parts, wheels and glass, and resets the body colour and motion.
  /// </summary>
  public void RepairParts()
  {
     m_vehicle.cachedTransform.localScale = VehicleScale;
     vehicleFindScript.CollisionFireDamage = false;
     vehicleFindScript.IsBurning = false;
     vehicleFindScript.isDestroyed = false;
     vehicleFindScript.BurningCount = 0;
     m_vehicle.vehicleLightManager.ResetLightState ();
     // The fire effect child is found by its clone name and deactivated, not destroyed.
     if (transform.Find ("PeopleFire(Clone)") != null)
     {
      transform.Find ("PeopleFire(Clone)").gameObject.SetActive (false);
     }
     vehicleFindScript.RestoreHealth();
     
    if (DropParts.Length > 0)
    {
      for (int i = 0; i < DropParts.Length; i++)
      {
      // Each part's animation is repaired and both stage flags are cleared, so its next hit
      // animates again.
      damageAnimationManager[i].Repair();
      PartsWithJoint[i] = false;
      PartsDroped[i] = false;
      DropParts[i].transform.SetParent(CarFather);
      DropParts[i].transform.localPosition = SavedPos[i];
      DropParts[i].transform.localRotation = SavedRot[i];
      // Object.Destroy runs at the end of the frame, so the components still exist until then.
      UnityEngine.Object.Destroy(DropParts[i].GetComponent<Rigidbody>());
      if (DropParts[i].GetComponent<MeshCollider>() != null)
      {
       UnityEngine.Object.Destroy(DropParts[i].GetComponent<MeshCollider>());        
      }
      else
      {
       UnityEngine.Object.Destroy(DropParts[i].GetComponent<BoxCollider>());
      }
  
      DropParts[i].layer = (int)Layers.Vehicles;
      }
    }

   // Wheels marked FakeWheel are left as they are; the others are shown and their colliders
   // re-enabled.
   for (int i = 0; i < this.m_vehicle.wheels.Length; i++)
   {
    if (m_vehicle.wheels[i].FakeWheel)
     continue;
    this.m_vehicle.wheels[i].wheelTransform.gameObject.SetActive(true);
    m_vehicle.wheels[i].wheelCollider.enabled = true;
   }

   if (GlassObjects.Count > 0)
   {
    for (int i = 0; i < GlassObjects.Count; i++)
    {
     GlassIsDestroyed = false;
     GlassObjects[i].transform.localScale = Vector3.one;
    }
   }

   if (GetComponent<VehicleExhaustController> () != null)
   {
    VehicleExhaustController vehicleExhaust = GetComponent<VehicleExhaustController> ();
    for (int i = 0; i < vehicleExhaust.Exhausts.Length; i++)
    {
     vehicleExhaust.Exhausts [i].Play ();
    }
   }
   m_vehicle.enabled= true;
   CarRenderers.material = renderMaterials;
   // Picks a random preset colour for the material; the presets array must not be empty.
   int randomCar = UnityEngine.Random.Range(0, colorPresets.PresetColors.Length);
   renderMaterials.SetColor("_Color",colorPresets.PresetColors[randomCar]);
   // Clears any motion left over from the wreck before driving resumes.
   m_vehicle.m_rigidbody.velocity = Vector3.zero;
   m_vehicle.m_rigidbody.angularVelocity = Vector3.zero;
   StartCoroutine(FixCoM());
  }


  /// <summary>
  /// Reapplies the controller's centre of mass after a fixed wait, once the repair has settled.
  /// </summary>
  private IEnumerator FixCoM()
  {
   yield return FixedWaitForSeconds.wait05;
   m_vehicle.m_rigidbody.centerOfMass = m_vehicle.coMPosition;
   yield break;
  }

  /// <summary>
  /// Pushes vertices near the contact point along the contact velocity, working in localTransform's
  /// space, and returns the average push length, or 0 if no vertex was in range. originalMesh must
  /// match the vertex array in length and order.
  /// </summary>
  private float DeformMesh(Mesh mesh, Vector3[] originalMesh, Transform localTransform, Vector3 contactPoint, Vector3 contactVelocity)
  {
   Vector3[] vertices = mesh.vertices;
   float sqrDamageRadius = damageRadius * damageRadius;
   float sqrMaxDisplacement = maxDisplacement * maxDisplacement;
   Vector3 localContactPoint = localTransform.InverseTransformPoint(contactPoint);
   Vector3 localContactVelocity = localTransform.InverseTransformDirection(contactVelocity);
   float totalPush = 0f;
   int movedCount = 0;
   for (int i = 0; i < vertices.Length; i++)
   {
    // Squared distances let vertices outside the radius be skipped without a square root.
    float sqrMagnitude = (localContactPoint - vertices[i]).sqrMagnitude;
    if (sqrMagnitude < sqrDamageRadius)
    {
     // Linear falloff: the full velocity at the contact point and none at the radius. Example:
     // with radius 1, a vertex 0.5 away and velocity (0,0,-1), the push is (0,0,-0.5) plus jitter.
     Vector3 push = localContactVelocity * (damageRadius - Mathf.Sqrt(sqrMagnitude)) / damageRadius + UnityEngine.Random.onUnitSphere * maxVertexFracture;

     vertices[i] += push;
     Vector3 offset = vertices[i] - originalMesh[i];
     // Caps the total drift from the original, so an offset of (0,0,-0.8) with limit 0.5 becomes
     // (0,0,-0.5).
     if (offset.sqrMagnitude > sqrMaxDisplacement)
     {
      vertices[i] = originalMesh[i] + offset.normalized * maxDisplacement;
     }
     totalPush += push.magnitude;
     movedCount++;
    }
   }
   mesh.vertices = vertices;
   mesh.RecalculateNormals();
   mesh.RecalculateBounds();
   return (movedCount <= 0) ? 0f : (totalPush / movedCount);
  }

  /// <summary>
  /// Moves and twists a node near the contact and returns its combined push. The position push is
  /// in world space, but the clamp is in local space against the saved original.
  /// </summary>
  private float DeformNode(Transform T, Vector3 originalLocalPos, Quaternion originalLocalRot, Vector3 contactPoint, Vector3 contactVelocity)
  {
      
   
   if (!CarSteerDamage)
    return 0f;
   float sqrMagnitude = (contactPoint - T.position).sqrMagnitude;
   // Computed before the radius test; it only stays between 0 and 1 for nodes inside damageRadius.
   float falloff = (damageRadius - Mathf.Sqrt(sqrMagnitude)) / damageRadius;
   float totalPush = 0f;
   if (sqrMagnitude < damageRadius * damageRadius)
   {
    Vector3 push = contactVelocity * falloff + UnityEngine.Random.onUnitSphere * maxVertexFracture;
    T.position += push;
    Vector3 offset = T.localPosition - originalLocalPos;
    if (offset.sqrMagnitude > maxDisplacement * maxDisplacement)
    {
     T.localPosition = originalLocalPos + offset.normalized * maxDisplacement;
    }
    totalPush += push.magnitude;
   }
   if (sqrMagnitude < nodeDamageRadius * nodeDamageRadius)
   {
    // Clamp bounds sit around the current angles, so they limit each call's change rather than the
    // total rotation. With falloff at most 1, the defaults 10 and 14 never reach the clamp.
    Vector3 angles = AnglesToVector(T.localEulerAngles);
    Vector3 maxRotation = new Vector3(maxNodeRotation, maxNodeRotation, maxNodeRotation);
    Vector3 maxAngles = angles + maxRotation;
    Vector3 minAngles = angles - maxRotation;
    Vector3 rotationDelta = falloff * nodeRotationRate * UnityEngine.Random.onUnitSphere;
    angles += rotationDelta;
    T.localEulerAngles = new Vector3(
     Mathf.Clamp(angles.x, minAngles.x, maxAngles.x),
     Mathf.Clamp(angles.y, minAngles.y, maxAngles.y),
     Mathf.Clamp(angles.z, minAngles.z, maxAngles.z)
    );
    // Rotation counts toward the return value at 45 degrees per unit. For example, falloff 0.5
    // with rate 10 adds 5/45 ≈ 0.11.
    totalPush += rotationDelta.magnitude / 45f;
   }
   return totalPush;
  }

  /// <summary>
  /// Maps each Euler angle from the 0–360 range to -180–180 so clamping works across zero; for
  /// example, 350 becomes -10 while 180 stays 180.
  /// </summary>
  private Vector3 AnglesToVector(Vector3 Angles)
  {

   if (Angles.x > 180)
   {
    Angles.x = -360 + Angles.x;
   }
   if (Angles.y > 180)
   {
    Angles.y = -360 + Angles.y;
   }
   if (Angles.z > 180)
   {
    Angles.z = -360 + Angles.z;
   }
   return Angles;
  }

  private float DeformColliders(Vector3 contactPoint, Vector3 impactVelocity)
  {
   return 0f;
  }

  /// <summary>
  /// Moves every vertex toward its original by at most repairRate × deltaTime, for example 0.1 ×
  /// 0.02 = 0.002. It returns true only when every vertex is within the threshold, which is squared
  /// to match sqrMagnitude.
  /// </summary>
  private bool RepairMesh(Mesh mesh, Vector3[] originalMesh, float repairRate, float repairedThreshold)
  {
   bool result = true;
   Vector3[] vertices = mesh.vertices;

   repairRate *= Time.deltaTime;

   repairedThreshold *= repairedThreshold;
   for (int i = 0, imax = vertices.Length; i < imax; i++)
   {
    vertices[i] = Vector3.MoveTowards(vertices[i], originalMesh[i], repairRate);
    if ((originalMesh[i] - vertices[i]).sqrMagnitude >= repairedThreshold)
    {
     result = false;
    }
   }

   mesh.vertices = vertices;
   mesh.RecalculateNormals();
   mesh.RecalculateBounds();

   return result;
  }

  /// <summary>
  /// Position moves at repairRate units and rotation at 50 × repairRate degrees per second. The
  /// same threshold serves as a distance for position and as degrees for rotation.
  /// </summary>
  private bool RepairNode(Transform T, Vector3 originalLocalPosition, Quaternion originalLocalRotation, float repairRate, float repairedThreshold)
  {
   repairRate *= Time.deltaTime;

   T.localPosition =
    Vector3.MoveTowards(T.localPosition, originalLocalPosition, repairRate);
   T.localRotation =
    Quaternion.RotateTowards(T.localRotation, originalLocalRotation, repairRate * 50f);

   return
    (originalLocalPosition - T.localPosition).sqrMagnitude < repairedThreshold * repairedThreshold &&
    Quaternion.Angle(originalLocalRotation, T.localRotation) < repairedThreshold;
  }

   /// <summary>
   /// Selects which door manager GetPart returns.
   /// </summary>
   public enum CarPart
   {
    LeftDoor,
    RightDoor
   }
 } 
}
