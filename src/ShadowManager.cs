/*
 * Sets up a ground shadow for the current aircraft using this object's Camera. One second after
 * Start, at end of frame, init places the camera 55 units above a point on the aircraft, looking
 * straight down, with an orthographic size taken from the aircraft's larger dimension. Update then
 * steps through a frame counter: frame 1 sets the culling mask and hides the opacity, particle and
 * helicopter turbine objects; frame 3 enables the camera; frame 6 disables it again and restores
 * everything; from frame 8 on, it raycasts the ground height every frame. altitudeShadow is static
 * and shared. Callers of updateShadowPosition see no effect until frame 7.
 */
using UnityEngine;
using System.Collections;


public class ShadowManager : MonoBehaviour
{
    public static float altitudeShadow = -9999;
    public static float maxAltitudeForRaycast = 500;

    private Vector3 desloc;
    private Camera mycamera;
    public Transform shadowTrasform;
    public LayerMask mascara;
    private float size;
    private bool Started = false;
    private int ctd = 0;
    private bool updatePosition = false;
    private Vector3[] firstShadowPivotScale;
    private RaycastHit hit;
    private LayerMask collisionLayers = (int)LayerMasks.City;

    private void Start () {
        StartCoroutine(LateStart());
    }

    private IEnumerator LateStart()
    {
        yield return new WaitForSeconds(1);
        // Waiting for end of frame after the delay means init runs after that frame's rendering.
        yield return new WaitForEndOfFrame();

        if (gameObject.activeInHierarchy)
        {
            init();
        }
    }
    private void init()
    {
        mycamera = transform.GetComponent<Camera>();
        // 90 degrees about X points the camera straight down.
        mycamera.transform.localEulerAngles = new Vector3(90, 0, 0);

        // The pivot exists only to place the camera. Its local z is the aircraftBack marker's z
        // plus half of aircraftSize; the camera takes a local offset from it, is re-parented to
        // the pivot's parent and the pivot is destroyed.
        GameObject b = new GameObject("pivotShadow");
        b.transform.parent = transform.parent;
        b.transform.localPosition = new Vector3(0, 0, TGAircraft.aircraft.aircraftCreator.aircraftBack.localPosition.z + TGAircraft.aircraft.aircraftInfo.aircraftSize / 2);
        b.transform.eulerAngles = Vector3.zero;

        mycamera.transform.parent = b.transform;
        mycamera.transform.localPosition = new Vector3(0, 55, 0);

        mycamera.transform.parent = b.transform.parent;
        // A mask of 0 renders nothing until frame 1 assigns mascara.
        mycamera.cullingMask = 0;

        // Half-height is 0.6 of the larger of wingspan and length; for example, wings 20 and
        // length 15 give 12.
        size = (TGAircraft.aircraft.aircraftInfo.aircraftSizeWings > TGAircraft.aircraft.aircraftInfo.aircraftSize) ? TGAircraft.aircraft.aircraftInfo.aircraftSizeWings : TGAircraft.aircraft.aircraftInfo.aircraftSize;
        mycamera.orthographicSize = size * 0.6f;

        Destroy(b);
        desloc = Vector3.zero;
        // WW2 aircraft get a fixed local X angle: -6.5 when the object name contains "corsair",
        // and -12 otherwise.
        if (TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.WW2)
        {
            Vector3 localRota = TGAircraft.aircraftTransform.localEulerAngles;
            if (TGAircraft.aircraft.gameObject.name.IndexOf("corsair") >= 0)
            {
                localRota.x = -6.5f;
            }
            else
            {
                localRota.x = -12;
            }
            TGAircraft.aircraftTransform.localEulerAngles = localRota;
        }
        Started = true;
    }

