/*
 * While attached to the camera, spawns either a bubble or a smoke particle every 1.5 seconds at a
 * random spot ahead. Each one is kept in SpanedObjs so the water volume can clear them on exit,
 * and each also destroys itself after 20 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class GTA2WaterModule : MonoBehaviour {
    private GameObject BubbleParticle;
    private GameObject WaterSmoke;
    private GameObject ToInstantiate;
    private float timer;
    private const float Delay = 1.5f;
    private Vector3 RandomPos;
    public List<GameObject> SpanedObjs = new List<GameObject>();
    void Start() {
        BubbleParticle = Resources.Load<GameObject>("WaterBubble");
        WaterSmoke = Resources.Load<GameObject>("WaterSmoke");
    }
    void Update() {
        timer += Time.deltaTime;
        if(timer > Delay) {
            // The spawn height is fixed at 200, and x and z are jittered by up to 5 units. For
            // example, a camera at the origin facing +z gives a point within x -5..5, y 200, z
            // 45..55.
            RandomPos = transform.position + transform.forward * 50.0f;
            RandomPos.x += Random.Range(-5.0f, 5.0f);
            RandomPos.y = 200.0f;
            RandomPos.z += Random.Range(-5.0f, 5.0f);
            if (Random.Range(0, 2) == 0) {
                ToInstantiate = BubbleParticle;
            } else {
                ToInstantiate = WaterSmoke;
            }
            GameObject go = Instantiate(ToInstantiate, RandomPos, Quaternion.Euler(-90, 0, 0));
            SpanedObjs.Add(go);
            Destroy(go, 20.0f);
            timer = 0.0f;
        }
    }
}
