/*
 * Endless-runner pickup: when collected, it hands itself to the collector's
 * EndlessRunnerPlayerController through OnCollectablePicked.
 */
using UnityEngine;
using System.Collections;

namespace com.valretia.games.endlessrunnergame
{
    public class EndlessCollectable : com.valretia.utils.CollectableObject
    {
        /// <summary>
        /// Empty override, so none of the base class's start-up code runs for this pickup.
        /// </summary>
        public override void Start()
        {
        }
        
        IEnumerator DelayedDestroy()
        {
            yield return new WaitForSeconds(1.0f);

            Destroy(gameObject);
        }

        protected override void OnCollectedAction(GameObject collectedBy)
        {
            EndlessRunnerPlayerController player = collectedBy.GetComponent<EndlessRunnerPlayerController>();
            // Collectors without the player controller are ignored.
            if (player != null)
            {
                player.OnCollectablePicked(this);                
            }
        }
    }
}
