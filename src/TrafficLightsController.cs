/*
 * Keeps a set of child traffic-light objects matched to the serialized trafficLights list and, in
 * play mode, cycles them so that one light at a time is green. UpdateTrafficLights runs in edit
 * mode through Start and OnValidate. It creates or destroys children from the "TrafficLight"
 * resource and places each one at its entry's position and yaw. When play starts,
 * SetupTrafficLights collects each child's lamp renderers and starts mudarEstado. That loop also
 * sets the redLight flag on each light's target waypoint in PathFinder.path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TrafficLightsController : MonoBehaviour
{

    /// <summary>
    /// Seconds a light stays green before turning yellow. Start caches this value in waitTime, so
    /// changing it later during play has no effect.
    /// </summary>
    public float time;
    public int greenIndex;

    WaitForSeconds waitTime;
    public List<TrafficLight> trafficLights = new List<TrafficLight>();
    List<GameObject> tfObjects = new List<GameObject>();

    /// <summary>
    /// The yellow phase always lasts 2 seconds.
    /// </summary>
    WaitForSeconds waitDois = new WaitForSeconds(2f);

    /// <summary>
    /// Waits until the end of the frame, then destroys the object and drops its list slot.
    /// UpdateTrafficLights queues these from the highest index down, so each RemoveAt takes the
    /// last entry left in the list.
    /// </summary>
    public IEnumerator Destroy(GameObject g, int i)
    {
        yield return new WaitForEndOfFrame();
        DestroyImmediate(g);
        tfObjects.RemoveAt(i);
    }

    public void ResetarLista()
    {
        tfObjects.Clear();
    }

    /// <summary>
    /// Rebuilds the list from the direct children in hierarchy order, so slot i pairs with
    /// trafficLights[i].
    /// </summary>
    private void UpdateObjectList()
    {
        tfObjects.Clear();
        foreach (Transform t in transform)
        {
            tfObjects.Add(t.gameObject);
        }
    }

    public void UpdateTrafficLights()
    {

        UpdateObjectList();
        // For example, with 5 children and 3 entries, deletions are queued for indexes 4 and then
        // 3.
        if (trafficLights.Count < tfObjects.Count)
        {
            for (int i = tfObjects.Count - 1; i >= trafficLights.Count; i--)
                StartCoroutine(Destroy(tfObjects[i].gameObject, i));
        }
        if (trafficLights.Count > tfObjects.Count)
        {
            for (int i = tfObjects.Count; i < trafficLights.Count; i++)
                tfObjects.Add(Instantiate((GameObject)Resources.Load("TrafficLight", typeof(GameObject)), Vector3.zero, Quaternion.identity, gameObject.transform));
        }

        for (int i = 0; i < trafficLights.Count; i++)
        {
            // Gives each entry a new, empty three-slot lamp array. SetupTrafficLights fills it
            // afterwards, so Setup has to run after this call.
            trafficLights[i].listOfLights = new MeshRenderer[3];
            tfObjects[i].transform.localPosition = trafficLights[i].position;
            tfObjects[i].transform.localEulerAngles = new Vector3(0f, trafficLights[i].rotation, 0f);
        }
    }


    void SetupTrafficLights()
    {
        for (int i = 0; i < trafficLights.Count; i++)
        {
            // The lamps are the children of the first child of each light object.
            for (int lightCount = 0; lightCount < tfObjects[i].transform.GetChild(0).childCount; lightCount++)
            {
                trafficLights[i].listOfLights[lightCount] = tfObjects[i].transform.GetChild(0).GetChild(lightCount).GetComponent<MeshRenderer>();
            }
        }

        StartCoroutine(mudarEstado());
    }

    IEnumerator mudarEstado()
    {
        while (true)
        {

            int count = trafficLights.Count;
            int countPath = PathFinder.path.Count;

            // Lamp slots are used as 0 red, 1 green, 2 yellow. The two unlit lamps get the white
            // material.
            for (int i = 0; i < count; i++)
            {
                if (i == greenIndex)
                {
                    trafficLights[i].currentStatus = TraficLightStatus.green;
                    trafficLights[i].listOfLights[1].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreGreen);
                    trafficLights[i].listOfLights[0].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreWhite);
                    trafficLights[i].listOfLights[2].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreWhite);
                    // Waypoint flags are only written once PathFinder.path has entries.
                    if (countPath != 0)
                    {
                        PathFinder.path[trafficLights[i].targetWaypointIndex].redLight = false;
                    }
                }
                else
                {
                    trafficLights[i].currentStatus = TraficLightStatus.red;
                    trafficLights[i].listOfLights[0].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreRed);
                    trafficLights[i].listOfLights[1].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreWhite);
                    trafficLights[i].listOfLights[2].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreWhite);
                    if (countPath != 0)
                    {
                        PathFinder.path[trafficLights[i].targetWaypointIndex].redLight = true;
                    }
                }
            }

            yield return waitTime;

            // Only the current green light turns yellow, and its waypoint stays open (redLight
            // false), so traffic can keep passing for the 2-second yellow phase.
            trafficLights[greenIndex].currentStatus = TraficLightStatus.yellow;
            trafficLights[greenIndex].listOfLights[2].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreYellow);
            trafficLights[greenIndex].listOfLights[0].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreWhite);
            trafficLights[greenIndex].listOfLights[1].sharedMaterial = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.SemaphoreWhite);

            if (PathFinder.path.Count != 0)
            {
                PathFinder.path[trafficLights[greenIndex].targetWaypointIndex].redLight = false;
            }
            yield return waitDois;

            greenIndex++;

            // Wraps around. With 3 lights the green goes 0, 1, 2, 0.
            if (greenIndex > trafficLights.Count - 1)
            {
                greenIndex = 0;
            }

        }
    }


    void Start()
    {
        UpdateTrafficLights();
        waitTime = new WaitForSeconds(time);
        // In edit mode only the layout is updated, and no cycling coroutine starts.
        if (Application.isPlaying)
        {
            SetupTrafficLights();
        }
    }

    void OnValidate()
    {
        // Keeps greenIndex inside the list before the layout is refreshed.
        greenIndex = Mathf.Clamp(greenIndex, 0, trafficLights.Count - 1);
        UpdateTrafficLights();
    }

}
