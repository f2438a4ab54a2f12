/*
 * Route point that at most one WaypointController holds at a time, drawn in the editor as a
 * 10-unit magenta wire cube.
 */
using UnityEngine;

namespace com.valretia.games.tilematchgame
{
    public class WaypointNode : MonoBehaviour
    {
        private WaypointController mOccupant;

        public bool pIsNodeFree { get { return mOccupant == null; } }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

         public void OnDrawGizmos()
         {
             Gizmos.color = Color.magenta;
             float size = 10.0f;
             Gizmos.DrawWireCube(transform.position, new Vector3(size, size, size));
         }

        public void SetOccupant(WaypointController newOccupant)
        {
            // Throws even when the same occupant claims it again, so callers check pIsNodeFree
            // first.
            if (pIsNodeFree == false) { throw new System.Exception("Already occupied: " + name); }
            mOccupant = newOccupant;
        }

        public void RemoveOccupant(WaypointController oldOccupant)
        {
            // Only the current occupant can free the node, so a stale release leaves another
            // occupant's claim intact.
            if (mOccupant == oldOccupant)
            {
                mOccupant = null;
            }
        }
    }
}
