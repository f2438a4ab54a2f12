using UnityEngine;

namespace com.valretia.games.tilematchgame
{
    /// <summary>
    /// A walker on a route. Each _stepTime it claims the next node, if free, and moves there, freeing
    /// the one it leaves. It waits while the next node is taken and stops at the last node.
    /// </summary>
    public class WaypointController : MonoBehaviour
    {
        [SerializeField] private WaypointRoute _route;
        [SerializeField] private float _stepTime = 1.0f;
        private WaypointNode mCurrentNode;
        private float mStepTimeLeft;

        public WaypointNode pCurrentNode { get { return mCurrentNode; } }

        void Update()
        {
            mStepTimeLeft -= Time.deltaTime;
            // IsLastNode counts no node as the end too, so a walker not yet on the route goes on.
            if (mStepTimeLeft > 0.0f || (mCurrentNode != null && _route.IsLastNode(mCurrentNode))) { return; }

            WaypointNode nextNode = _route.GetNextNode(mCurrentNode);
            if (nextNode == null) { return; }

            if (mCurrentNode != null) { mCurrentNode.RemoveOccupant(this); }
            nextNode.SetOccupant(this);
            mCurrentNode = nextNode;
            transform.position = nextNode.transform.position;
            mStepTimeLeft = _stepTime;
        }
    }
}
