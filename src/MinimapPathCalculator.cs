using UnityEngine;

/// <summary>
/// Controla tudo a ver com o path 
/// </summary>
public class MinimapPathCalculator : MonoBehaviour
{
    /// <summary>
    /// lstPath guarda todas as referencias dos nodes do Path
    /// </summary>
    PFWaypoint[] lstPath;
    /// <summary>
    /// guarda todos os transforms até agora, otimiza poupando o getComponent no meio do codigo computa uma vez só
    /// </summary>
    public Transform[] lstPathTransforms;

    /// <summary>
    /// "googlePointDummie" é objeto Dummie criado em cena, para o pathfinder achar o caminho do player até o objective,
    /// o pathfinder so funciona em pontos de start e end pre-definidos no inicio do game, por isso precisa de um dummie: para ele tbm poder
    /// achar um caminho até um ponto que não foi pre-definido.
    /// </summary>
    public Transform googlePointDummie;

    /// <summary>
    /// o registro no hierarchy que represeta o local onde o objective está para o player no momento
    /// </summary>
    public RectTransform googlePoint;

    /// <summary>
    /// input
    /// referencia pra funções de manager do minimapa
    /// </summary>
    MinimapManager minimapManager;

    /// <summary>
    /// input
    /// referencia pra funções uteis segregadas para esse script
    /// </summary>
    MinimapHelper minimapHelper;

    /// <summary>
    /// 's linhas que representam o desenho no minimapa azul
    /// </summary>
    Vector2[] lineRenderPoints;

    /// <summary>
    /// linhas que representam o desenho no minimapa azul
    /// </summary>
    Vector2[] pointsOnMap;

    /// <summary>
    /// 's backgrounds que farão a visualização de um caminho em uma mapa
    /// </summary>
    public RectTransform[] lstImagens;

    /// <summary>
    /// Runs once: caches waypoints and their transforms, creates the objective dummy and binds it
    /// to every GooglePoint item on the map.
    /// </summary>
    void Start()
    {
        minimapHelper = FindObjectOfType<MinimapHelper>();

        lstPath = minimapHelper.GetComponentsInChildren<PFWaypoint>();

        // Parallel to lstPath by index, so findCloser can return lstPath[index] for a transform
        // found here.
        lstPathTransforms = new Transform[lstPath.Length];
        for (int i = 0; i < lstPath.Length; i++)
        {
            lstPathTransforms[i] = lstPath[i].GetComponent<Transform>();
        }

        minimapManager = FindObjectOfType<MinimapManager>();
        googlePoint = FindObjectOfType<MinimapGooglePoint>().GetComponent<RectTransform>();

        GameObject go = new GameObject("PlayerGooglePointDummie");
        if(GTA2GameManager.instance != null)
        {
            GTA2GameManager.instance.GPSMinimapPoint = go.transform;
        }
        googlePointDummie = (go).transform;

        // Every item of type GooglePoint is bound to the dummy, so those icons follow wherever
        // calcularPath places it.
        var lstItemsOnMap = minimapManager.minimapMapRaw.getListItens();
        for (int i = 0; i < lstItemsOnMap.Count;i++)
        {
            if(lstItemsOnMap[i].type == MinimapItem.MinimapItemType.GooglePoint)
            {
                lstItemsOnMap[i].transformReferencia = googlePointDummie;
            }
        }

        // Both arrays have 30 slots, which caps the drawn route at the player, 28 waypoints and
        // the objective.
        lineRenderPoints = new Vector2[30];
        pointsOnMap = new Vector2[30];
    }

    Vector2 deslocLstImgv2 = Vector2.zero; Vector3 deslocLstImgv3 = Vector3.zero;
    /// <summary>
    /// Maps a world position to the marker's anchored position. The *2 and the later half-size
    /// product cancel, so x ends up as destination.x minus rectBounds.x and y as destination.z.
    /// </summary>
    public void setGooglePoint(Vector3 destination, Vector2 sizeDelta)
    {
        Vector2 point = new Vector2(
            (destination.x - minimapHelper.rectBounds.x) / sizeDelta.x,
            destination.z / sizeDelta.y);

        point *= 2;
        
        point.x = point.x * (sizeDelta.x / 2);
        point.y = point.y * (sizeDelta.y / 2);

        googlePoint.anchoredPosition = point;
    }




