/*
 * Holds the icons placed on the map, creating the list on first request, and filters them by type.
 * getPlayer keeps its first filter result, so icons added later are not reflected in it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MinimapMapRaw : MonoBehaviour {
    
    private List<MinimapItemOnMap> lstItens;
    private List<MinimapItemOnMap> playerAsList;
    

    public List<MinimapItemOnMap> getListItens()
    {
        if (lstItens == null) {
            lstItens = new List<MinimapItemOnMap>();
        }
        return lstItens;
    }

    public List<MinimapItemOnMap> getPlayer()
    {
        if (playerAsList == null)
        {
            playerAsList = getItem(MinimapItem.MinimapItemType.Player);
        }
        return playerAsList;

    }

    public List<MinimapItemOnMap> getItem(MinimapItem.MinimapItemType typeItem)
    {
        List<MinimapItemOnMap> result = new List<MinimapItemOnMap>();
        // Before anything is registered the list is null, so an empty result comes back.
        if (lstItens == null)
        {
            return result;
        }
        for (int i=0; i< lstItens.Count; i++)
        {
            if (lstItens[i].type == typeItem)
            {
                result.Add(lstItens[i]);
            }
        }
        return result;
    }
}
