/*
 * Finds a vehicle's light objects among its direct children by name prefix and switches them on or
 * off by scaling them between one and zero. Initialize runs once. It sorts children ending in L,
 * then in R, into the lists, and falls back to unsuffixed prefixes when neither front nor back
 * lights were found. It then pushes every blob light 0.15 forward, sizes the flag arrays and
 * forces every light off. EnableAndDisableLight and ResetLightState then work index by index
 * across the lists, driven by the blob light count.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleLightManager : MonoBehaviour
{

    public List<Transform> ListFrontLight = new List<Transform>();
    public List<Transform> ListBackLight = new List<Transform>();
    public List<Transform> ListRearLight = new List<Transform>();
    public List<Transform> ListBlobLight = new List<Transform>();

    public List<Transform> ListBlobLightBack = new List<Transform>();
    public List<Transform> ListBlobLightRear = new List<Transform>();

    public List<Transform> ListBackLightAllwaysOn = new List<Transform>();


    /// <summary>
    /// An index set true here is left unchanged by EnableAndDisableLight; ResetLightState clears
    /// every entry.
    /// </summary>
    public bool[] LightFrontEnabled;
    /// <summary>
    /// Sized from ListBlobLightBack and cleared by ResetLightState.
    /// </summary>
    public bool[] LightBackEnabled;



    /// <summary>
    /// Lets EnableAndDisableLight skip calls that would not change the state.
    /// </summary>
    public bool LightsOn;

    bool initialized;

    Transform MyTransform;



    private void OnEnable()
    {
        // Reads the arrays Initialize allocates, so Initialize must have run before the component
        // is enabled.
        ResetLightState();
    }
    public void Initialize()
    {
        if (initialized)
        {
            return;
        }

        MyTransform = GetComponent<Transform>();

        // Only direct children are scanned; the left pass runs first, so each list holds left
        // lights before right ones.
        for (int i = 0; i < MyTransform.childCount; i++)
        {
            // Each child lands in at most one list per pass, in the first branch whose prefix
            // matches.
            if (MyTransform.GetChild(i).name.StartsWith("BlobBackLightRedL"))
            {
                ListBlobLightBack.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BlobBackLightRearL"))
            {
                ListBlobLightRear.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BackLightAllwaysOnL"))
            {
                ListBackLightAllwaysOn.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("FrontLightL"))
            {
                ListFrontLight.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BackLightL"))
            {
                ListBackLight.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("RearLightL"))
            {
                ListRearLight.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BlobLightL"))
            {
                ListBlobLight.Add(MyTransform.GetChild(i));
            }
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            if (MyTransform.GetChild(i).name.StartsWith("BlobBackLightRedR"))
            {
                ListBlobLightBack.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BlobBackLightRearR"))
            {
                ListBlobLightRear.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BackLightAllwaysOnR"))
            {
                ListBackLightAllwaysOn.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("FrontLightR"))
            {
                ListFrontLight.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BackLightR"))
            {
                ListBackLight.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("RearLightR"))
            {
                ListRearLight.Add(MyTransform.GetChild(i));
            }
            else if (MyTransform.GetChild(i).name.StartsWith("BlobLightR"))
            {
                ListBlobLight.Add(MyTransform.GetChild(i));
            }
        }
        // This pass runs only when no child is named with a FrontLight or BackLight prefix
        // followed by L or R.
        if (ListBackLight.Count == 0 && ListFrontLight.Count == 0)
        {

            for (int i = 0; i < MyTransform.childCount; i++)
            {
                // BackLightAllwaysOn is tested before BackLight because any name with the longer
                // prefix also starts with the shorter one; swapping them would file always-on
                // lights as back lights.
                if (MyTransform.GetChild(i).name.StartsWith("BlobBackLightRed"))
                {
                    ListBlobLightBack.Add(MyTransform.GetChild(i));
                }
                else if (MyTransform.GetChild(i).name.StartsWith("BlobBackLightRear"))
                {
                    ListBlobLightRear.Add(MyTransform.GetChild(i));
                }
                else if (MyTransform.GetChild(i).name.StartsWith("BackLightAllwaysOn"))
                {
                    ListBackLightAllwaysOn.Add(MyTransform.GetChild(i));
                }
                else if (MyTransform.GetChild(i).name.StartsWith("FrontLight"))
                {
                    ListFrontLight.Add(MyTransform.GetChild(i));
                }
                else if (MyTransform.GetChild(i).name.StartsWith("BackLight"))
                {
                    ListBackLight.Add(MyTransform.GetChild(i));
                }
                else if (MyTransform.GetChild(i).name.StartsWith("RearLight"))
                {
                    ListRearLight.Add(MyTransform.GetChild(i));
                }
                else if (MyTransform.GetChild(i).name.StartsWith("BlobLight"))
                {
                    ListBlobLight.Add(MyTransform.GetChild(i));
                }
            }
        }

        for (int i = 0; i < ListBlobLight.Count; i++)
        {
            // Moves each blob light 0.15 units along its own forward axis; the initialized guard
            // keeps a second Initialize call from repeating this.
            ListBlobLight[i].Translate(0, 0, 0.15f, Space.Self);
        }
        for (int i = 0; i < ListBlobLightBack.Count; i++)
        {
            ListBlobLightBack[i].Translate(0, 0, 0.15f, Space.Self);
        }

        for (int i = 0; i < ListBlobLightRear.Count; i++)
        {
            ListBlobLightRear[i].Translate(0, 0, 0.15f, Space.Self);
        }

        // Both flag arrays are sized from the blob light counts. The loops below index the other
        // lists with the same i and skip any list that has fewer entries than ListBlobLight.
        LightFrontEnabled = new bool[ListBlobLight.Count];
        LightBackEnabled = new bool[ListBlobLightBack.Count];

        // Starting from true makes the next call see a change, so every light is scaled to zero
        // with all flags false.
        LightsOn = true;

        EnableAndDisableLight(false);

        initialized = true;
    }

    public void EnableAndDisableLight(bool State)
    {
        if (State != LightsOn)
        {
            LightsOn = State;
            // Only indices below ListBlobLight.Count are touched, and ListBackLight and
            // ListRearLight are never scaled here; with 2 blob lights and 4 always-on lights,
            // always-on entries 2 and 3 keep their scale.
            Vector3 StateVector3 = State ? Vector3.one : Vector3.zero;
            for (int i = 0; i < ListBlobLight.Count; i++)
            {
                if (!LightFrontEnabled[i])
                {
                    ListBlobLight[i].localScale = StateVector3;
                    if (i < ListFrontLight.Count) ListFrontLight[i].localScale = StateVector3;
                    if (i < ListBlobLightBack.Count) ListBlobLightBack[i].localScale = StateVector3;
                    if (i < ListBlobLightRear.Count) ListBlobLightRear[i].localScale = StateVector3;

                    if (i < ListBackLightAllwaysOn.Count) ListBackLightAllwaysOn[i].localScale = StateVector3;

                }
            }
        }
    }

    public void ResetLightState()
    {
        // Driven by the blob light count like EnableAndDisableLight, but it zeroes only the blob,
        // front, blob back and blob rear lights.
        for (int i = 0; i < LightFrontEnabled.Length; i++)
        {
            LightFrontEnabled[i] = false;
            if (i < LightBackEnabled.Length) LightBackEnabled[i] = false;

            ListBlobLight[i].localScale = Vector3.zero;
            if (i < ListFrontLight.Count) ListFrontLight[i].localScale = Vector3.zero;

            if (i < ListBlobLightBack.Count) ListBlobLightBack[i].localScale = Vector3.zero;
            if (i < ListBlobLightRear.Count) ListBlobLightRear[i].localScale = Vector3.zero;

            // Set inside the loop, so with no blob lights LightsOn keeps its previous value.
            LightsOn = false;
        }
    }
}
