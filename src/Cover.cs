/*
 * Finds cover surfaces around a point, picks cover positions on them, and builds marker objects
 * around the faces of box colliders. FindCoversNonAlloc fills a caller's CoverSurface array from a
 * physics overlap held in a shared static collider buffer. The GetClosestPosition,
 * GotoShootingPosition and GetBest searches then scan an index range of that array, skipping taken
 * spots and ranking with a caller-supplied distance or validation delegate. Marker placement
 * either raycasts at each box face and turns the hit into a CoverInfo through ParseHitForCover, or
 * creates spheres at every corner without casting; CleanDummiesOnCorners afterwards deletes the
 * spheres that fail its floor, height and wall probes. CoverInfo converts between world points and
 * signed offsets along a face.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cover
{
    #region cover management

    public static List<CoverSurface> NearPlayer = new List<CoverSurface>();
    /// <summary>
    /// Shared buffer that Physics.OverlapSphereNonAlloc writes into, so one query sees at most its
    /// length in colliders; every FindCoversNonAlloc call reuses and overwrites it, so its contents
    /// are only meaningful until the next call.
    /// </summary>
    private static Collider[] colliders = new Collider[50];
    /// <summary>
    /// Backing value for MaxCovers. The buffer above keeps its initial length of 50 until the
    /// setter receives a new positive value.
    /// </summary>
    private static int maxCovers = 30;

    /// <summary>
    /// Name given to every sphere made by PlaceDummiesOnCornersNoCast; CleanDummiesOnCorners
    /// selects its candidates by the same text written as a literal, so changing one without the
    /// other makes the cleaner skip every marker.
    /// </summary>
    private const string DefaultDummyCoverName = "DummyCorner";

    /// <summary>
    /// Reading returns the stored count; writing a new positive count replaces the collider buffer
    /// with an empty array of that length, so later FindCoversNonAlloc calls can report at most
    /// that many hits.
    /// </summary>
    public static int MaxCovers
    {
        get { return maxCovers; }
        set
        {
            // Zero, negative and unchanged values are ignored, so the buffer is never shrunk to
            // nothing and setting the same count twice does not reallocate.
            if (value != maxCovers && value > 0)
            {
                colliders = new Collider[value];
                maxCovers = value;
            }
        }
    }

    /// <summary>
    /// Returns how many CoverSurface components were found on colliders within radius of position
    /// on layerMask, packed from index 0 of covers. covers must be at least as long as the number
    /// of colliders hit, because a slot is written for every hit before the null test; slots past
    /// the returned count keep old contents or a trailing null. Example: hits A (has CoverSurface),
    /// B (none), C (has one) write A to slot 0, null then C to slot 1, and return 2.
    /// </summary>
    public static int FindCoversNonAlloc(Vector3 position, float radius, CoverSurface[] covers, int layerMask)
    {
        int coversInRange = Physics.OverlapSphereNonAlloc(position, radius, colliders, layerMask);
        int foundCovers = 0;

        for (int i = 0; i < coversInRange; i++)
        {
            // A collider without CoverSurface leaves a null in the current slot, which is not
            // counted and is overwritten by the next hit.
            covers[foundCovers] = colliders[i].GetComponent<CoverSurface>();
            if (covers[foundCovers] != null)
                foundCovers++;
        }
        return foundCovers;
    }

    #endregion

    #region Cover utilities

    //Métodos para inclusão automática de esconderijos

    public static void PlaceDummiesOnCorners(Transform cover)
    {
        // Casts at each BoxCollider on cover from just outside its four side faces and, for every
        // ray that meets a vertical face, adds two child markers named after the face plus SideA
        // or SideB. center is in world space, but size uses only the transform's localScale, so
        // parent scaling is not included.
        foreach (BoxCollider collider in cover.GetComponents<BoxCollider>())
        {
            Vector3 center = cover.TransformPoint(collider.center);
            Vector3 size = Vector3.Scale(cover.localScale, collider.size);

            // Each of the four rays starts 0.1 units beyond one side face along the local forward
            // or right axis and points back toward the center, so within the 5-unit range the
            // first collider met is normally that face itself. Example: size.z = 2 puts this ray's
            // origin 1.1 units behind the center.
            Ray left = new Ray();
            left.direction = cover.forward;
            left.origin = center - cover.forward * (size.z / 2 + 0.1f);

            Ray leftForSideCovP = new Ray();
            leftForSideCovP.direction = -cover.forward;
            leftForSideCovP.origin = center + cover.forward * (size.z / 2 + 0.1f);

            Ray down = new Ray();
            down.direction = cover.right;
            down.origin = center - cover.right * (size.x / 2 + 0.1f);

            Ray downForSideCovP = new Ray();
            downForSideCovP.direction = -cover.right;
            downForSideCovP.origin = center + cover.right * (size.x / 2 + 0.1f);

            RaycastHit hit;
            float dist = 5f;

            // ParseHitForCover rejects faces whose normal has any vertical part and throws if the
            // hit collider is not a BoxCollider; the parse is repeated inside the block to keep
            // the result.
            if (Physics.Raycast(left, out hit, dist) && ParseHitForCover(hit).isValid)
            {
                CoverInfo c = ParseHitForCover(hit);

                // These markers are named after the face, not DummyCorner, so
                // CleanDummiesOnCorners leaves them alone.
                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                // SideA sits 0.3 units in from the end of the face in the face's forward direction
                // and 0.3 units out along the normal; SideB mirrors it at the other end. Example:
                // coverLength 4 gives offsets of plus and minus 1.7 along the face. Both look
                // along the hit normal, away from the face, and SetParent keeps their world pose.
                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            // Ray from in front of the box pointing backward, which normally reaches the forward
            // face; placement is the same as in the block above.
            if (Physics.Raycast(leftForSideCovP, out hit, dist) && ParseHitForCover(hit).isValid)
            {
                CoverInfo c = ParseHitForCover(hit);

                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            // Ray from the right side pointing left, normally reaching the right face.
            if (Physics.Raycast(downForSideCovP, out hit, dist) && ParseHitForCover(hit).isValid)
            {
                CoverInfo c = ParseHitForCover(hit);

                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            // Ray from the left side pointing right, normally reaching the left face.
            if (Physics.Raycast(down, out hit, dist) && ParseHitForCover(hit).isValid)
            {
                CoverInfo c = ParseHitForCover(hit);

                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
        }
    }

    /// <summary>
    /// Variant that applies an extra rotation to the box's axes and size before casting, starts
    /// each ray one unit outside the face, extends the range to 8 and draws the axes and rays in
    /// the scene view. Multiplying the scaled size by rotation turns it like a direction: a 90
    /// degree turn about y maps (x, y, z) to (z, y, -x).
    /// </summary>
    public static void PlaceDummiesOnCorners(Transform cover, Quaternion rotation)
    {
        foreach (BoxCollider collider in cover.GetComponents<BoxCollider>())
        {
            Vector3 center = cover.TransformPoint(collider.center);
            Vector3 size = rotation * Vector3.Scale(cover.localScale, collider.size);

            Ray left = new Ray();
            left.direction = rotation * cover.forward;
            left.origin = center - rotation * cover.forward * (size.z / 2 + 1);

            Ray leftForSideCovP = new Ray();
            leftForSideCovP.direction = rotation * -cover.forward;
            leftForSideCovP.origin = center + rotation * cover.forward * (size.z / 2 + 1);

            Ray down = new Ray();
            down.direction = rotation * cover.right;
            down.origin = center - rotation * cover.right * (size.x / 2 + 1);

            Ray downForSideCovP = new Ray();
            downForSideCovP.direction = rotation * -cover.right;
            downForSideCovP.origin = center + rotation * cover.right * (size.x / 2 + 1);

            // Debug lines: the rotated forward, up and right axes at the center for 10 seconds,
            // then each ray's origin as a vertical mark plus its first six units, in a matching
            // colour, for 6 seconds.
            Debug.DrawLine(center, center + rotation * cover.forward * 1f, Color.blue, 10);
            Debug.DrawLine(center, center + rotation * cover.up * 1f, Color.green, 10);
            Debug.DrawLine(center, center + rotation * cover.right * 1f, Color.red, 10);

            Debug.DrawLine(left.origin, left.origin + left.direction * 6, Color.black, 6);
            Debug.DrawLine(left.origin, left.origin + Vector3.up * 6, Color.black, 6);

            Debug.DrawLine(leftForSideCovP.origin, leftForSideCovP.origin + Vector3.up * 6, Color.blue, 6);
            Debug.DrawLine(leftForSideCovP.origin, leftForSideCovP.origin + leftForSideCovP.direction * 6, Color.blue, 6);

            Debug.DrawLine(down.origin, down.origin + Vector3.up * 6, Color.green, 6);
            Debug.DrawLine(down.origin, down.origin + down.direction * 6, Color.green, 6);

            Debug.DrawLine(downForSideCovP.origin, downForSideCovP.origin + downForSideCovP.direction * 6, Color.yellow, 6);
            Debug.DrawLine(downForSideCovP.origin, downForSideCovP.origin + Vector3.up * 6, Color.yellow, 6);

            RaycastHit hit;
            float dist = 8;

            // Only this first ray uses Physics.Raycast, which can stop on any collider; the other
            // three use collider.Raycast, which tests this box alone and ignores everything else
            // in the scene.
            if (Physics.Raycast(left, out hit, dist))
            {
                // The rotation overload of ParseHitForCover picks the face in the rotated frame
                // and accepts normals within 0.1 of horizontal.
                CoverInfo c = ParseHitForCover(hit, rotation);
                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            if (collider.Raycast(leftForSideCovP, out hit, dist))
            {
                CoverInfo c = ParseHitForCover(hit, rotation);
                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            if (collider.Raycast(downForSideCovP, out hit, dist))
            {
                CoverInfo c = ParseHitForCover(hit, rotation);
                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            if (collider.Raycast(down, out hit, dist))
            {
                CoverInfo c = ParseHitForCover(hit, rotation);

                GameObject positionA = new GameObject(c.face.ToString() + " SideA");

                positionA.transform.position = c.center + c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionA.transform.SetParent(cover, true);
                positionA.transform.rotation = Quaternion.LookRotation(hit.normal);

                GameObject positionB = new GameObject(c.face.ToString() + " SideB");

                positionB.transform.position = c.center - c.forward * (c.coverLength / 2 - 0.3f) + c.normal * 0.3f;
                positionB.transform.SetParent(cover, true);
                positionB.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
        }
    }

    /// <summary>
    /// Prunes children of t named DummyCorner, keeping only markers that stand on something within
    /// one unit below, have a child at least two units straight above them, have nothing on t's
    /// layer just in front, and have a wall ahead on exactly one side. Markers with the wall on the
    /// right are turned and mirrored so every survivor has it on its left. Other children serve as
    /// height references but are never removed.
    /// </summary>
    public static void CleanDummiesOnCorners(Transform t)
    {
        Ray r = new Ray();
        // Only colliders on t's own layer count for the wall probes below; the floor probe uses
        // the default mask.
        LayerMask layer = 1 << t.gameObject.layer;

        // Flags are indexed by child position and deletion waits until the end, so indices stay
        // valid throughout the scan.
        bool[] excluded = new bool[t.childCount];

        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);

            if (child.name != "DummyCorner")
                continue;

            // Floor probe: a marker with nothing within one unit straight below is dropped.
            r.direction = Vector3.down;
            r.origin = child.position;

            if (!Physics.Raycast(r, 1))
            {
                excluded[i] = true;
                continue;
            }
            //Verifica a altura local
            float height = float.MinValue;

            // Height is the largest upward y gap to any other child within 0.15 in both x and z,
            // including children already flagged, since nothing is destroyed yet; it stays
            // float.MinValue when no such child exists. Example: on an upright box 2 units tall
            // the marker 0.5 below the bottom and the one 0.5 above the top at the same inset are
            // 3 apart, so the lower one records 3.
            for (int j = 0; j < t.childCount; j++)
            {
                if (i == j)
                    continue;

                Transform child2 = t.GetChild(j);

                Vector3 pos = child.position;
                Vector3 pos2 = child2.position;

                float x = Mathf.Abs(pos2.x - pos.x);

                if (x < 0.15f)
                {
                    float z = Mathf.Abs(pos2.z - pos.z);

                    if (z < 0.15f)
                    {
                        float dist = pos2.y - pos.y;

                        if (dist > height)
                        {
                            height = dist;
                        }
                    }
                }
            }

            // Less than two units of stacking, or no stacked child at all, removes the marker; the
            // missing case also logs an error, and a red line shows the measured gap for 10
            // seconds.
            if (height < 2)
            {
                //descarta um dummy com overlap de pilar
                if (height == float.MinValue)
                {
                    Debug.LogError("Altura não encontrada");
                }

                Debug.DrawLine(child.position, child.position + Vector3.up * height, Color.red, 10);
                excluded[i] = true;
                continue;
            }

            // Survivors of the height test get a green line of their gap length for 10 seconds.
            Debug.DrawLine(child.position, child.position + Vector3.up * height, Color.green, 10);

            // Front probe: a one-unit cast from one unit ahead back toward the marker finds
            // anything on t's layer in front of it, and such a marker is removed.
            r.origin = child.position + 1 * child.forward;
            r.direction = -child.forward;

            if (Physics.Raycast(r, 1, layer))
            {
                excluded[i] = true;
            }
            else
            {
                // Side probes cast forward for one unit, starting one unit to the right and one
                // unit to the left of the marker; right and left record whether each side has
                // layer geometry ahead.
                r.origin = child.position + 1 * child.right;
                r.direction = child.forward;
                bool right = Physics.Raycast(r, 1, layer);

                r.origin = child.position + 1 * -child.right;
                r.direction = child.forward;
                bool left = Physics.Raycast(r, 1, layer);

                // A wall on both sides or on neither side removes the marker, so only markers with
                // exactly one side wall continue.
                if (right && left)
                {
                    excluded[i] = true;
                }
                else if (!left && !right)
                {
                    excluded[i] = true;
                }
                else
                {
                    // When only the right probe hits, the marker is rolled 180 degrees about its
                    // forward axis, which swaps its right and left, and its local scale is
                    // negated; afterwards child.right points to the side without the wall in both
                    // cases.
                    if (!left && right)
                    {
                        //Se é para a direita inverte o forward, opção 1
                        child.rotation = Quaternion.LookRotation(child.forward, -child.up);
                        child.localScale = -child.localScale;
                    }

                    // Last probe: one unit along child.right from the marker itself, toward the
                    // open side; a hit there removes it, otherwise the marker is kept.
                    r.origin = child.position;
                    r.direction = child.right;

                    if (Physics.Raycast(r, 1, layer))
                    {
                        excluded[i] = true;
                    }
                    else
                    {
                        //cara exposta
                    }
                }
            }
        }

        // Destroys in descending index order so removing a child never shifts the index of one
        // still waiting to be checked.
        for (int i = excluded.Length - 1; i > -1; i--)
        {
            if (excluded[i])
            {
                GameObject.DestroyImmediate(t.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Places 24 collider-free sphere markers for each BoxCollider on t without any physics query:
    /// three at each of the box's eight corners, one just outside each of the three faces that meet
    /// there. Each sphere sits half a unit out from its face and half a unit in from that corner
    /// along the face's two other axes, and is rotated to look back at the face.
    /// </summary>
    public static void PlaceDummiesOnCornersNoCast(Transform t)
    {
        var boxestToPlaceDummy = t.GetComponents<BoxCollider>();

        for (int colliderIndex = 0; colliderIndex < boxestToPlaceDummy.Length; colliderIndex++)
        {
            Vector3 center = t.TransformPoint(boxestToPlaceDummy[colliderIndex].center);
            // lossyScale includes parent scaling, while TransformDirection applies only rotation,
            // so worldF, worldR and worldU are the world-space half extents along the box's local
            // axes. Example: size (2, 1, 4) at scale 1 with no rotation gives (0, 0, 2), (1, 0, 0)
            // and (0, 0.5, 0).
            Vector3 trueSize = Vector3.Scale(boxestToPlaceDummy[colliderIndex].size, t.lossyScale);

            Vector3 worldF = t.TransformDirection(Vector3.Scale(Vector3.forward, trueSize) / 2);
            Vector3 worldR = t.TransformDirection(Vector3.Scale(Vector3.right, trueSize) / 2);
            Vector3 worldU = t.TransformDirection(Vector3.Scale(Vector3.up, trueSize) / 2);

            // The eight corners are center plus or minus each half extent; ULB is the +forward,
            // +right, +up corner and DRF the -forward, -right, -up one.
            Vector3 ULB = center + worldF + worldR + worldU;
            Vector3 ULF = center + worldF - worldR + worldU;
            Vector3 URB = center + worldF + worldR - worldU;
            Vector3 URF = center + worldF - worldR - worldU;

            Vector3 DLB = center - worldF + worldR + worldU;
            Vector3 DLF = center - worldF - worldR + worldU;
            Vector3 DRB = center - worldF + worldR - worldU;
            Vector3 DRF = center - worldF - worldR - worldU;

            // Unit box axes scaled to 0.5, the fixed offset used for every marker whatever the box
            // size.
            Vector3 frontDir = worldF.normalized * 0.5f;
            Vector3 rightDir = worldR.normalized * 0.5f;
            Vector3 upDir = worldU.normalized * 0.5f;

            //Frente do cubo
            GameObject go1 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // At ULB, go1 goes half a unit past the forward face and half a unit in along right
            // and up, looking along -frontDir at that face; go2 and go3 do the same for the right
            // and top faces. Removing the primitive's SphereCollider keeps the markers out of
            // later raycasts, including those of CleanDummiesOnCorners, and setting parent keeps
            // the world position.
            go1.name = DefaultDummyCoverName;
            go1.transform.position = ULB + frontDir - rightDir - upDir;
            go1.transform.rotation = Quaternion.LookRotation(-frontDir);
            go1.transform.parent = t;
            GameObject.DestroyImmediate(go1.GetComponent<SphereCollider>());

            GameObject go2 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go2.name = DefaultDummyCoverName;
            go2.transform.position = ULB - frontDir + rightDir - upDir;
            go2.transform.rotation = Quaternion.LookRotation(-rightDir);
            go2.transform.parent = t;
            GameObject.DestroyImmediate(go2.GetComponent<SphereCollider>());

            GameObject go3 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go3.name = DefaultDummyCoverName;
            go3.transform.position = ULB - frontDir - rightDir + upDir;
            go3.transform.rotation = Quaternion.LookRotation(-upDir);
            go3.transform.parent = t;
            GameObject.DestroyImmediate(go3.GetComponent<SphereCollider>());

            //Direita do cubo
            GameObject go4 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // ULF differs from ULB only by taking -right, so go5 steps out on the -right side and
            // looks along rightDir back at it, while go4 and go6 match go1 and go3 with the right
            // offset turned inward.
            go4.name = DefaultDummyCoverName;
            go4.transform.position = ULF + frontDir + rightDir - upDir;
            go4.transform.rotation = Quaternion.LookRotation(-frontDir);
            go4.transform.parent = t;
            GameObject.DestroyImmediate(go4.GetComponent<SphereCollider>());

            GameObject go5 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go5.name = DefaultDummyCoverName;
            go5.transform.position = ULF - frontDir - rightDir - upDir;
            go5.transform.rotation = Quaternion.LookRotation(rightDir);
            go5.transform.parent = t;
            GameObject.DestroyImmediate(go5.GetComponent<SphereCollider>());

            GameObject go6 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go6.name = DefaultDummyCoverName;
            go6.transform.position = ULF - frontDir + rightDir + upDir;
            go6.transform.rotation = Quaternion.LookRotation(-upDir);
            go6.transform.parent = t;
            GameObject.DestroyImmediate(go6.GetComponent<SphereCollider>());

            //Atrás do cubo
            GameObject go7 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // URB and URF are the -up corners, so their side markers are inset upward from the
            // bottom face and go9 and go12 sit below the box looking up.
            go7.name = DefaultDummyCoverName;
            go7.transform.position = URB + frontDir - rightDir + upDir;
            go7.transform.rotation = Quaternion.LookRotation(-frontDir);
            go7.transform.parent = t;
            GameObject.DestroyImmediate(go7.GetComponent<SphereCollider>());

            GameObject go8 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go8.name = DefaultDummyCoverName;
            go8.transform.position = URB - frontDir + rightDir + upDir;
            go8.transform.rotation = Quaternion.LookRotation(-rightDir);
            go8.transform.parent = t;
            GameObject.DestroyImmediate(go8.GetComponent<SphereCollider>());

            GameObject go9 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go9.name = DefaultDummyCoverName;
            go9.transform.position = URB - frontDir - rightDir - upDir;
            go9.transform.rotation = Quaternion.LookRotation(upDir);
            go9.transform.parent = t;
            GameObject.DestroyImmediate(go9.GetComponent<SphereCollider>());

            //Esquerda do cubo
            GameObject go10 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go10.name = DefaultDummyCoverName;
            go10.transform.position = URF + frontDir + rightDir + upDir;
            go10.transform.rotation = Quaternion.LookRotation(-frontDir);
            go10.transform.parent = t;
            GameObject.DestroyImmediate(go10.GetComponent<SphereCollider>());

            GameObject go11 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go11.name = DefaultDummyCoverName;
            go11.transform.position = URF - frontDir - rightDir + upDir;
            go11.transform.rotation = Quaternion.LookRotation(rightDir);
            go11.transform.parent = t;
            GameObject.DestroyImmediate(go11.GetComponent<SphereCollider>());

            GameObject go12 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go12.name = DefaultDummyCoverName;
            go12.transform.position = URF - frontDir + rightDir - upDir;
            go12.transform.rotation = Quaternion.LookRotation(upDir);
            go12.transform.parent = t;
            GameObject.DestroyImmediate(go12.GetComponent<SphereCollider>());

            //De cima do cubo
            GameObject go13 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // The D corners lie on the -forward side, so go13, go16, go19 and go22 step out past
            // that face and look along frontDir.
            go13.name = DefaultDummyCoverName;
            go13.transform.position = DLB - frontDir - rightDir - upDir;
            go13.transform.rotation = Quaternion.LookRotation(frontDir);
            go13.transform.parent = t;
            GameObject.DestroyImmediate(go13.GetComponent<SphereCollider>());

            GameObject go14 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go14.name = DefaultDummyCoverName;
            go14.transform.position = DLB + frontDir + rightDir - upDir;
            go14.transform.rotation = Quaternion.LookRotation(-rightDir);
            go14.transform.parent = t;
            GameObject.DestroyImmediate(go14.GetComponent<SphereCollider>());

            GameObject go15 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go15.name = DefaultDummyCoverName;
            go15.transform.position = DLB + frontDir - rightDir + upDir;
            go15.transform.rotation = Quaternion.LookRotation(-upDir);
            go15.transform.parent = t;
            GameObject.DestroyImmediate(go15.GetComponent<SphereCollider>());

            GameObject go16 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go16.name = DefaultDummyCoverName;
            go16.transform.position = DLF - frontDir + rightDir - upDir;
            go16.transform.rotation = Quaternion.LookRotation(frontDir);
            go16.transform.parent = t;
            GameObject.DestroyImmediate(go16.GetComponent<SphereCollider>());

            GameObject go17 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go17.name = DefaultDummyCoverName;
            go17.transform.position = DLF + frontDir - rightDir - upDir;
            go17.transform.rotation = Quaternion.LookRotation(rightDir);
            go17.transform.parent = t;
            GameObject.DestroyImmediate(go17.GetComponent<SphereCollider>());

            GameObject go18 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go18.name = DefaultDummyCoverName;
            go18.transform.position = DLF + frontDir + rightDir + upDir;
            go18.transform.rotation = Quaternion.LookRotation(-upDir);
            go18.transform.parent = t;
            GameObject.DestroyImmediate(go18.GetComponent<SphereCollider>());

            //De baixo do cubo
            GameObject go19 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go19.name = DefaultDummyCoverName;
            go19.transform.position = DRB - frontDir - rightDir + upDir;
            go19.transform.rotation = Quaternion.LookRotation(frontDir);
            go19.transform.parent = t;
            GameObject.DestroyImmediate(go19.GetComponent<SphereCollider>());

            GameObject go20 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go20.name = DefaultDummyCoverName;
            go20.transform.position = DRB + frontDir + rightDir + upDir;
            go20.transform.rotation = Quaternion.LookRotation(-rightDir);
            go20.transform.parent = t;
            GameObject.DestroyImmediate(go20.GetComponent<SphereCollider>());

            GameObject go21 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go21.name = DefaultDummyCoverName;
            go21.transform.position = DRB + frontDir - rightDir - upDir;
            go21.transform.rotation = Quaternion.LookRotation(upDir);
            go21.transform.parent = t;
            GameObject.DestroyImmediate(go21.GetComponent<SphereCollider>());

            //Esquerda de baixo para cima
            GameObject go22 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go22.name = DefaultDummyCoverName;
            go22.transform.position = DRF - frontDir + rightDir + upDir;
            go22.transform.rotation = Quaternion.LookRotation(frontDir);
            go22.transform.parent = t;
            GameObject.DestroyImmediate(go22.GetComponent<SphereCollider>());

            GameObject go23 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go23.name = DefaultDummyCoverName;
            go23.transform.position = DRF + frontDir - rightDir + upDir;
            go23.transform.rotation = Quaternion.LookRotation(rightDir);
            go23.transform.parent = t;
            GameObject.DestroyImmediate(go23.GetComponent<SphereCollider>());

            GameObject go24 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go24.name = DefaultDummyCoverName;
            go24.transform.position = DRF + frontDir + rightDir - upDir;
            go24.transform.rotation = Quaternion.LookRotation(upDir);
            go24.transform.parent = t;
            GameObject.DestroyImmediate(go24.GetComponent<SphereCollider>());
        }
    }

    /// <summary>
    /// Finds the position with the lowest distanceDelegate value over every position of every
    /// cover, taken ones included. Both outputs stay 0 when covers is empty or holds no positions,
    /// and a null entry throws. Example: with SqrDistance and positions at (1, 0, 0) and (3, 0, 0)
    /// on cover 0, a query at the origin scores 1 and 9 and returns 0, 0.
    /// </summary>
    public static void GetClosestPosition(CoverSurface[] covers, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceDelegate)
    {
        float bestDist = float.MaxValue;
        int coverIdx = 0;
        int positionIdx = 0;

        for (int coverI = 0; coverI != covers.Length; coverI++)
        {
            for (int posI = 0; posI < covers[coverI].positions.Length; posI++)
            {
                float dist = distanceDelegate(position, covers[coverI].positions[posI].position);

                // Strict less-than keeps the first position found when two score the same.
                if (dist < bestDist)
                {
                    bestDist = dist;
                    coverIdx = coverI;
                    positionIdx = posI;
                }
            }
        }
        coverIndex = coverIdx;
        positionIndex = positionIdx;
    }

    /// <summary>
    /// Reads only covers[0] to covers[limit - 1], so limit can be the count returned by
    /// FindCoversNonAlloc to keep stale slots out; taken positions are skipped and both indices are
    /// -1 when none is free.
    /// </summary>
    public static void GetClosestPosition(CoverSurface[] covers, int limit, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceDelegate)
    {
        float bestDist = float.MaxValue;
        int coverIdx = -1;
        int positionIdx = -1;

        for (int coverI = 0; coverI < limit; coverI++)
        {
            for (int posI = 0; posI < covers[coverI].positions.Length; posI++)
            {
                if (covers[coverI].positions[posI].taken)
                    continue;

                float dist = distanceDelegate(position, covers[coverI].positions[posI].position);

                if (dist < bestDist)
                {
                    bestDist = dist;
                    coverIdx = coverI;
                    positionIdx = posI;
                }
            }
        }
        coverIndex = coverIdx;
        positionIndex = positionIdx;
    }

    /// <summary>
    /// Searches covers[start] to covers[limit - 1], skipping taken positions and the single
    /// position ignorePosition on ignoreSurface; other positions on that surface remain eligible.
    /// Example: ignoreSurface at index 2 with ignorePosition 1 excludes only
    /// covers[2].positions[1]. Both indices are -1 when nothing qualifies.
    /// </summary>
    public static void GetClosestPosition(CoverSurface[] covers, int start, int limit, CoverSurface ignoreSurface, int ignorePosition, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceDelegate)
    {
        float bestDist = float.MaxValue;
        int coverIdx = -1;
        int positionIdx = -1;

        for (int coverI = start; coverI < limit; coverI++)
        {
            var isIgnoredSurface = ignoreSurface == covers[coverI];

            for (int posI = 0; posI < covers[coverI].positions.Length; posI++)
            {
                if (covers[coverI].positions[posI].taken || (isIgnoredSurface && posI == ignorePosition))
                    continue;

                float dist = distanceDelegate(position, covers[coverI].positions[posI].position);

                if (dist < bestDist)
                {
                    bestDist = dist;
                    coverIdx = coverI;
                    positionIdx = posI;
                }
            }
        }
        coverIndex = coverIdx;
        positionIndex = positionIdx;
    }

    /// <summary>
    /// Range search that ignores the taken flag and returns the winning distance, or float.MaxValue
    /// with -1 indices when the range is empty or holds no positions. The GotoShootingPosition
    /// overloads call it with a one-cover range to get the nearest position on a single cover.
    /// </summary>
    public static float GetClosestPosition(CoverSurface[] covers, int start, int limit, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceDelegate)
    {
        float bestDist = float.MaxValue;
        int coverIdx = -1;
        int positionIdx = -1;

        for (int coverI = start; coverI < limit; coverI++)
        {
            for (int posI = 0; posI < covers[coverI].positions.Length; posI++)
            {
                float dist = distanceDelegate(position, covers[coverI].positions[posI].position);

                if (dist < bestDist)
                {
                    bestDist = dist;
                    coverIdx = coverI;
                    positionIdx = posI;
                }
            }
        }

        coverIndex = coverIdx;
        positionIndex = positionIdx;
        return bestDist;
    }

    /// <summary>
    /// Among covers in the range whose AvailableShootingSpots is above zero, takes each cover's
    /// nearest position, taken or not, and keeps the overall nearest one that validationMethod
    /// accepts. Only each cover's single nearest position is validated, so a cover whose nearest
    /// position fails contributes nothing even when a farther one would pass. Returns the winning
    /// distance, or float.MaxValue with -1 indices.
    /// </summary>
    public static float GotoShootingPosition(CoverSurface[] covers, int start,
        int limit, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceMethod, PositionValidateDel validationMethod)
    {
        int coverI = -1;
        int posI = -1;
        float bestDist = float.MaxValue;

        for (int coverIth = start; coverIth < limit; coverIth++)
        {
            if (covers[coverIth].AvailableShootingSpots > 0)
            {
                int coverIndexIth;
                int coverPosIth;

                float distToSurface = GetClosestPosition(covers, coverIth, coverIth + 1, position, out coverIndexIth, out coverPosIth, distanceMethod);

                // The distance test runs first, so a cover without positions (inner result
                // float.MaxValue and index -1) never reaches the indexing in the validation call.
                if (distToSurface < bestDist && validationMethod(position, covers[coverIndexIth].positions[coverPosIth].position))
                {
                    coverI = coverIndexIth;
                    posI = coverPosIth;
                    bestDist = distToSurface;
                }
            }
        }
        coverIndex = coverI;
        positionIndex = posI;
        return bestDist;
    }

    /// <summary>
    /// Same as the overload above, but ignoreSurface is skipped entirely rather than a single
    /// position on it.
    /// </summary>
    public static float GotoShootingPosition(CoverSurface[] covers, int start,
        int limit, CoverSurface ignoreSurface, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceMethod, PositionValidateDel validationMethod)
    {
        int coverI = -1;
        int posI = -1;
        float bestDist = float.MaxValue;

        for (int coverIth = start; coverIth < limit; coverIth++)
        {
            if (covers[coverIth].AvailableShootingSpots > 0)
            {
                if (covers[coverIth] != ignoreSurface)
                {
                    int coverIndexIth;
                    int coverPosIth;

                    float distToSurface = GetClosestPosition(covers, coverIth, coverIth + 1, position, out coverIndexIth, out coverPosIth, distanceMethod);

                    if (distToSurface < bestDist && validationMethod(position, covers[coverIndexIth].positions[coverPosIth].position))
                    {
                        coverI = coverIndexIth;
                        posI = coverPosIth;
                        bestDist = distToSurface;
                    }
                }
            }
        }
        coverIndex = coverI;
        positionIndex = posI;
        return bestDist;
    }

    /// <summary>
    /// Variant without validation: the nearest position among covers with free shooting spots,
    /// excluding ignoreSurface.
    /// </summary>
    public static float GotoShootingPosition(CoverSurface[] covers, int start, int limit,
        CoverSurface ignoreSurface, Vector3 position, out int coverIndex, out int positionIndex, DistanceDelegate distanceMethod)
    {
        int coverI = -1;
        int posI = -1;
        float bestDist = float.MaxValue;

        for (int coverIth = start; coverIth < limit; coverIth++)
        {
            if (covers[coverIth].AvailableShootingSpots > 0 && covers[coverIth] != ignoreSurface)
            {
                int coverIndexIth;
                int coverPosIth;

                float distToSurface = GetClosestPosition(covers, coverIth, coverIth + 1, position, out coverIndexIth, out coverPosIth, distanceMethod);

                if (distToSurface < bestDist)
                {
                    coverI = coverIndexIth;
                    posI = coverPosIth;
                    bestDist = distToSurface;
                }
            }
        }
        coverIndex = coverI;
        positionIndex = posI;
        return bestDist;
    }

    /// <summary>
    /// Ranks free positions in the range by their stored value, lowest first, breaking exact ties
    /// by the smaller targetDistance; a candidate also needs targetDistance below 5000 and
    /// validationMethod's approval. Example: values 2, 1 and 1 with target distances 10, 30 and 20
    /// select the third. Returns the winning value, or float.MaxValue with -1 indices, and draws
    /// each new best as a green line for 5 seconds.
    /// </summary>
    public static float GetBestPosition(CoverSurface[] covers, int start,
        int limit, Vector3 position, out int coverIndex, out int positionIndex, PositionValidateDel validationMethod)
    {
        int coverI = -1;
        int posI = -1;
        float bestValue = float.MaxValue;
        float bestTargetDist = 5000f;

        for (int coverIdx = start; coverIdx < limit; coverIdx++)
        {
            for (int posIdx = 0; posIdx < covers[coverIdx].positions.Length; posIdx++)
            {
                var pos = covers[coverIdx].positions[posIdx];
                if (!pos.taken && pos.targetDistance < 5000f && (pos.value < bestValue || (pos.value == bestValue && pos.targetDistance < bestTargetDist)) && validationMethod(position, pos.position))
                {
                    Debug.DrawLine(pos.position, position, Color.green, 5);
                    bestValue = pos.value;
                    bestTargetDist = pos.targetDistance;
                    coverI = coverIdx;
                    posI = posIdx;
                }
            }
        }
        coverIndex = coverI;
        positionIndex = posI;
        return bestValue;
    }

    /// <summary>
    /// Backup counterpart of GetBestPosition: covers with AvailableBackupSpots below 1 are skipped
    /// outright, and a position qualifies when backupTaken is false, under the same value,
    /// tie-break, distance cut-off and validation rules and without debug drawing.
    /// </summary>
    public static float GetBestBackupPosition(CoverSurface[] covers, int start,
        int limit, Vector3 position, out int coverIndex, out int positionIndex, PositionValidateDel validationMethod)
    {
        int coverI = -1;
        int posI = -1;
        float bestValue = float.MaxValue;
        float bestTargetDist = 5000f;

        for (int coverIdx = start; coverIdx < limit; coverIdx++)
        {
            if (covers[coverIdx].AvailableBackupSpots < 1)
                continue;

            for (int posIdx = 0; posIdx < covers[coverIdx].positions.Length; posIdx++)
            {
                var pos = covers[coverIdx].positions[posIdx];
                if (!pos.backupTaken && pos.targetDistance < 5000f && (pos.value < bestValue || (pos.value == bestValue && pos.targetDistance < bestTargetDist)) && validationMethod(position, pos.position))
                {
                    bestValue = pos.value;
                    bestTargetDist = pos.targetDistance;
                    coverI = coverIdx;
                    posI = posIdx;
                }
            }
        }
        coverIndex = coverI;
        positionIndex = posI;
        return bestValue;
    }

    /// <summary>
    /// Index of the first cover in the range with a free shooting spot, or -1 when none has one.
    /// </summary>
    public static int HasShootingPosition(CoverSurface[] covers, int start, int limit)
    {
        for (int idx = start; idx < limit; idx++)
        {
            if (covers[idx].AvailableShootingSpots > 0)
            {
                return idx;
            }
        }
        return -1;
    }

    /// <summary>
    /// Picks the cover whose transform position, not any of its positions, is nearest by
    /// distanceDel among covers with free shooting spots. Each checked cover gets a 10-unit
    /// vertical debug line for 5 seconds, green if it had spots and red if not. Returns -1 when
    /// none qualifies.
    /// </summary>
    public static int NearestShootingCover(CoverSurface[] covers, Vector3 position, int start, int limit, DistanceDelegate distanceDel)
    {
        float nearest = float.MaxValue;
        int idx = -1;
        for (int i = start; i < limit; i++)
        {
            if (covers[i].AvailableShootingSpots > 0)
            {
                Debug.DrawLine(covers[i].transform.position, covers[i].transform.position + Vector3.up * 10, Color.green, 5);
                float dist = distanceDel(covers[i].transform.position, position);

                if (dist < nearest)
                {
                    idx = i;
                    nearest = dist;
                }
            }
            else
            {
                Debug.DrawLine(covers[i].transform.position, covers[i].transform.position + Vector3.up * 10, Color.red, 5);
            }
        }
        return idx;
    }

    /// <summary>
    /// True when the first collider hit within 50 units of origin, toward target and on the layers
    /// the default mask includes, lies within 0.5 of target by ManhatanDistance, which ignores
    /// height. A target farther than 50 units, or one in open space with nothing hit near it, gives
    /// false.
    /// </summary>
    public static bool ByRaycast(Vector3 origin, Vector3 target)
    {
        Vector3 direction = target - origin;

        Ray ray = new Ray(origin, direction);
        RaycastHit rayRet;
        if (Physics.Raycast(ray, out rayRet, 50))
        {
            if (ManhatanDistance(target, rayRet.point) <= 0.5f)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same test limited to colliders on the layers in LayerMasks.Covers and extended to 500 units;
    /// colliders on other layers neither block the ray nor count as reaching the target.
    /// </summary>
    public static bool OnlyCoversRaycast(Vector3 origin, Vector3 target)
    {
        Vector3 direction = target - origin;

        Ray ray = new Ray(origin, direction);
        RaycastHit rayRet;
        int layermask = (int)LayerMasks.Covers;

        if (Physics.Raycast(ray, out rayRet, 500, layermask))
        {
            if (ManhatanDistance(target, rayRet.point) <= 0.5f)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same test over 500 units with a mask of layers 11 and 12; draws a one-unit yellow mark at
    /// origin on every call and a blue one on success, both for 10 seconds.
    /// </summary>
    public static bool PlayerAndCoversRaycast(Vector3 origin, Vector3 target)
    {
        Vector3 direction = target - origin;

        Ray ray = new Ray(origin, direction);
        RaycastHit rayRet;
        int layermask = 1 << 11 | 1 << 12;
        Debug.DrawLine(ray.origin, ray.origin + Vector3.up * 1f, Color.yellow, 10);
        if (Physics.Raycast(ray, out rayRet, 500, layermask))
        {
            if (ManhatanDistance(target, rayRet.point) <= 0.5f)
            {
                Debug.DrawLine(ray.origin, ray.origin + Vector3.up * 1f, Color.blue, 10);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sum of absolute x and z differences, ignoring y. Example: (1, 5, 2) and (0, 0, 4) give 1 + 2
    /// = 3.
    /// </summary>
    public static float ManhatanDistance(Vector3 a, Vector3 b)
    {
        return Abs(a.z - b.z) + Abs(a.x - b.x);
    }

    /// <summary>
    /// Squared distance in the x-z plane only; the (z, x) order does not change the result.
    /// Example: (0, 9, 0) and (1, 0, 2) give 4 + 1 = 5.
    /// </summary>
    public static float SqrDistance(Vector3 a, Vector3 b)
    {
        Vector2 v = new Vector2(a.z - b.z, a.x - b.x);
        return v.sqrMagnitude;
    }

    /// <summary>
    /// Float absolute value; -0 and NaN fail the test and come back unchanged.
    /// </summary>
    public static float Abs(float n)
    {
        if (n < 0)
            return -n;
        return n;
    }

    #endregion

    #region cube side identification

    /// <summary>
    /// Sides of a box relative to its own axes, valued as GetCubeFaceDirection returns them: Right
    /// faces +right, Back faces -forward, Left faces -right, Forward faces +forward.
    /// </summary>
    public enum CoverFace
    {
        Right = 0,
        Back = 1,
        Left = 2,
        Forward = 3
    }

    /// <summary>
    /// One vertical face of a box collider hit by a ray: center is the middle of that face, normal
    /// points out of it, forward runs along it, coverLength is its extent along forward, and
    /// initialPosition is the hit's clamped signed offset from center along forward. isValid is
    /// false for a non-vertical face, and then only normal is filled.
    /// </summary>
    public struct CoverInfo
    {
        public bool isValid;
        public CoverFace face;
        public float initialPosition;
        public float coverLength;
        public float centerDistance;
        public Vector3 hitPoint;
        public Vector3 center;
        public Vector3 normal;
        public Vector3 inverseNormal;
        public Vector3 forward;

        /// <summary>
        /// Projects position onto the face line in the x-z plane along inverseNormal and returns
        /// the signed distance of that projection from center, positive toward forward; height is
        /// ignored. Example: center (0, 0, 0), forward (1, 0, 0), inverseNormal (0, 0, -1),
        /// position (2, 0, 3) project to (2, 0) and return 2.
        /// </summary>
        public float GetPosition(Vector3 position)
        {
            Vector2 center2D = new Vector2(center.x, center.z);
            Vector2 position2D = new Vector2(position.x, position.z);
            Vector2 forward2D = new Vector2(forward.x, forward.z);
            Vector2 inverseNormal2D = new Vector2(inverseNormal.x, inverseNormal.z);

            // Intersect uses infinite lines, so these only need two distinct points each; forward
            // parallel to inverseNormal, or a zero coverLength, gives Intersect a zero divisor.
            Vector2 coverLeft = new Vector2(center2D.x, center2D.y) + forward2D * coverLength;
            Vector2 coverRight = new Vector2(center2D.x, center2D.y) + forward2D * -coverLength;

            Vector2 characterPosition = position2D;
            Vector2 characterInverseNormal = new Vector2(position2D.x, position2D.y) + inverseNormal2D * coverLength;

            Vector2 intersect = Intersect(coverLeft, coverRight, characterPosition, characterInverseNormal);

            Vector2 relativeNormal = center2D - intersect;
            // Negating the sign of forward dotted with center minus intersect makes points on the
            // forward side of center come out positive.
            float sign = -Mathf.Sign(Vector2.Dot(forward2D, relativeNormal));

            return relativeNormal.magnitude * sign;
        }

        /// <summary>
        /// Inverse of the method above: the world point at that signed offset along forward, at the
        /// height of center.
        /// </summary>
        public Vector3 GetPosition(float position)
        {
            return center + forward * position;
        }

        /// <summary>
        /// Intersection of the two infinite lines through the given point pairs by Cramer's rule,
        /// with d3 / d4 the parameter along the first line. Example: (0, 0)-(2, 0) and (1, 1)-(1,
        /// -1) give d3 = -2, d4 = -4 and the point (1, 0). Parallel lines make d4 zero.
        /// </summary>
        public Vector2 Intersect(Vector2 l1Start, Vector2 l1End, Vector2 l2Start, Vector2 l2End)
        {
            float a1, b1, c1, c2, d1, d2, d3, d4, denominator;
            Vector2 intersectionPoint = new Vector2();

            a1 = l1End.x - l1Start.x;
            b1 = l2Start.x - l2End.x;

            c1 = l1Start.x - l2Start.x;
            c2 = l1End.y - l1Start.y;

            d1 = l2Start.y - l2End.y;
            d2 = l1Start.y - l2Start.y;
            d3 = d1 * c1 - b1 * d2;
            d4 = c2 * b1 - a1 * d1;

            denominator = d3 * a1;
            intersectionPoint.x = l1Start.x + denominator / d4;

            denominator = d3 * c2;
            intersectionPoint.y = l1Start.y + denominator / d4;

            return intersectionPoint;
        }
    }

    /// <summary>
    /// Distance measure for the searches above; every search keeps the smallest result, so it need
    /// not be a true distance.
    /// </summary>
    public delegate float DistanceDelegate(Vector3 pos1, Vector3 pos2);

    /// <summary>
    /// Accept test called with the searcher's position first and the candidate cover position
    /// second; true keeps the candidate.
    /// </summary>
    public delegate bool PositionValidateDel(Vector3 pos1, Vector3 pos2);

    /// <summary>
    /// Maps a horizontal outward face normal to a CoverFace value relative to the box's forward
    /// axis, logging a warning on every call.
    /// </summary>
    public static int GetCubeFaceDirection(Vector3 faceNormal, Vector3 cubeForward)
    {
        Debug.LogWarning("Este método provavelmente não funcionará em objectos com vários colliders" + System.Environment.NewLine
            + "Checar: http://answers.unity3d.com/questions/785746/anyway-to-tell-which-side-of-a-collider-is-hit.html");

        //Dot(u,v) = |u|,|v|cos0
        // -1 < 0 < 1
        float f = Mathf.Round(Vector3.Dot(faceNormal, cubeForward));

        // f is the rounded dot product: 1 means the normal points along forward (3, Forward) and
        // -1 against it (1, Back). Mathf.Round sends .5 to the even number, so a dot of exactly
        // 0.5 counts as a side face.
        if (f != 0)
        {
            return (int)(f + 2);
        }

        // Side faces: the cross product's y is -1 for a +right normal and +1 for -right, giving 0
        // (Right) or 2 (Left). Example: normal (1, 0, 0) with forward (0, 0, 1) has cross (0, -1,
        // 0) and returns 0.
        return (int)(f + Mathf.Sign(Vector3.Cross(faceNormal, cubeForward).y) + 1);
    }

    /// <summary>
    /// Builds a CoverInfo from a hit on a box. Only normals with y exactly 0 are accepted; a hit
    /// collider that is not a BoxCollider throws at the cast, and size uses localScale only.
    /// </summary>
    public static CoverInfo ParseHitForCover(RaycastHit hit)
    {
        CoverInfo cover = new CoverInfo();

        cover.normal = hit.normal;

        if (cover.normal.y == 0)
        {
            Transform hitTransform = hit.transform;

            cover.hitPoint = hit.point;

            BoxCollider hitBoxCollider = (BoxCollider)(hit.collider);
            Vector3 trueSize = Vector3.Scale(hitTransform.localScale, hitBoxCollider.size);

            cover.inverseNormal = -cover.normal;
            cover.face = (CoverFace)GetCubeFaceDirection(hit.normal, hitTransform.forward);
            cover.center = hitTransform.TransformPoint(hitBoxCollider.center);

            // For each face, center moves from the box center to the face center by half the box
            // size across it, forward is set along the face and coverLength is the box size along
            // forward. Example: a Right hit on an unrotated box of size (2, 1, 4) at the origin
            // gives center (1, 0, 0), forward +z and coverLength 4.
            switch (cover.face)
            {
                case CoverFace.Right:
                    cover.forward = hitTransform.forward;
                    cover.coverLength = trueSize.z;
                    cover.center += hitTransform.right * (trueSize.x / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                case CoverFace.Back:
                    cover.forward = hitTransform.right;
                    cover.coverLength = trueSize.x;
                    cover.center += -hitTransform.forward * (trueSize.z / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                case CoverFace.Left:
                    cover.forward = -hitTransform.forward;
                    cover.coverLength = trueSize.z;
                    cover.center += -hitTransform.right * (trueSize.x / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                case CoverFace.Forward:
                    cover.forward = -hitTransform.right;
                    cover.coverLength = trueSize.x;
                    cover.center += hitTransform.forward * (trueSize.z / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                default:
                    break;
            }

            // Keeps initialPosition 0.3 units inside each end of the face, the same inset
            // PlaceDummiesOnCorners uses for its markers. Example: coverLength 4 clamps to -1.7 to
            // 1.7, so a hit offset of 1.9 becomes 1.7.
            float halfCover = cover.coverLength / 2 - 0.3f;
            if (cover.initialPosition > halfCover)
                cover.initialPosition = halfCover;
            else if (cover.initialPosition < -halfCover)
                cover.initialPosition = -halfCover;

            cover.isValid = true;
        }
        else
        {
            cover.isValid = false;
        }

        return cover;
    }

    /// <summary>
    /// Rotated variant used by the rotation overload of PlaceDummiesOnCorners: accepts normals with
    /// an absolute y up to 0.1, applies rotation to the scale vector and box axes before choosing
    /// the face and building forward and center, and draws the face center and extent in cyan for 5
    /// seconds.
    /// </summary>
    public static CoverInfo ParseHitForCover(RaycastHit hit, Quaternion rotation)
    {
        CoverInfo cover = new CoverInfo();

        cover.normal = hit.normal;

        if (Mathf.Abs(cover.normal.y) <= 0.1f)
        {
            Transform hitTransform = hit.transform;

            cover.hitPoint = hit.point;

            BoxCollider hitBoxCollider = (BoxCollider)(hit.collider);
            Vector3 trueSize = Vector3.Scale(rotation * hitTransform.localScale, hitBoxCollider.size);

            cover.inverseNormal = -cover.normal;
            cover.face = (CoverFace)GetCubeFaceDirection(hit.normal, rotation * hitTransform.forward);
            cover.center = hitTransform.TransformPoint(hitBoxCollider.center);

            switch (cover.face)
            {
                case CoverFace.Right:
                    cover.forward = rotation * hitTransform.forward;
                    cover.coverLength = trueSize.z;
                    cover.center += rotation * hitTransform.right * (trueSize.x / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                case CoverFace.Back:
                    cover.forward = rotation * hitTransform.right;
                    cover.coverLength = trueSize.x;
                    cover.center += rotation * -hitTransform.forward * (trueSize.z / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                case CoverFace.Left:
                    cover.forward = rotation * -hitTransform.forward;
                    cover.coverLength = trueSize.z;
                    cover.center += rotation * -hitTransform.right * (trueSize.x / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                case CoverFace.Forward:
                    cover.forward = rotation * -hitTransform.right;
                    cover.coverLength = trueSize.x;
                    cover.center += rotation * hitTransform.forward * (trueSize.z / 2);
                    cover.initialPosition = cover.GetPosition(cover.hitPoint);
                    break;

                default:
                    break;
            }

            Debug.DrawLine(cover.center, cover.center + Vector3.up * 1000, Color.cyan, 5);
            Debug.DrawLine(cover.center, cover.center + cover.forward * (cover.coverLength / 2), Color.cyan, 5);
            Debug.DrawLine(cover.center, cover.center - cover.forward * (cover.coverLength / 2), Color.cyan, 5);

            float halfCover = cover.coverLength / 2 - 0.3f;
            if (cover.initialPosition > halfCover)
                cover.initialPosition = halfCover;
            else if (cover.initialPosition < -halfCover)
                cover.initialPosition = -halfCover;

            cover.isValid = true;
        }
        else
        {
            cover.isValid = false;
        }

        return cover;
    }
    #endregion

    /// <summary>
    /// Tests whether segment p1-p2 meets segment p3-p4, endpoints included, writing the point into
    /// intersection only when they do. It first rejects pairs whose x or y ranges do not overlap,
    /// then checks that both segment parameters lie in 0..1 by comparing numerators with dz instead
    /// of dividing. It is an instance method, so it needs a Cover object.
    /// </summary>
    public bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
    {
        float minX; // XMin dos segmentos
        float maxX; // XMax dos segmentos
        float minY; // YMin dos segmentos
        float maxY; // YMax dos segmentos

        float delta1x, delta2x, delta1y, delta2y; // Deltas
        float delta13x, delta2z, delta3z, delta13y;

        float dz, numerador;

        // delta2x is p3 minus p4, reversed relative to delta1x, which is why its branch compares
        // p4 against maxX when delta2x is positive.
        delta1x = p2.x - p1.x;
        delta2x = p3.x - p4.x;

        // Verifica em primeiro lugar se é possível existir intersecção. Este passo
        // evita fazer cálculos desnecessários
        if (delta1x > 0.0f)
        {
            minX = p1.x;
            maxX = p2.x;
        }
        else
        {
            minX = p2.x;
            maxX = p1.x;
        }
        if (delta2x > 0.0f)
        {
            if (maxX < p4.x || p3.x < minX)
                return false;
        }
        else if (maxX < p3.x || p4.x < minX)
            return false;
        delta1y = p2.y - p1.y;
        delta2y = p3.y - p4.y;
        if (delta1y > 0.0f)
        {
            minY = p1.y;
            maxY = p2.y;
        }
        else
        {
            minY = p2.y;
            maxY = p1.y;
        }
        if (delta2y > 0.0f)
        {
            if (maxY < p4.y || p3.y < minY)

                return false;
        }
        else if (maxY < p3.y || p4.y < minY)
            return false;


        // Se o programa chegar a este ponto, então existe uma forte possibilidade da existência de um
        // ponto de intersecção. Agora tem que se determinar se esse ponto pertence em simultâneo
        // aos dois segmentos de recta
        delta13x = p1.x - p3.x;
        // delta3z / dz is the parameter along p1-p2 and delta2z / dz the one along p3-p4; each
        // numerator must lie between 0 and dz on dz's side of zero.
        delta13y = p1.y - p3.y;
        delta3z = delta2y * delta13x - delta2x * delta13y;
        dz = delta1y * delta2x - delta1x * delta2y;
        if (dz > 0.0f)
        {
            if (delta3z < 0.0f || delta3z > dz)
                return false;
        }
        else if (delta3z > 0.0f || delta3z < dz)
            return false;
        delta2z = delta1x * delta13y - delta1y * delta13x;
        if (dz > 0)
        {
            if (delta2z < 0.0f || delta2z > dz)
                return false;
        }
        else if (delta2z > 0.0f || delta2z < dz)
            return false;


        // Se o programa chegar até este ponto então é porque o ponto de intersecção
        // procurado é válido. É agora necessário calcular o ponto de interseçcção
        // dos dois segmentos
        if (dz == 0.0f)
        {
            // Parallel segments give dz = 0; only collinear ones get this far, and they are
            // reported as not intersecting.
            return false;
        }
        // Example: (0, 0)-(2, 2) against (0, 2)-(2, 0) passes the range checks with delta3z = -4
        // and dz = -8, so both coordinates are 0 + (-8) / (-8) = 1, giving (1, 1).
        numerador = delta3z * delta1x;
        intersection.x = p1.x + numerador / dz;
        numerador = delta3z * delta1y;
        intersection.y = p1.y + numerador / dz;

        return (true);
    }
}
