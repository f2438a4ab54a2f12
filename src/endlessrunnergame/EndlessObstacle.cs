using UnityEngine;

namespace com.valretia.games.endlessrunnergame
{
    public class EndlessObstacle : EndlessPlayerCollisionHandler
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        protected override void OnPlayerCollided(EndlessRunnerPlayerController player)
        {            
            // This only reports the hit, and the player decides what it does.
            if (player != null) { player.OnObstacleHit(this); }
        }
    }
}
