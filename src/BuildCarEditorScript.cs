/*
 * Sets up an imported car model in the editor in one pass. When Build is ticked, Update resets the
 * model's transform and links it to the assigned VehicleDamage and that object's
 * VehicleController. It then configures the crash AudioSource and collects detachable parts, glass
 * and wheels by child name. It assigns materials and gives each part a disabled
 * DamageAnimationManager plus an Animation holding the matching clip. Finally it strips
 * MeshRenderers and the MeshFilters not on damage parts and removes itself. vehicleDamage, carMat
 * and GlassMat must be assigned first, and the VehicleDamage object needs a Shadow component.
 */
using UnityEngine;
using System.Collections.Generic;
using EVP;


/// <summary>
/// Lets Update run in the editor, so ticking Build performs the setup without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class BuildCarEditorScript : MonoBehaviour {

    /// <summary>
    /// Inspector toggle that starts the build on the next Update; it is set back to false after the
    /// run.
    /// </summary>
    public bool Build;
    /// <summary>
    /// Sets how many entries of GameobjectsNames are searched, counting from the start. Values
    /// above 8 run past the array and throw; lower values skip the later names.
    /// </summary>
    public int DroppartsSize = 8;
    /// <summary>
    /// Wheel count for cars. It must not exceed the four names in WheelsNames or the length of
    /// vehicleController.wheels.
    /// </summary>
    public int numberOfWheels = 4;
    /// <summary>
    /// When true, the wheel lookup and the damage-part setup are skipped.
    /// </summary>
    public bool ismoto;

    List<GameObject> DropPartsGameobjects;
    /// <summary>
    /// Child names searched as detachable parts; this order also decides which PartCategory each
    /// found part receives.
    /// </summary>
    string[] GameobjectsNames = new string[8] { "BagDoor", "Hood", "LeftDoor", "LeftDoorBack" , "ParachoqueF", "ParachoqueR", "RightDoor", "RightDoorBack" };
    AnimationClip[] CarAnimations; 

    public VehicleDamage vehicleDamage;
    VehicleController vehicleController;
    GameObject[] Wheels;
    string[] WheelsNames;
    AudioClip CarCrashSound;
    public Material carMat;
    public Material GlassMat;
    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        if (Build)
        {
            // Places the model at its parent's origin, turned -90 degrees about X.
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = new Vector3(-90,0,0);
            // The VehicleController must sit on the same GameObject as vehicleDamage.
            vehicleController = vehicleDamage.GetComponent<VehicleController>();
            DropPartsGameobjects = new List<GameObject>();
            CarAnimations = new AnimationClip[DroppartsSize];
            // CarAnimations ends up holding every clip under the Resources folder CarAnimations,
            // however many there are; each part's clip is matched by name further down.
            CarAnimations = Resources.LoadAll<AnimationClip>("CarAnimations");
            CarCrashSound = Resources.Load<AudioClip>("CarSound/CarCrash");
            // Cleared so that a rerun rebuilds the glass list from empty and leaves no old manager
            // array behind.
            vehicleDamage.GlassObjects.Clear();
            vehicleDamage.damageAnimationManager = new DamageAnimationManager[0];
            // CarFather is this model's root; the glass search below walks its children.
            vehicleDamage.CarFather = GetComponent<Transform>();

            // Checks direct children only. A name containing "shadow" in any letter case
            // qualifies, and if several do, the last one wins.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name.ToLower().Contains("shadow"))
                {
                    vehicleDamage.GetComponent<Shadow>().ShadowQuad = transform.GetChild(i).gameObject;
                }
            }

            if (GetComponent<VehicleLightManager>() == null)
            {
                gameObject.AddComponent<VehicleLightManager>();
            }

            // A missing shadow is only logged; the build carries on.
            if (vehicleDamage.GetComponent<Shadow>().ShadowQuad == null)
            {
                Debug.LogError("Missing Shadow");
            }

            // Removes any Animator, because the parts are animated by the Animation components
            // added below.
            if (GetComponent<Animator>() != null)
            {
                DestroyImmediate(GetComponent<Animator>());
            }


            // Both branches leave one AudioSource set up the same way: fully 3D, linear rolloff,
            // not playing on awake, with the crash clip loaded.
            if (vehicleController.GetComponent<AudioSource>() == null)
            {
                vehicleController.gameObject.AddComponent<AudioSource>().playOnAwake = false;
                vehicleController.gameObject.GetComponent<AudioSource>().spatialBlend = 1;
                vehicleController.gameObject.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
                vehicleController.gameObject.GetComponent<AudioSource>().clip = CarCrashSound;


            }
            else
            {
                vehicleController.gameObject.GetComponent<AudioSource>().playOnAwake = false;
                vehicleController.gameObject.GetComponent<AudioSource>().spatialBlend = 1;
                vehicleController.gameObject.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
                vehicleController.gameObject.GetComponent<AudioSource>().clip = CarCrashSound;
            }



            // Transform.Find with a plain name checks direct children for an exact name. Missing
            // parts are skipped, so DropParts can be shorter than DroppartsSize but keeps the
            // GameobjectsNames order.
            for (int i = 0; i < DroppartsSize; i++)
            {
                if (transform.Find(GameobjectsNames[i]) != null)
                {
                    DropPartsGameobjects.Add(transform.Find(GameobjectsNames[i]).gameObject);
                }
            }

            vehicleDamage.DropParts = DropPartsGameobjects.ToArray();

            List<SkinnedMeshRenderer> carRenderers = new List<SkinnedMeshRenderer>();
            carRenderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());

            // Walks backwards, so removing the current entry leaves the unvisited indices valid.
            // GlassRenderer and CarRenderers are overwritten on each match, so the lowest-index
            // renderer of each kind is the one left assigned. Example: renderers Body, Glass,
            // Bumper are visited as Bumper, Glass, Body, leaving CarRenderers = Body and
            // GlassRenderer = Glass.
            for (int i = carRenderers.Count - 1; i > -1; i--)
            {
                // The glass branch replaces this material with GlassMat; the name test is
                // case-insensitive.
                carRenderers[i].material = carMat;
                
                if (carRenderers[i].gameObject.name.ToLower().Contains("glass"))
                {
                    carRenderers[i].material = GlassMat;
                    carRenderers[i].updateWhenOffscreen = true;
                    vehicleDamage.GlassRenderer = carRenderers[i];
                    carRenderers.Remove(carRenderers[i]);
                }
                else
                {
                    carRenderers[i].material = carMat;
                    carRenderers[i].updateWhenOffscreen = true;
                    vehicleDamage.CarRenderers = carRenderers[i];
                    carRenderers.Remove(carRenderers[i]);
                }

            }

            // Collects glass two levels deep with a case-sensitive "Glass" match. Direct children
            // count only when they have no SkinnedMeshRenderer; grandchildren count regardless.
            for (int i = 0; i < vehicleDamage.CarFather.childCount; i++)
            {
                if (vehicleDamage.CarFather.GetChild(i).name.Contains("Glass") && vehicleDamage.CarFather.GetChild(i).GetComponent<SkinnedMeshRenderer>() == null)
                {
                    vehicleDamage.GlassObjects.Add(vehicleDamage.CarFather.GetChild(i).gameObject);
                }

                if (vehicleDamage.CarFather.GetChild(i).childCount > 0)
                {
                    for (int y = 0; y < vehicleDamage.CarFather.GetChild(i).childCount; y++)
                    {
                        if (vehicleDamage.CarFather.GetChild(i).GetChild(y).name.Contains("Glass"))
                        {
                            vehicleDamage.GlassObjects.Add(vehicleDamage.CarFather.GetChild(i).GetChild(y).gameObject);
                        }
                    }
                }
            }

            // Removes every MeshRenderer on this object and its active children;
            // SkinnedMeshRenderers are untouched.
            MeshRenderer[] allMeshRenderers = GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < allMeshRenderers.Length; i++)
            {
                DestroyImmediate(allMeshRenderers[i]);
            }

            if (ismoto == false)
            {
                // The order FL, FR, BL, BR maps onto vehicleController.wheels[0..3]. Each named
                // child must exist, or the .gameObject access throws.
                WheelsNames = new string[4] { "WheelFL", "WheelFR", "WheelBL", "WheelBR" };
                Wheels = new GameObject[numberOfWheels];

                for (int i = 0; i < numberOfWheels; i++)
                {
                    Wheels[i] = transform.Find(WheelsNames[i]).gameObject;
                    vehicleController.wheels[i].wheelTransform = Wheels[i].transform;
                }
            }

            


            if (ismoto == false)
            {
                // Every entry in DropParts was found under one of the GameobjectsNames, so exactly
                // one branch matches. Each branch adds or reuses a DamageAnimationManager, gives
                // it that category and the controller, and leaves it disabled.
                for (int i = 0; i < vehicleDamage.DropParts.Length; i++)
                {
                    if (DropPartsGameobjects[i].name == GameobjectsNames[0])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.BagDoor;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.BagDoor;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[1])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.Hood;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.Hood;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[2])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.LeftDoor;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.LeftDoor;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[3])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.LeftDoorBack;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.LeftDoorBack;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[4])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.ParachoqueF;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.ParachoqueF;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[5])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.ParachoqueR;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.ParachoqueR;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[6])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.RightDoor;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.RightDoor;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }
                    else if (DropPartsGameobjects[i].name == GameobjectsNames[7])
                    {
                        if (DropPartsGameobjects[i].GetComponent<DamageAnimationManager>() == null)
                        {
                            DropPartsGameobjects[i].AddComponent<DamageAnimationManager>().partCategory = PartCategory.RightDoorBack;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                        else
                        {
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory = PartCategory.RightDoorBack;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().vehicleController = vehicleController;
                            DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().enabled = false;
                        }
                    }

                    // Picks the clip whose name equals the category name. For example, a Hood part
                    // gets the clip named Hood, and DamageAnimationManager.Initialize later looks
                    // up its state under that same name. With playAutomatically off the part stays
                    // still until played, and parts with no matching clip get no Animation from
                    // this step.
                    for (int x = 0; x < CarAnimations.Length; x++)
                    {
                        if (CarAnimations[x].name == DropPartsGameobjects[i].GetComponent<DamageAnimationManager>().partCategory.ToString())
                        {
                            if (DropPartsGameobjects[i].GetComponent<Animation>() == null)
                            {
                                DropPartsGameobjects[i].AddComponent<Animation>().clip = CarAnimations[x];
                                DropPartsGameobjects[i].GetComponent<Animation>().playAutomatically = false;
                            }
                            else
                            {
                                DropPartsGameobjects[i].GetComponent<Animation>().clip = CarAnimations[x];
                                DropPartsGameobjects[i].GetComponent<Animation>().playAutomatically = false;
                            }
                        }
                    }
                }


            }



            // Destroys every MeshFilter except those on objects holding a DamageAnimationManager.
            // On motos no managers are added above, so only managers that were already present
            // protect their filters.
            MeshFilter[] MeshFilters = GetComponentsInChildren<MeshFilter>();
            List<MeshFilter> FilterList = new List<MeshFilter>();
            FilterList.AddRange(MeshFilters);


            DamageAnimationManager[] DropParts = GetComponentsInChildren<DamageAnimationManager>();
            for (int i = 0; i < DropParts.Length; i++)
            {
                FilterList.Remove(DropParts[i].GetComponent<MeshFilter>());
            }


            for (int i = FilterList.Count - 1; i > -1; i--)
            {
                DestroyImmediate(FilterList[i]);
            }

            // Removing this component ends the build; Build is then cleared on the instance.
            DestroyImmediate(this);
            Build = false;
        }
    }
}
