/*
 * Toggles the mesh renderers of the listed objects on and off every 0.35 seconds, but only while
 * the first object's renderer is visible to a camera.
 */
using UnityEngine;

public class BlinkEffect : MonoBehaviour
{

    float timer;
    public GameObject[] obj;
    bool state;
    MeshRenderer[] myMesh;
    // Use this for initialization
    void Start()
    {
        myMesh = new MeshRenderer[obj.Length];

        for (int i = 0; i < obj.Length; i++) {
            myMesh[i] = obj[i].GetComponent<MeshRenderer>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first renderer is checked, so obj needs at least one entry.
        if (myMesh[0].isVisible) {

            timer += Time.deltaTime;
            if (timer > 0.35f) {
                EnableAndDisable();
                timer = 0;
            }
        }
    }

    void EnableAndDisable()
    {
        state = !state;
        for (int i = 0; i < obj.Length; i++) {
            myMesh[i].enabled = state;
        }
    }
}
