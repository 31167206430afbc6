using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Componente que vai ficar no mapradbackground lado a lado ao conteudo scrollable do mapa
/// </summary>
public class MinimapPlay : MonoBehaviour
{
    /// <summary>
    /// input
    /// a referencia do background do mapa em si (tem mais um filho scrollable)
    /// </summary>
    public RectTransform mapRaw;

    /// <summary>
    /// input
    /// o icone do player no minimapa, rotacionado conforme o angulo do player no mundo
    /// </summary>
    public RectTransform playerOnMinimap;

    /// <summary>
    /// input
    /// referencia do rectTransform dessa component
    /// </summary>
    public RectTransform myRect;

    /// <summary>
    /// input
    /// computa alguns valores uteis em scripts dessa pasta - por isso separei em um script a parte
    /// funciona como um Toolbox
    /// </summary>
    public MinimapHelper minimapHelper;

    /// <summary>
    /// input
    /// lista de itens do minimapa
    /// </summary>
    public MinimapMapRaw minimapMapRaw;

    /// <summary>
    /// input
    /// o gerente desse cara, cuida das posições do localplayer que represeta cada corridinha desenhada no minimapa
    /// </summary>
    public MinimapManager minimapManager;

    /// <summary>
    /// verifica se o init já foi chamado pra poder ligar o Update dele - controlado manualmente
    /// </summary>
    bool isInited;


    /// <summary>
    /// lista de todos os itens que existem dentro do mapa, e podem ser mostrados na mesma tela
    /// para esse item rotacionar a imagem dentro do proprio eixo (como se estivesse colado ao chão), 
    /// é preciso virá-la apenas no eixo "Z"
    /// </summary>
    List<MinimapItemOnMap> lstItensOnMap;

    /// <summary>
    /// Created once in init and reused on later init calls.
    /// </summary>
    Transform dummie;

    /// <summary>
    /// distancia entre as duas posições do player, atualiza para caso ele se mova do ponto inicial de origem
    /// atualizar a corridinha ciano da rota
    /// </summary>
    float distanceToUpdateRoute = float.MaxValue;
    Vector2 pos0 = Vector2.zero;
    Vector2 pos1 = Vector2.zero;

    /// <summary>
    /// controlado manualmente
    /// </summary>
    public void init()
    {
        isInited = true;
        lstItensOnMap = minimapMapRaw.getListItens();

        if(dummie == null)
        {
            dummie = new GameObject("DummieForMinimap").transform;
        }
        

    }
    void Update()
    {
        if (isInited)
        {
            // Manhattan distance between the last position that triggered a route rebuild and the
            // current one. The initial float.MaxValue is overwritten here. Once the player has
            // moved more than 50 units, newRoute is called and pos0 is reset.
            distanceToUpdateRoute = ManhattanDistance(pos0, pos1);
            if (distanceToUpdateRoute > 50)
            {
                minimapManager.newRoute();

                pos0 = new Vector2(ThirdPersonPlayerController.PlayerTransform.position.x, ThirdPersonPlayerController.PlayerTransform.position.z);
            }
            
            repositionPlayer(ThirdPersonPlayerController.PlayerTransform);

            // The icon and each map item counter-rotate by the player's yaw, cancelling the map
            // rotation so they stay upright on screen.
            playerOnMinimap.localEulerAngles = new Vector3(0, 0, -ThirdPersonPlayerController.PlayerTransform.eulerAngles.y);
            

            for (int i = 0; i < lstItensOnMap.Count; i++)
            {
                //items mostrados no mapa que se movimentam em qualquer direção (precisam ser ajustados rotacionalmente para ficar perpendiculares ao chão)
                lstItensOnMap[i].myRect.localEulerAngles = new Vector3(0f, 0f, -ThirdPersonPlayerController.PlayerTransform.eulerAngles.y);
            }
        }
    }

    public float ManhattanDistance(Vector2 a, Vector2 b)
    {
        return (Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y));
    }

    /// <summary>
    /// posiciona o player no minimapa e rotaciona o mapa conforme o angulo do player
    /// </summary>
    /// <param name="playerTransform"></param>
    public void repositionPlayer(Transform playerTransform)
    {
        Vector2 playerOnMap = new Vector2(
        (playerTransform.position.x - minimapHelper.rectBounds.x)/ mapRaw.sizeDelta.x,
            playerTransform.position.z / mapRaw.sizeDelta.y);

        // After *2 and the half-size product below, the anchored position equals the player's
        // world offset; example: x 300 with rectBounds.x 100 gives 200.
        playerOnMap *= 2;

        List<MinimapItemOnMap> lstItensOnMap = minimapMapRaw.getPlayer();
        if(lstItensOnMap.Count > 0)
        {
            lstItensOnMap[0].myRect.anchoredPosition = new Vector2(
                playerOnMap.x * (mapRaw.sizeDelta.x / 2),
                playerOnMap.y * (mapRaw.sizeDelta.y / 2));
        }
        
        
        

        playerOnMap /= 2;       //gera uma linha que pivota ao redor do player onMap
        // Puts the pivot under the player so the rotation below spins the map around the player
        // icon.
        mapRaw.pivot = new Vector2(0.5f + playerOnMap.x, 0.5f + playerOnMap.y);

        mapRaw.anchoredPosition = new Vector2(0f,-100f);

        mapRaw.localEulerAngles = new Vector3(
        mapRaw.localEulerAngles.x,
            mapRaw.localEulerAngles.y,
            ThirdPersonPlayerController.PlayerTransform.eulerAngles.y);

        // Records the current position for the next Update's distance check.
        pos1 = new Vector2(ThirdPersonPlayerController.PlayerTransform.position.x, ThirdPersonPlayerController.PlayerTransform.position.z);




    }

}
