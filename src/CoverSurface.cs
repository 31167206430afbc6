/*
 * Holds the cover spots of one box-collider object and rates them every evaluationInterval seconds
 * against a shared target, the object tagged Player. Each rating resets spot values to 5000,
 * records the spot closest to the target and sets value 0 on spots that see the target from the
 * right angle. It also counts free shooting and backup spots, and on static surfaces spreads path
 * costs through the sibling graph. Entering and leaving a CoverDetector trigger adds the surface
 * to and removes it from Cover.NearPlayer, which CoverSearcher scans. Editor-time methods build
 * spots from DummyCorner children and link them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CoverSurface : MonoBehaviour
{
    public enum Mode
    {
        Static,
        Movable
    }

    public Mode mode;

    public CoverPosition[] positions;
    private int availableShootingSpots;
    private int availableBackupSpots;

    new public Transform transform;
    public static Transform target;
    new public BoxCollider collider;

    private int closestPointToTarget = 0;

    public float evaluationInterval = 5;
    /// <summary>
    /// Starting equal to the default interval makes the first Update evaluate at once.
    /// </summary>
    private float evaluationElapsed = 5;
    public new Rigidbody rigidbody;

    /// <summary>
    /// The setter discards values. The counts change only during evaluation, so spots taken in
    /// between are not reflected until the next evaluation.
    /// </summary>
    public int AvailableShootingSpots { get { return availableShootingSpots; } private set { } }
    public int AvailableBackupSpots { get { return availableBackupSpots; } private set { } }

    /// <summary>
    /// Returns a copy of the struct, so writes to it do not reach the array.
    /// </summary>
    public CoverPosition ClosestPointToTarget { get { return positions[closestPointToTarget]; } }

    public bool isMoving;

    private BoxCollider trigger;

    void Start()
    {
        transform = GetComponent<Transform>();
        collider = GetComponent<BoxCollider>();

        if (target == null) target = GameObject.FindWithTag("Player").transform;
    }

    void Update()
    {
        evaluationElapsed += Time.deltaTime;

        if (evaluationElapsed >= evaluationInterval)
        {
            evaluationElapsed = 0;

            if (mode == Mode.Static)
            {
                EvaluateStaticPositions();
            }
            else if (mode == Mode.Movable)
            {
                // A moving body keeps its previous results until it is at rest on an evaluation
                // tick.
                isMoving = rigidbody.velocity.HasMagnitude();

                if (!isMoving)
                {
                    EvaluateMovablePositions();
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("CoverDetector"))
        {
            Cover.NearPlayer.Add(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("CoverDetector"))
        {
            Cover.NearPlayer.Remove(this);
        }
    }

    public void EvaluateStaticPosition(int position, Vector3 targetPos)
    {
        CoverPosition referencePosition = positions[position];

        Vector3 toTarget = targetPos - referencePosition.position;

        float dot = Vector3.Dot(toTarget, -referencePosition.lateral);

        // A dot below 0 means the target lies on the lateral side. The two cross-product signs
        // then differ only when the target lies between forward and lateral. For example, with
        // forward (0,0,1), lateral (1,0,0) and the target at (2,0,3) from the spot, the dot is -2
        // and the y components are -2 and 3, so the spot passes.
        if (dot < 0)
        {
            float forwardSide = Mathf.Sign(Vector3.Cross(toTarget, referencePosition.forward).y);
            float lateralSide = Mathf.Sign(Vector3.Cross(toTarget, referencePosition.lateral).y);

            // The ray starts one lateral step out from the spot.
            if (forwardSide != lateralSide && Cover.PlayerAndCoversRaycast(referencePosition.position + referencePosition.lateral, targetPos))
            {
                referencePosition.value = 0;
                referencePosition.isTargetVisible = true;
                // The struct was copied out, so it must be written back for value and visibility
                // to stick. Only free spots raise the counts.
                positions[position] = referencePosition;

                if (!referencePosition.taken) availableShootingSpots++;
                if (!referencePosition.backupTaken) availableBackupSpots++;
            }
        }
    }

    public void EvaluateMovablePosition(int position, Vector3 targetPos)
    {
        CoverPosition referencePosition = positions[position];

        // Movable spots use the reference transform's current right and forward instead of the
        // stored lateral and forward, and skip the raycast.
        Vector3 toTarget = targetPos - referencePosition.referenceTransform.position;

        Vector3 right = referencePosition.referenceTransform.right;
        Vector3 fwd = referencePosition.referenceTransform.forward;

        float dot = Vector3.Dot(toTarget, -right);

        if (dot < 0)
        {
            float forwardSide = Mathf.Sign(Vector3.Cross(toTarget, fwd).y);
            float lateralSide = Mathf.Sign(Vector3.Cross(toTarget, right).y);

            if (forwardSide != lateralSide)
            {
                referencePosition.value = 0;
                referencePosition.isTargetVisible = true;
                positions[position] = referencePosition;

                if (!referencePosition.taken) availableShootingSpots++;
                if (!referencePosition.backupTaken) availableBackupSpots++;
            }
        }
    }

    /// <summary>
    /// Compares squared distances, which order spots the same way as real distances. Returns -1 for
    /// an empty array or for a movable surface that is moving.
    /// </summary>
    public int FindClosestPosition()
    {
        Vector3 targetPos = target.position;

        float dist = float.PositiveInfinity, d;
        int closest = -1;

        switch (mode)
        {
            case Mode.Static:
                for (int i = 0; i < positions.Length; i++)
                {
                    d = Cover.SqrDistance(targetPos, positions[i].position);

                    if (d < dist)
                    {
                        dist = d;
                        closest = i;
                    }
                }
                break;
            case Mode.Movable:
                if (!isMoving)
                {
                    for (int i = 0; i < positions.Length; i++)
                    {
                        d = Cover.SqrDistance(targetPos, positions[i].referenceTransform.position);

                        if (d < dist)
                        {
                            dist = d;
                            closest = i;
                        }
                    }
                }
                break;
            default:
                break;
        }
        

        return closest;
    }

    /// <summary>
    /// Two passes are needed. Every value must be back at 5000 before any visible spot spreads
    /// costs, or a later reset would wipe values already lowered from an earlier spot.
    /// </summary>
    public void EvaluateStaticPositions()
    {
        Vector3 targetPos = target.position;

        availableBackupSpots = 0;
        availableShootingSpots = 0;

        float dist = float.MaxValue;

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].isTargetVisible = false;
            positions[i].value = 5000;
            positions[i].targetDistance = Cover.SqrDistance(targetPos, positions[i].position);

            if (dist > positions[i].targetDistance)
            {
                dist = positions[i].targetDistance;
                closestPointToTarget = i;
            }
        }

        for (int i = 0; i < positions.Length; i++)
        {
            EvaluateStaticPosition(i, targetPos);

            if (positions[i].isTargetVisible) EvaluateSiblings(i);
        }

        evaluationElapsed = 0;
    }

    /// <summary>
    /// Relaxes sibling costs depth-first: a sibling takes this spot's value plus the link length
    /// when that is lower, then spreads further. Recursion follows only strict decreases, so it
    /// ends. For example, a visible spot at 0 sets a sibling 2.5 away to 2.5, and that sibling's
    /// neighbour 1 away becomes 3.5, unless another visible spot offers less.
    /// </summary>
    private void EvaluateSiblings(int position)
    {
        float value = positions[position].value;

        for (int i = 0; i < positions[position].siblings.Length; i++)
        {
            float newValue = value + positions[position].siblingDistances[i];

            if (positions[positions[position].siblings[i]].value > newValue)
            {
                positions[positions[position].siblings[i]].value = newValue;
                EvaluateSiblings(positions[position].siblings[i]);
            }
        }
    }

    /// <summary>
    /// Movable surfaces get no sibling spreading, so spots that do not see the target keep value
    /// 5000.
    /// </summary>
    public void EvaluateMovablePositions()
    {
        Vector3 targetPos = target.position;

        availableBackupSpots = 0;
        availableShootingSpots = 0;

        float dist = float.MaxValue;

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].isTargetVisible = false;
            positions[i].value = 5000;
            positions[i].targetDistance = Cover.SqrDistance(targetPos, positions[i].referenceTransform.position);

            if (dist > positions[i].targetDistance)
            {
                dist = positions[i].targetDistance;
                closestPointToTarget = i;
            }
        }

        for (int i = 0; i < positions.Length; i++)
        {
            EvaluateMovablePosition(i, targetPos);
        }

        evaluationElapsed = 0;
    }

    /// <summary>
    /// Links every pair of spots whose connecting ray hits nothing on this object's own layer, and
    /// stores each link's length, which takes n times n-1 raycasts. The rays use the unshifted
    /// positions, and each call moves every position one more forward step.
    /// </summary>
    public void LinkPositions()
    {
        Ray ray = new Ray();

        for (int i = 0; i < positions.Length; i++)
        {
            List<int> sibs = new List<int>();
            List<float> dists = new List<float>();

            for (int j = 0; j < positions.Length; j++)
            {
                if (i == j)
                    continue;

                Vector3 dir = positions[j].position - positions[i].position;

                ray.origin = positions[i].position;
                ray.direction = dir;

                if (!Physics.Raycast(ray, dir.magnitude, 1 << gameObject.layer))
                {
                    sibs.Add(j);
                    dists.Add(dir.magnitude);

                    Debug.DrawLine(positions[j].position, positions[i].position, Color.green, 10);
                }
            }

            positions[i].siblings = sibs.ToArray();
            positions[i].siblingDistances = dists.ToArray();
        }

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].position = positions[i].position + positions[i].forward;
        }
    }

    [ContextMenu("Debug Positions")]
    public void DebugPositions()
    {
        for (int i = 0; i < positions.Length; i++)
        {
            CoverPosition cp = positions[i];

            // Colours repeat every eight spots, two spots per colour: 0-1 blue, 2-3 cyan, 4-5 red,
            // 6-7 orange.
            int indx = ((i / 2) % 4);

            Color c = indx == 0 ? Color.blue : indx == 1 ? Color.cyan : indx == 2 ? Color.red : Color.Lerp(Color.red, Color.yellow, 0.5f);

            Debug.DrawLine(cp.position, cp.position + cp.forward * 2, c, 30);
            Debug.DrawLine(cp.position + cp.forward, cp.position + cp.forward + cp.lateral * 1.6f, c, 30);
        }
    }

    [ContextMenu("CleanChildren")]
    public void CleanChildren()
    {
        Cover.CleanDummiesOnCorners(transform);
    }

    /// <summary>
    /// Marks DummyCorner children whose forward has any vertical part. It also marks those with
    /// another child exactly below them, where the dot of up with the normalized offset equals -1
    /// exactly. Deletion runs from the last index down so that the earlier indices still point at
    /// the same children.
    /// </summary>
    private void SimpleClean(Transform root)
    {
        bool[] markedForDeletion = new bool[root.childCount];

        for (int i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).name == "DummyCorner" && Mathf.Abs(Vector3.Dot(Vector3.up, root.GetChild(i).forward)) > 0)
            {
                markedForDeletion[i] = true;
            }
        }

        for (int i = 0; i < root.childCount; i++)
        {
            if (markedForDeletion[i])
                continue;

            if (root.GetChild(i).name == "DummyCorner")
            {
                for (int j = 0; j < root.childCount; j++)
                {
                    if (i == j)
                        continue;

                    if (Vector3.Dot(Vector3.up, (root.GetChild(j).position - root.GetChild(i).position).normalized) == -1)
                    {
                        markedForDeletion[i] = true;
                    }
                }
            }
        }

        for (int i = markedForDeletion.Length - 1; i >= 0; i--)
        {
            if (markedForDeletion[i])
                DestroyImmediate(root.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Turns a DummyCorner 180 degrees about its own forward when its right axis points at another
    /// child within 0.005 of a dot of 1, which reverses its right and up. Each further matching
    /// child turns it again.
    /// </summary>
    public void FixDirections(Transform root)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).name == "DummyCorner")
            {
                for (int j = 0; j < root.childCount; j++)
                {
                    if (i == j)
                        continue;

                    float dot = Vector3.Dot(root.GetChild(i).right, (root.GetChild(j).position - root.GetChild(i).position).normalized);

                    if (dot > 0 && Mathf.Abs(dot - 1) <= 0.005)
                    {
                        root.GetChild(i).rotation = root.GetChild(i).rotation * Quaternion.AngleAxis(180, Vector3.forward);
                    }
                }
            }
        }
    }

    public void CreatePositions()
    {
        List<CoverPosition> referencePositions = new List<CoverPosition>();

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "DummyCorner")
            {
                // After the rename a repeat call no longer finds these children, and positions is
                // replaced by only the newly found ones.
                transform.GetChild(i).name = "ReferenceTransform (" + transform.GetChild(i).right.ToString() + ", " + transform.GetChild(i).forward.ToString() + ")";

                CoverPosition cp = new CoverPosition();
                cp.editorLabel = "CoverPosition (" + transform.GetChild(i).right.ToString() + ", " + transform.GetChild(i).forward.ToString() + ")";
                cp.referenceTransform = transform.GetChild(i);
                // side is +1 when the corner's up points upward or lies flat, and -1 when it
                // points down.
                cp.side = (int)Mathf.Sign(cp.referenceTransform.up.y);

                referencePositions.Add(cp);

                DestroyImmediate(transform.GetChild(i).GetComponent<MeshRenderer>());
                DestroyImmediate(transform.GetChild(i).GetComponent<MeshFilter>());
            }
        }

        positions = referencePositions.ToArray();
    }
}
