/*
 * Base for endless-runner objects that react to the player: trigger entries from "Player"-tagged
 * colliders go to the subclass hook.
 */
using UnityEngine;

namespace com.valretia.games.endlessrunnergame
{
    public abstract class EndlessPlayerCollisionHandler : MonoBehaviour
    {
        private const string PLAYER_TAG = "Player";

        abstract protected void OnPlayerCollided(EndlessRunnerPlayerController player);

        public void OnTriggerEnter(Collider coll)
        {
            if (coll.tag == PLAYER_TAG)
            {
                // This is null when a tagged collider lacks the controller, so subclasses must
                // handle null.
                EndlessRunnerPlayerController player = coll.GetComponent<EndlessRunnerPlayerController>();
                OnPlayerCollided(player);
            }
        }
    }
}
