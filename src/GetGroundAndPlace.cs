/*
 * Settles each child mesh onto the ground, in the editor as well as in play, once Execute is
 * ticked. It casts down from every vertex, tilts the child from its lowest hit toward its highest
 * and moves it to their average height, then clears Execute.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GetGroundAndPlace : MonoBehaviour
{
    public bool Execute;
    public LayerMask bucetaMask;

    // Update is called once per frame
    void Update()
    {
        if (Execute)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Ray ray = new Ray();
                ray.direction = Vector3.down;
                // Every child needs a MeshFilter; each vertex is converted to world space and cast
                // 100 units straight down against bucetaMask.
                Mesh mesh = transform.GetChild(i).GetComponent<MeshFilter>().sharedMesh;
                List<Vector3> allPoints = new List<Vector3>();
                for (int j = 0; j < mesh.vertices.Length; j++)
                {
                    ray.origin = transform.GetChild(i).TransformPoint(mesh.vertices[j]);
                    RaycastHit hit;
                    if (Physics.Raycast(ray,out hit,100f, bucetaMask))
                    {
                        allPoints.Add(hit.point);
                    }
                }
                float AvgPoint = 0f;
                float minPoint = float.MaxValue;
                float MaxPoint = float.MinValue;
                int minPointInt=-1, maxPointInt=-1;//Ponto mais alto e mais baixo, pra rotar na direcao do ponto mais alto;
                for (int j = 0; j < allPoints.Count; j++)
                {
                    // With <= the last of equally low hits becomes the minimum, while > keeps the
                    // first of equally high ones.
                    if (allPoints[j].y<=minPoint)
                    {
                        minPointInt = j;
                        minPoint = allPoints[j].y;
                    }
                    if (allPoints[j].y > MaxPoint)
                    {
                        maxPointInt = j;
                        MaxPoint = allPoints[j].y;
                    }
                    AvgPoint += allPoints[j].y;
                }
                // A child with no hits is left as it was.
                if (allPoints.Count == 0)
                    continue;
                transform.GetChild(i).rotation=Quaternion.LookRotation(allPoints[maxPointInt]- allPoints[minPointInt]);
                AvgPoint /= allPoints.Count;
                Vector3 pos = transform.GetChild(i).position;
                pos.y = AvgPoint;
                transform.GetChild(i).position = pos;
                // Zeroing local yaw keeps only pitch and roll from the look rotation, then the
                // child is lifted 0.01 units to sit just above the surface.
                transform.GetChild(i).localEulerAngles = new Vector3(transform.GetChild(i).localEulerAngles.x, 0, transform.GetChild(i).localEulerAngles.z);
                transform.GetChild(i).Translate(0, 0.01f, 0, Space.World);
            }
            Execute = false;
        }
    }
}
