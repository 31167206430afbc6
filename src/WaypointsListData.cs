using UnityEngine;

[System.Serializable]
public class WaypointsListData
{
    /// <summary>
    /// Indexed [i, j, 0] for the first point's position in the point list and [i, j, 1] for the
    /// count.
    /// </summary>
    public int[,,] ijQuantidade;

    public int offsetI/*size to be appended to start the array on position (0,0)*/;
    public int offsetJ;

    /// <summary>
    /// biggerI and biggerJ are the grid dimensions, not the largest indices.
    /// </summary>
    public int matrixFar;
    public int biggerI;
    public int biggerJ;
}
