using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// garante que ao pausar o jogo, o mapa scrolle para a posição certa do player
/// </summary>
public class MinimapPause : MonoBehaviour
{
    /// <summary>
    /// o mapa
    /// </summary>
    public RectTransform mapRaw;

    /// <summary>
    /// o content que vai ser movimentado de acordo com o player
    /// </summary>
    public RectTransform mapContent;

    /// <summary>
    /// input
    /// lista de itens - usado aqui para pegar o player
    /// </summary>
    public MinimapMapRaw minimapMapRaw;
    
    /// <summary>
    /// precisa desse deslocamento máximo do content, ele se dobra para escrollar o mapa nos lados extremos
    /// </summary>
    Vector2 deslocMax;

    /// <summary>
    /// portas de segurança que ele setta no primeiro init, para caso pause o jogo varios dois seguidos
    /// a posição do content nao for mudada - por isso na execução da função "init" é verificado esse estado anterior
    /// </summary>
    Vector2 firstPositionScrollMin = Vector2.zero;
    Vector2 firstPositionScrollMax = Vector2.zero;



    /// <summary>
    /// desabilita o componente manualmente para iniciar o minimapa (jogo vai pausar), e ativar ao sair da tela de pause
    /// </summary>
    public void init()
    {
        // Captures the content offsets only on the first call, while the saved minimum is still
        // zero, so repeated pauses scroll from the original layout rather than an already shifted
        // one.
        if(firstPositionScrollMin == Vector2.zero)
        {
            // Twice the max offset, so a player at the map edge (normalised 1 or -1) scrolls the
            // content by the full range.
            deslocMax = mapContent.offsetMax*2;

            firstPositionScrollMin = mapContent.offsetMin;
            firstPositionScrollMax = mapContent.offsetMax;
        }
        
        rePosition();
    }
    
    /// <summary>
    /// posiciona ele de acordo com o player
    /// </summary>
    void rePosition()
    {
        List<MinimapItemOnMap> lstItensOnMap = minimapMapRaw.getPlayer();

        // Player position normalised to -1..1 against half the map size; assumes getPlayer returns
        // at least one item.
        Vector2 player = new Vector2(
            lstItensOnMap[0].myRect.anchoredPosition.x / (mapRaw.sizeDelta.x / 2),
            lstItensOnMap[0].myRect.anchoredPosition.y / (mapRaw.sizeDelta.y / 2));

        mapContent.offsetMin = new Vector2(firstPositionScrollMin.x - deslocMax.x * player.x, firstPositionScrollMin.y - deslocMax.y * player.y);
        mapContent.offsetMax = new Vector2(firstPositionScrollMax.x - deslocMax.x * player.x, firstPositionScrollMax.y - deslocMax.y * player.y);
    }
}