    void Update()
    {
        if (!Started)
        {
            return;
        }

        // Only frames 1, 3, 6 and 7 trigger setup steps. Because ctd == 7 is tested before ctd >
        // 6, the altitude raycast starts at frame 8.
        ctd++;
        if (ctd == 7)
        {
            updatePosition = true;
        }
        else if (ctd == 1)
        {
            mycamera.cullingMask = (int)mascara;
            TGAircraft.aircraft.aircraftCreator.opacity.SetActive(false);
            TGAircraft.aircraft.aircraftCreator.particleShuriken.SetActive(false);
            // The camera is unparented during capture so the aircraft's motion does not move it.
            mycamera.transform.parent = null;

            if (TGAircraftFacade.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter)
            {
                // Turbine scales are saved and set to zero here, then restored from the same array
                // at frame 6; the array is filled only for helicopters.
                firstShadowPivotScale = new Vector3[TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor.Length];
                for (int i = 0; i < TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor.Length; i++)
                {
                    firstShadowPivotScale[i] = TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor[i].transform.localScale;
                    TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor[i].transform.localScale = Vector3.zero;
                }
            }
        }
        else if (ctd == 3)
        {
            mycamera.enabled = true;
        }
        else if (ctd == 6)
        {
            mycamera.enabled = false;
            // After capture, the camera is attached to the aircraft again.
            mycamera.transform.parent = TGAircraft.aircraftTransform;
            TGAircraft.aircraft.aircraftCreator.opacity.SetActive(true);
            TGAircraft.aircraft.aircraftCreator.particleShuriken.SetActive(true);
            if (shadowTrasform != null) {
                // Uniform 10% enlargement based on the x scale, with the first child recentered on
                // the shadow transform.
                float sc = shadowTrasform.localScale.x * 1.1f;
                Vector3 localScale = new Vector3(sc, sc, sc);
                shadowTrasform.GetChild(0).localPosition = Vector3.zero;
                shadowTrasform.localScale = localScale;
            }
            if (TGAircraftFacade.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter)
            {
                for (int i = 0; i < TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor.Length; i++)
                {
                    TGAircraft.aircraft.aircraftCreator.lstTurbinesVetor[i].transform.localScale = firstShadowPivotScale[i];
                }
            }
        }
        else if (ctd > 6)
        {
            updateShadowAltitude();
        }
    }
    void updateShadowAltitude()
    {
        if (TGAircraft.aircraft == null) {
            return;
        }
        Vector3 localPos = TGAircraft.aircraftTransform.position;
        // The ray starts 2 units above the aircraft and runs along its local down axis for up to
        // maxAltitudeForRaycast (500) on the City layer. A hit gives the ground height plus 0.1,
        // and a miss gives 0; both are written to the altimeter as well.
        localPos.y += 2;
        Vector3 pp = TGAircraft.aircraftTransform.TransformDirection(Vector3.down);
        if (Physics.Raycast(localPos, pp, out hit, maxAltitudeForRaycast, collisionLayers))
        {
            altitudeShadow = hit.point.y + 0.1f;
            TGAircraftFacade.altimeterAltitude = altitudeShadow;
        }
        else {
            altitudeShadow = 0;
            TGAircraftFacade.altimeterAltitude = altitudeShadow;
        }
    }
    public void updateShadowPosition()
    {
        if (TGAircraft.aircraftTransform == null || TGAircraft.aircraft == null)
        {
            return;
        }
        if (!updatePosition)
        {
            return;
        }
        // The shadow keeps only the aircraft's heading, lies flat, and sits at the aircraft's x
        // and z at the last measured ground height.
        desloc = shadowTrasform.eulerAngles;
        desloc.x = 0;
        desloc.y = TGAircraft.aircraftTransform.eulerAngles.y;
        desloc.z = 0;
        shadowTrasform.eulerAngles = desloc;

        desloc = shadowTrasform.position;
        desloc.x = TGAircraft.aircraftTransform.position.x;
        desloc.y = altitudeShadow;
        desloc.z = TGAircraft.aircraftTransform.position.z;
        shadowTrasform.position = desloc;
    }
    public void desactivateShadow()
    {
        // Shows or hides only the MeshRenderer on this GameObject.
        GetComponent<MeshRenderer>().enabled = false;
    }
    public void ActivateShadow()
    {
        GetComponent<MeshRenderer>().enabled = true;
    }
}
