/*
 * Places a flat shadow quad under an object by raycasting to the ground and aligning the quad with
 * the hit surface. The quad is scaled to zero when the scene's directional light casts real
 * shadows. Objects with UpdateMode refresh it every frame; otherwise it moves only when
 * RecalculateHeight is called. A missed raycast or a cleared EnableRecalculate parks the quad far
 * below.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public GameObject ShadowQuad;
    public LayerMask groundLayer;
    [HideInInspector]
    public bool EnableRecalculate;

    Transform myTransform;

    RaycastHit hit;
    Vector3 temp;
    Transform shadowTransform;

    [Header("Only Airplane and Helicopter")]
    public bool UpdateMode;

    void Start() {
        EnableRecalculate = true;
        myTransform = GetComponent<Transform>();
        shadowTransform = ShadowQuad.GetComponent<Transform>();
        shadowTransform.localScale = new Vector3(shadowTransform.localScale.x, shadowTransform.localScale.y, shadowTransform.localScale.z * -1);

        if (GTA2GameManager.instance.effectsM.directionalLight.shadows != LightShadows.None) {
            ShadowQuad.transform.localScale = Vector3.zero;
        }
        else {
            ShadowQuad.transform.localScale = new Vector3(1.1f, 1, 1);
        }
    }

    /// <summary>
    /// Casts from 1 unit above the object straight down, up to 50 units on groundLayer, ignoring
    /// triggers. Points 1 unit behind and ahead are projected onto the hit plane to get the slope
    /// direction. The quad looks from ahead towards behind with the surface normal as up, then
    /// turns 90 degrees about its own x axis to lie on the surface.
    /// </summary>
    public void RecalculateHeight() {

        if (EnableRecalculate) {
            temp = myTransform.position;
            temp.y += 1;
            if (Physics.Raycast(temp, Vector3.down, out hit, 50, groundLayer, QueryTriggerInteraction.Ignore)) {
                Vector3 behindPoint = myTransform.position + (myTransform.rotation * Vector3.back);
                Vector3 aheadPoint = myTransform.position + (myTransform.rotation * Vector3.forward);
                behindPoint = ProjectPointOnPlane(hit.normal, hit.point, behindPoint);
                aheadPoint = ProjectPointOnPlane(hit.normal, hit.point, aheadPoint);
                shadowTransform.rotation = Quaternion.LookRotation(behindPoint - aheadPoint, hit.normal);
                shadowTransform.Rotate(90, 0, 0, Space.Self);
                SetShadowY(hit.point.y);
            }
            else {
                SetShadowY(-10000);
            }
        }
        else {
            SetShadowY(-10000);
        }
    }

    /// <summary>
    /// Moves a point along the plane normal by minus its signed distance. For example, with normal
    /// (0,1,0) through the origin and point (3,2,5), the distance is 2 and the result is (3,0,5).
    /// </summary>
    public Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point) {

        float distance = SignedDistancePlanePoint(planeNormal, planePoint, point);

        distance *= -1;
        Vector3 translationVector = SetVectorLength(planeNormal, distance);

        return point + translationVector;
    }

    public float SignedDistancePlanePoint(Vector3 planeNormal, Vector3 planePoint, Vector3 point) {

        return Vector3.Dot(planeNormal, (point - planePoint));
    }

    public Vector3 SetVectorLength(Vector3 vector, float size) {
        Vector3 vectorNormalized = Vector3.Normalize(vector);
        vectorNormalized *= size;
        return vectorNormalized;
    }

    void Update() {
        if (UpdateMode) {
            RecalculateHeight();
        }
    }

    /// <summary>
    /// Recentres the quad under the object, then sets its world y to newY + 0.1, just above the
    /// surface; -10000 puts it far out of view.
    /// </summary>
    void SetShadowY(float newY) {
        if (shadowTransform != null) {
            shadowTransform.localPosition = Vector3.zero;
            temp = shadowTransform.position;
            temp.y = newY + 0.1f;
            shadowTransform.position = temp;
        }
    }
}
