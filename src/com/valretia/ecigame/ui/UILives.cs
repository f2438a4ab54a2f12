using UnityEngine;

namespace com.valretia.ecigame.ui
{
    /// <summary>
    /// One icon a life, all shown at Start and on Reset.
    /// </summary>
    public class UILives : MonoBehaviour
    {
        [SerializeField] private GameObject[] _lifeIcons;
        private int mNumLivesLeft;

        public int pNumLivesLeft { get { return mNumLivesLeft; } }
        public bool pIsLifeLeft { get { return mNumLivesLeft > 0; } }

        void Start()
        {
            Reset();
        }

        public void Reset()
        {
            mNumLivesLeft = _lifeIcons.Length;
            for (int i = 0; i < _lifeIcons.Length; i++)
            {
                _lifeIcons[i].SetActive(true);
            }
        }

        /// <summary>
        /// Hides the last icon shown, and with none left does nothing.
        /// </summary>
        public void RemoveLife()
        {
            if (mNumLivesLeft <= 0) { return; }
            mNumLivesLeft--;
            _lifeIcons[mNumLivesLeft].SetActive(false);
        }
    }
}
