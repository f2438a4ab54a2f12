using UnityEngine;

namespace com.valretia.utils
{
    /// <summary>
    /// The frame both games share: the game starts when its help screen is closed, or at once
    /// without one, and the countdown's end is the game over.
    /// </summary>
    public abstract class GameControllerBase : MonoBehaviour
    {
        [SerializeField] protected com.valretia.ecigame.ui.HelpScreen _helpScreen;
        [SerializeField] protected CountDownTimer _countDownTimer;
        [SerializeField] protected AudioManager _audioManager;
        [SerializeField] protected AudioClip _actionStepsAudio;
        [SerializeField] protected AudioClip _failureAudio;
        [SerializeField] protected GameObject _gameOverLoseScreen;
        [SerializeField] protected GameObject _gameOverActionsScreen;
        [SerializeField] protected GameObject[] _actionsScreenStars;

        protected bool mIsGameOn;

        protected abstract bool pIsGameWon { get; }

        public virtual void Start()
        {
            if (_countDownTimer != null) { _countDownTimer.pOnTimerEnd += OnGameOver; }

            if (_helpScreen != null)
            {
                _helpScreen.pOnDialogClosed += StartGame;
                _helpScreen.Show();
            }
            else
            {
                StartGame();
            }
        }

        public virtual void StartGame()
        {
            mIsGameOn = true;
            if (_countDownTimer != null) { _countDownTimer.StartTimer(); }
        }

        /// <summary>
        /// Time.timeScale is left alone, so the fader still runs after the game-over pause.
        /// </summary>
        public virtual void PauseGame()
        {
            mIsGameOn = false;
            if (_countDownTimer != null) { _countDownTimer.Pause(); }
        }

        public virtual void ResumeGame()
        {
            mIsGameOn = true;
            if (_countDownTimer != null) { _countDownTimer.Resume(); }
        }

        protected void OnGameOver()
        {
            DoGameOver();
        }

        protected abstract void DoGameOver();

        /// <summary>
        /// Star i shows when the score reaches scoreTargets[i].
        /// </summary>
        protected void ShowActionsScreen(int score, float[] scoreTargets)
        {
            _gameOverActionsScreen.SetActive(true);
            for (int i = 0; i < _actionsScreenStars.Length; i++)
            {
                _actionsScreenStars[i].SetActive(i < scoreTargets.Length && score >= scoreTargets[i]);
            }
        }
    }
}
