using System.Collections.Generic;
using UnityEngine;

// A* over the PFWaypoint graph: each waypoint links to its next, left, right and back neighbours.
public class WaypointPathfinder
{
    // The waypoints from the start to the end of the last search; empty when the end cannot be
    // reached.
    public List<PFWaypoint> pathAStar = new List<PFWaypoint>();

    private List<WaypointNode> nodes = new List<WaypointNode>();

    public void Initialize(List<PFWaypoint> waypoints)
    {
        nodes.Clear();
        Dictionary<PFWaypoint, WaypointNode> nodeOf = new Dictionary<PFWaypoint, WaypointNode>();

        for (int i = 0; i < waypoints.Count; i++)
        {
            WaypointNode node = new WaypointNode(waypoints[i].transform.position, i, waypoints[i], null, new List<WaypointNode>());
            nodes.Add(node);
            nodeOf[waypoints[i]] = node;
        }

        // Links to waypoints outside the list are left out.
        for (int i = 0; i < nodes.Count; i++)
        {
            PFWaypoint[] links = { nodes[i].waypoint.next, nodes[i].waypoint.left, nodes[i].waypoint.right, nodes[i].waypoint.back };
            for (int j = 0; j < links.Length; j++)
            {
                if (links[j] != null && nodeOf.ContainsKey(links[j]))
                    nodes[i].neighbors.Add(nodeOf[links[j]]);
            }
        }
    }

    // Searches from the waypoint nearest start to the waypoint nearest end.
    public void InsertInQueue(Vector3 start, Vector3 end)
    {
        pathAStar = new List<PFWaypoint>();

        WaypointNode startNode = Nearest(start);
        WaypointNode endNode = Nearest(end);

        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].parent = null;
            nodes[i].G = float.MaxValue;
        }

        List<WaypointNode> open = new List<WaypointNode>();
        HashSet<WaypointNode> closed = new HashSet<WaypointNode>();

        // G is the distance walked so far, H the straight-line distance left to the end.
        startNode.G = 0;
        startNode.H = Vector3.Distance(startNode.position, endNode.position);
        startNode.F = startNode.H;
        open.Add(startNode);

        while (open.Count > 0)
        {
            WaypointNode current = open[0];
            for (int i = 1; i < open.Count; i++)
            {
                if (open[i].F < current.F)
                    current = open[i];
            }

            if (current == endNode)
            {
                for (WaypointNode node = current; node != null; node = node.parent)
                    pathAStar.Add(node.waypoint);
                pathAStar.Reverse();
                return;
            }

            open.Remove(current);
            closed.Add(current);

            for (int i = 0; i < current.neighbors.Count; i++)
            {
                WaypointNode neighbor = current.neighbors[i];
                if (closed.Contains(neighbor))
                    continue;

                float g = current.G + Vector3.Distance(current.position, neighbor.position);
                if (g >= neighbor.G)
                    continue;

                neighbor.parent = current;
                neighbor.G = g;
                neighbor.H = Vector3.Distance(neighbor.position, endNode.position);
                neighbor.F = g + neighbor.H;
                if (!open.Contains(neighbor))
                    open.Add(neighbor);
            }
        }
    }

    WaypointNode Nearest(Vector3 position)
    {
        WaypointNode nearest = nodes[0];
        for (int i = 1; i < nodes.Count; i++)
        {
            if ((nodes[i].position - position).sqrMagnitude < (nearest.position - position).sqrMagnitude)
                nearest = nodes[i];
        }
        return nearest;
    }
}
