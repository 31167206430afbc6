/*
 * Edit-mode tool that turns hand-placed marker paths into saved pedestrian waypoint data. Ticking
 * executar runs one pass: markers under each child panel are walked in sibling order with a probe
 * that steps 1 unit at a time, and a sphere is dropped every 15 steps. Each sphere gets a grid
 * cell, a ground height and a link to the previous sphere. The cells are then shifted to
 * non-negative indexes, and the points are grouped per cell into a flat list plus a
 * start-and-count table. Both are written through SavePedestriansToFile, and a
 * PedestrianDebugQuadrante is set up with a text label per occupied cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class RepositionWaypoints : MonoBehaviour
{
    public List<Transform> lst;
    /// <summary>
    /// Inspector trigger. Update clears it before doing any work, so each tick runs exactly one
    /// generation pass.
    /// </summary>
    public bool executar;
    public GameObject textoDebugPrefab;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (executar)
        {
            executar = false;
            GameObject auxNewWaysParent = new GameObject("WAYS REAIS");

            // The probe is only a moving position and heading; it is destroyed once generation
            // ends.
            Transform stepPos = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
            DestroyImmediate(stepPos.GetComponent<SphereCollider>());
            // With 1-unit steps, this places a point every 15 units of path.
            float distanceBy = 15;
            int ctd = 0;
            List<PedestrianWaypointData> listaWaysPCoordenadas = new List<PedestrianWaypointData>();
            List<Transform> listaWaysPInstancias = new List<Transform>();

            // The step counter is not reset between segments or panels, so spacing carries on
            // across marker boundaries.
            int cont = 0;
            int n = transform.childCount;
            // The previously generated sphere. It carries over between segments and panels, so a
            // link can reach back into the previous panel.
            Transform last = null;
            for (int i = 0; i < n; i++)
            {
                //percorrer todos os paineis
                Transform painel = transform.GetChild(i);
                int pn = painel.childCount;
                // Consecutive siblings form segments, so a panel with n markers yields n-1
                // segments, and a panel with one marker or none yields nothing.
                for (int j = 0; j < pn - 1; j++)
                {
                    //percorrer todos as linhas e criar a pegar as posicoes das "bolinhas" e criar as outras:
                    Transform way = painel.GetChild(j);
                    Transform hmWay = painel.GetChild(j + 1);

                    stepPos.position = way.position;
                    // Each step re-aims at the next marker and moves 1 unit. The loop ends once
                    // the probe is within 1 unit of that marker.
                    while (Vector3.Distance(stepPos.position, hmWay.position) > 1)
                    {
                        stepPos.LookAt(hmWay);
                        stepPos.Translate(Vector3.forward);
                        cont++;
                        if (cont >= distanceBy)
                        {
                            Transform crawdPerson = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
                            crawdPerson.position = stepPos.position;
                            PedestrianWaypointData waypointData = new PedestrianWaypointData();
                            // The position is truncated to an int before the integer division, and
                            // both round toward zero. With a divisor of 20, for example, x = -25
                            // gives -1, while both x = -5 and x = 5 give 0, so cell 0 straddles
                            // the origin.
                            waypointData.i = (int)crawdPerson.position.x / PedestrianManager.PEDESTRIAN_MATRIX_FAR;
                            waypointData.j = (int)crawdPerson.position.z / PedestrianManager.PEDESTRIAN_MATRIX_FAR;

                            RaycastHit hit;

                            float f = 0;
                            // Casts down from 1 unit above against the Ground mask for up to 100
                            // units. If nothing is hit, the stored height stays 0.
                            if (Physics.Raycast(crawdPerson.position + Vector3.up, -Vector3.up, out hit, 100, (int)LayerMasks.Ground))
                            {
                                f = hit.point.y;
                            }
                            waypointData.x = crawdPerson.position.x;
                            waypointData.y = f;
                            waypointData.z = crawdPerson.position.z;

                            waypointData.xNext = 0;
                            waypointData.yNext = 0;
                            waypointData.zNext = 0;

                            // Links to the previous sphere only after the third segment of a
                            // panel, and only if the two ground heights differ by less than 1.
                            // Otherwise the Next fields stay zero.
                            if (j > 2 && last != null)
                            {
                                f = 0;
                                if (Physics.Raycast(last.position + Vector3.up, -Vector3.up, out hit, 100, (int)LayerMasks.Ground))
                                {
                                    f = hit.point.y;
                                }
                                if (Mathf.Abs(f - waypointData.y) < 1)
                                {
                                    waypointData.xNext = last.position.x;
                                    waypointData.yNext = f;
                                    waypointData.zNext = last.position.z;
                                }
                            }

                            last = crawdPerson;
                            // Temporary name; it is replaced with the old and new cell indexes
                            // once the offset is known.
                            crawdPerson.name = "antes";

                            listaWaysPCoordenadas.Add(waypointData);
                            listaWaysPInstancias.Add(crawdPerson);
                            DestroyImmediate(crawdPerson.GetComponent<SphereCollider>());

                            // Keeps the world position when reparenting under the generated root.
                            crawdPerson.SetParent(auxNewWaysParent.transform, true);
                            ctd++;
                            cont = 0;
                        }
                    }
                }
            }

            // The debug component receives every generated sphere in creation order.
            PedestrianDebugQuadrante pd = auxNewWaysParent.AddComponent<PedestrianDebugQuadrante>();
            int waysDebugCtd = auxNewWaysParent.transform.childCount;
            pd.waypoints = new Transform[waysDebugCtd];
            for (int i = 0; i < waysDebugCtd; i++)
            {
                pd.waypoints[i] = auxNewWaysParent.transform.GetChild(i);
            }

            // The minimum starts at 0, so the offset stays 0 unless some index is negative. Abs
            // then turns the most negative index into the shift.
            Vector2 ajustaPosicaoMatriz = Vector2.zero;
            for (int i = 0; i < listaWaysPCoordenadas.Count; i++)
            {
                ajustaPosicaoMatriz.x = listaWaysPCoordenadas[i].i < ajustaPosicaoMatriz.x ? listaWaysPCoordenadas[i].i : ajustaPosicaoMatriz.x;
                ajustaPosicaoMatriz.y = listaWaysPCoordenadas[i].j < ajustaPosicaoMatriz.y ? listaWaysPCoordenadas[i].j : ajustaPosicaoMatriz.y;
            }
            ajustaPosicaoMatriz.x = Mathf.Abs(ajustaPosicaoMatriz.x);
            ajustaPosicaoMatriz.y = Mathf.Abs(ajustaPosicaoMatriz.y);
            for (int i = 0; i < listaWaysPCoordenadas.Count; i++)
            {
                string antes = listaWaysPCoordenadas[i].i + " " + listaWaysPCoordenadas[i].j;
                // Points at non-negative positions get an extra 1 so the shared cell 0 splits in two,
                // as PedestrianManager splits it. For example, with offset 3, index -1 maps to 2,
                // index 0 west of the origin to 3, and index 0 east of it to 4.
                listaWaysPCoordenadas[i].i += (int)ajustaPosicaoMatriz.x + (listaWaysPCoordenadas[i].x >= 0 ? 1 : 0);
                listaWaysPCoordenadas[i].j += (int)ajustaPosicaoMatriz.y + (listaWaysPCoordenadas[i].z >= 0 ? 1 : 0);
                listaWaysPCoordenadas[i].name = listaWaysPCoordenadas[i].i + " " + listaWaysPCoordenadas[i].j;

                listaWaysPInstancias[i].name = antes + " -> " + listaWaysPCoordenadas[i].name;
            }

            // The largest shifted index plus 1 gives the grid size on each axis.
            Vector2 atualizaTamanhoMatriz = Vector2.zero;
            for (int i = 0; i < listaWaysPCoordenadas.Count; i++)
            {

                atualizaTamanhoMatriz.x = listaWaysPCoordenadas[i].i > atualizaTamanhoMatriz.x ? listaWaysPCoordenadas[i].i : atualizaTamanhoMatriz.x;
                atualizaTamanhoMatriz.y = listaWaysPCoordenadas[i].j > atualizaTamanhoMatriz.y ? listaWaysPCoordenadas[i].j : atualizaTamanhoMatriz.y;
            }
            atualizaTamanhoMatriz.x += 1;
            atualizaTamanhoMatriz.y += 1;


            ArrayList novLista = new ArrayList();
            ArrayList lstMetadados = new ArrayList();
            WaypointsListData metataMatriz = new WaypointsListData();
            metataMatriz.matrixFar = PedestrianManager.PEDESTRIAN_MATRIX_FAR;
            metataMatriz.offsetI = (int)Mathf.Abs(ajustaPosicaoMatriz.x);
            metataMatriz.offsetJ = (int)Mathf.Abs(ajustaPosicaoMatriz.y);
            metataMatriz.biggerI = (int)Mathf.Abs(atualizaTamanhoMatriz.x);
            metataMatriz.biggerJ = (int)Mathf.Abs(atualizaTamanhoMatriz.y);
            int[,,] metateMatrizScript = new int[(int)atualizaTamanhoMatriz.x, (int)atualizaTamanhoMatriz.y, 2];//1 posicao inicial 2 quantidade
            // Scanning cells in i-then-j order and appending the matching points keeps each cell's
            // points contiguous in novLista, so a start index and a count select them. The cost is
            // cells times points.
            for (int i = 0; i < atualizaTamanhoMatriz.x; i++)
            {
                for (int j = 0; j < atualizaTamanhoMatriz.y; j++)
                {
                    int itensDentroDoQuadrante = 0;
                    int posicaoDoSeuPrimeiroItemNoScript = -1;
                    for (int k = 0; k < listaWaysPCoordenadas.Count; k++)
                    {
                        if (listaWaysPCoordenadas[k].i == i && listaWaysPCoordenadas[k].j == j)
                        {
                            // Only the first match sets the start index; a cell with no points
                            // keeps -1.
                            posicaoDoSeuPrimeiroItemNoScript = posicaoDoSeuPrimeiroItemNoScript < 0 ? novLista.Count : posicaoDoSeuPrimeiroItemNoScript;
                            PedestrianWaypointData proximos = listaWaysPCoordenadas[k];
                            novLista.Add(proximos);
                            itensDentroDoQuadrante++;
                        }
                    }
                    metateMatrizScript[i, j, 0] = posicaoDoSeuPrimeiroItemNoScript;
                    metateMatrizScript[i, j, 1] = itensDentroDoQuadrante;
                }
            }
            metataMatriz.ijQuantidade = metateMatrizScript;
            // The metadata list holds a single WaypointsListData.
            lstMetadados.Add(metataMatriz);
            print(ctd);
            
            DestroyImmediate(stepPos.gameObject);

            // The point list is written first and the grid metadata second, each under its own
            // resource name.
            SavePedestriansToFile o = new SavePedestriansToFile();
            o.Save(novLista, SavePedestriansToFile.PEDESTRIAN_DATA);

            o.Save(lstMetadados, SavePedestriansToFile.WAYPOINT_LIST_DATA);

            pd.offsetI = (int)Mathf.Abs(ajustaPosicaoMatriz.x);
            pd.offsetJ = (int)Mathf.Abs(ajustaPosicaoMatriz.y);
            pd.sizeI = (int)Mathf.Abs(atualizaTamanhoMatriz.x);
            pd.sizeJ = (int)Mathf.Abs(atualizaTamanhoMatriz.y);

            // One label is created for each occupied cell, in the same i-then-j order that fills
            // quadranteComItem.
            GameObject lstTexto = new GameObject("TEXTOS");			
			pd.lstTexto = new List<TextMesh>();
            pd.quadranteComItem = new bool[pd.sizeI, pd.sizeJ];
            for (int i = 0; i < atualizaTamanhoMatriz.x; i++)
            {
                for (int j = 0; j < atualizaTamanhoMatriz.y; j++)
                {
                    if (metateMatrizScript[i, j, 1] > 0)
                    {

                        pd.quadranteComItem[i, j] = true;
                        GameObject txt = Instantiate(textoDebugPrefab);
                        txt.transform.SetParent(lstTexto.transform, true);
                        pd.lstTexto.Add(txt.GetComponent<TextMesh>());
                    }
                    else
                    {
                        pd.quadranteComItem[i, j] = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Snaps every marker in every panel to the ground under it and raises it by yFromFloor. The
    /// ray starts 1 unit above the marker, and a marker with no Ground hit within 100 units stays
    /// where it is.
    /// </summary>
    public void putAllInSameY(float yFromFloor)
    {
        int n = transform.childCount;
        for (int i = 0; i < n; i++)
        {
            //percorrer todos os paineis
            Transform painel = transform.GetChild(i);
            int pn = painel.childCount;
            for (int j = 0; j < pn; j++)
            {
                Transform branch = painel.GetChild(j);
                Vector3 posAux = branch.position;
                posAux.y += 1;
                RaycastHit hit;
                if (Physics.Raycast(posAux, -Vector3.up, out hit, 100, (int)LayerMasks.Ground))
                {
                    branch.position = hit.point;
                    branch.position += Vector3.up * yFromFloor;
                }
            }
        }
    }
}
