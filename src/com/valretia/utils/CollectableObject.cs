using UnityEngine;

namespace com.valretia.utils
{
    /// <summary>
    /// Whatever runs into this object's trigger is handed to OnCollectedAction, which decides.
    /// </summary>
    public abstract class CollectableObject : MonoBehaviour
    {
        public virtual void Start()
        {
        }

        public void OnTriggerEnter(Collider coll)
        {
            OnCollectedAction(coll.gameObject);
        }

        protected abstract void OnCollectedAction(GameObject collectedBy);
    }
}
