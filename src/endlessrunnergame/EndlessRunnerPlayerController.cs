using UnityEngine;

namespace com.valretia.games.endlessrunnergame
{
    /// <summary>
    /// The runner, on the object tagged Player: it counts and removes what it picks, and each
    /// obstacle hit costs a life.
    /// </summary>
    public class EndlessRunnerPlayerController : MonoBehaviour
    {
        [SerializeField] private com.valretia.ecigame.ui.UILives _lives;
        private int mNumCollected;

        public int pNumCollected { get { return mNumCollected; } }

        public void OnCollectablePicked(EndlessCollectable collectable)
        {
            mNumCollected++;
            Destroy(collectable.gameObject);
        }

        public void OnObstacleHit(EndlessObstacle obstacle)
        {
            _lives.RemoveLife();
        }
    }
}