    /// <summary>
    /// Rebuilds the route segments. When driving it runs through road waypoints; otherwise it is a
    /// straight line from player to marker.
    /// </summary>
    public void calcularPath(bool pathDriving)
    {
        if (googlePoint != null)
        {
            // The marker's anchored position as a fraction of the map size, scaled back to world
            // units for the dummy below.
            Vector2 googleOnMap = new Vector2(
                googlePoint.anchoredPosition.x / minimapManager.mapRaw.sizeDelta.x,
                googlePoint.anchoredPosition.y / minimapManager.mapRaw.sizeDelta.y);

            // Nudges the dummy slightly south before the nearest waypoint is searched.
            googleOnMap.y -= 0.01f;

            googlePointDummie.localPosition = new Vector3(
                googleOnMap.x * minimapHelper.rectBounds.width,
                250f,
                googleOnMap.y * minimapHelper.rectBounds.height);

            // The player's position is shifted by rectBounds.x; the dummy's is not, since it is
            // local to the map.
            PFWaypoint start = findCloser(ThirdPersonPlayerController.PlayerTransform,true);
            PFWaypoint end = findCloser(googlePointDummie.transform,false);

            if(pathDriving)
            {
                PFPathFinder.FindPath(start, end);

                // Assumes FindPath left at least one node; an empty path would index -1 here.
                PFWaypoint end2 = (PFWaypoint)PFPathFinder.arrayOfPath[PFPathFinder.arrayOfPath.Count - 1];
                Vector2 end2Position = new Vector2(
                    end2.transform.position.x / minimapHelper.rectBounds.width,
                    end2.transform.position.z / minimapHelper.rectBounds.height);

                //aproveita o ultimo ponto do objeto achado no pathfinder
                //para popular todo o array que desenha o caminho, onde faltarem pontos

                for (int i = 0; i < pointsOnMap.Length; i++)
                {
                    pointsOnMap[i] = new Vector2(
                        end2Position.x * minimapManager.mapRaw.sizeDelta.x,
                        end2Position.y * minimapManager.mapRaw.sizeDelta.y);
                }

                /*
                 * posição do player
                 * ela não pode ser a root do talo de linhas, pois quando o player
                 * o player usar o minimapa ele nao ira corrigir a direção
                 * Pois o player sempre estará olhando para o norte, o certo é ser o primeiro ponto do talo
                 */

                Vector2 player = new Vector2(
                    ThirdPersonPlayerController.PlayerTransform.position.x / minimapHelper.rectBounds.width,
                    ThirdPersonPlayerController.PlayerTransform.position.z / minimapHelper.rectBounds.height);

                // Slot 0 is the player, so the path nodes start at slot 1.
                pointsOnMap[0] = new Vector2(player.x * minimapManager.mapRaw.sizeDelta.x, player.y * minimapManager.mapRaw.sizeDelta.y);

                // The last path node is skipped here because the tail already holds it. The bound
                // checks slot i + 1, so nodes beyond the available slots are dropped.
                for (int i = 0; i < PFPathFinder.arrayOfPath.Count - 1; i++)
                {
                    if (i + 1 < pointsOnMap.Length)
                    {
                        PFWaypoint waypoint = (PFWaypoint)PFPathFinder.arrayOfPath[i];
                        Vector2 position = new Vector2(
                            waypoint.transform.position.x / minimapHelper.rectBounds.width,
                            waypoint.transform.position.z / minimapHelper.rectBounds.height);

                        pointsOnMap[i + 1] = new Vector2(
                            position.x * minimapManager.mapRaw.sizeDelta.x,
                            position.y * minimapManager.mapRaw.sizeDelta.y);
                    }
                }

                Vector2 googleMarker = new Vector2(
                    (googlePointDummie.position.x + minimapHelper.rectBounds.x) / minimapHelper.rectBounds.width,
                    googlePointDummie.position.z / minimapHelper.rectBounds.height);




                // The final slot is always the objective marker, overwriting any waypoint placed
                // there.
                pointsOnMap[pointsOnMap.Length-1] = new Vector2(
                        googleMarker.x * minimapManager.mapRaw.sizeDelta.x,
                        googleMarker.y * minimapManager.mapRaw.sizeDelta.y);
            }
            else
            {
                Vector2 player = new Vector2(
                    ThirdPersonPlayerController.PlayerTransform.position.x / minimapHelper.rectBounds.width,
                    ThirdPersonPlayerController.PlayerTransform.position.z / minimapHelper.rectBounds.height);

                pointsOnMap[0] = new Vector2(player.x * minimapManager.mapRaw.sizeDelta.x, player.y * minimapManager.mapRaw.sizeDelta.y);

                Vector2 googleMarker = new Vector2(
                    (googlePointDummie.position.x + minimapHelper.rectBounds.x) / minimapHelper.rectBounds.width,
                    googlePointDummie.position.z / minimapHelper.rectBounds.height);

                // With no driving route all slots after the player sit on the marker, so only the
                // first segment has length.
                for (int i = 1; i < pointsOnMap.Length; i++)
                {
                    pointsOnMap[i] = new Vector2(
                        googleMarker.x * minimapManager.mapRaw.sizeDelta.x,
                        googleMarker.y * minimapManager.mapRaw.sizeDelta.y);
                }
            }

            for (int i = 0; i < pointsOnMap.Length; i++)
            {
                lineRenderPoints[i].x = pointsOnMap[i].x;
                lineRenderPoints[i].y = pointsOnMap[i].y;
            }

            // Each image is one segment from point i to i+1: height is the segment length, width a
            // fixed 35, and the rotation is the segment angle plus 90 so the image's vertical axis
            // lies along the segment. Example: points (0,0) and (0,10) give height 10 and z = 180.
            for (int i = 0; i < lstImagens.Length - 1; i++)
            {
                lstImagens[i].anchoredPosition = lineRenderPoints[i];
                deslocLstImgv2.x = 35f;
                deslocLstImgv2.y = Vector2.Distance(lineRenderPoints[i], lineRenderPoints[i + 1]);
                lstImagens[i].sizeDelta = deslocLstImgv2;

                float aimRotationAngle = AngleInRad(lineRenderPoints[i], lineRenderPoints[i + 1]) * Mathf.Rad2Deg;
                deslocLstImgv3.z = 90 + aimRotationAngle;
                lstImagens[i].transform.localEulerAngles = deslocLstImgv3;

            }

            // The last image has no next point, so it is collapsed to zero size.
            lstImagens[lstImagens.Length - 1].sizeDelta = Vector2.zero;
            // Moved to the first sibling so the route draws beneath the other map items.
            transform.SetAsFirstSibling();
        }
    }
    float AngleInRad(Vector2 vec1, Vector2 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }

