/*
 * Holds an ordered array of waypoint nodes and hands them out one step at a time. It returns null
 * instead of an occupied node, so null means either the end of the route or a blocked step.
 */
using UnityEngine;

namespace com.valretia.games.tilematchgame
{
    public class WaypointRoute : MonoBehaviour
    {
        [SerializeField] private WaypointNode[] _waypointNodes;

        public WaypointNode GetNode(int idx)
        {
            if(idx < 0 || idx >= _waypointNodes.Length || _waypointNodes[idx].pIsNodeFree == false)
            {
                return null;
            }

            return _waypointNodes[idx];
        }

        public WaypointNode GetNextNode(WaypointNode currNode)
        {
            // With no current node, the only way onto the route is the first node, and only while
            // it is free.
            if(currNode == null)
            {
                if(_waypointNodes[0].pIsNodeFree == true)
                {
                    return _waypointNodes[0];
                }
                return null;
            }

            int idx = System.Array.IndexOf(_waypointNodes, currNode);
            // Returns null on the last node, for a node not in this route (IndexOf gives -1), and
            // when the following node is occupied.
            if (idx >= 0 && idx < _waypointNodes.Length - 1 && _waypointNodes[idx + 1].pIsNodeFree == true)
            {
                return _waypointNodes[idx + 1];
            }

            return null;
        }

        public bool IsLastNode(WaypointNode node)
        {
            // A null node counts as the last one.
            if(node == null)
            {
                return true;
            }

            int idx = System.Array.IndexOf(_waypointNodes, node);
            return idx == _waypointNodes.Length - 1;
        }

        public void OnDrawGizmos()
        {
            if(_waypointNodes == null) { return; }

            Gizmos.color = Color.magenta;
            // Draws a line between each pair of consecutive nodes, so the route reads in array
            // order.
            for(int i = 0; i < _waypointNodes.Length - 1; i++)
            {
                Gizmos.DrawLine(_waypointNodes[i].transform.position, _waypointNodes[i + 1].transform.position);
            }
        }
    }
}