    /// <summary>
    /// Only moves slot 0 to the player; the images are not rebuilt until calcularPath runs again.
    /// </summary>
    public void updateLineRenderPointsWithPlayer()
    {
        if (pointsOnMap != null && pointsOnMap.Length > 1)
        {
            Vector2 player = new Vector2(
                ThirdPersonPlayerController.PlayerTransform.position.x / minimapHelper.rectBounds.width,
                ThirdPersonPlayerController.PlayerTransform.position.z / minimapHelper.rectBounds.height);

            lineRenderPoints[0] = new Vector2(player.x * minimapManager.mapRaw.sizeDelta.x, player.y * minimapManager.mapRaw.sizeDelta.y);
        }
    }


    /// <summary>
    /// Nearest waypoint by Manhattan distance on the XZ plane, against waypoint local positions.
    /// With no waypoints it returns lstPath[0], which would throw.
    /// </summary>
    public PFWaypoint findCloser(Transform item, bool isPlayer)
    {
        float min = float.MaxValue;
        int index = 0;
        Vector2 itemPos = new Vector2(item.position.x - (isPlayer ? minimapHelper.rectBounds.x : 0), item.position.z);

        for (int i = 0; i < lstPathTransforms.Length; i++)
        {
            float distance = ManhattanDistance(itemPos, new Vector2(lstPathTransforms[i].localPosition.x, lstPathTransforms[i].localPosition.z));
            
            if (distance < min)
            {
                min = distance;
                index = i;
                // Every new minimum is appended to the waypoint's name, so names grow with each
                // call.
                lstPathTransforms[i].name = lstPathTransforms[i].name + " " + distance;
            }
        }

        return lstPath[index];
    }

    public float ManhattanDistance(Vector2 a, Vector2 b)
    {
        return (Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y));
    }
}
