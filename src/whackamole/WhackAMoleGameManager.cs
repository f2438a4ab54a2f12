/*
 * Drives a whack-a-mole round. Update spawns a mole into a random empty slot whenever the interval
 * elapses, and after every _waveMoleCount spawns shortens the interval down to _spawnIntervalMin.
 * It listens to every slot: clicking a non-positive-score mole or letting a positive-score one
 * escape costs a life, and correct and incorrect counts go to the HUD. Losing the last life calls
 * OnGameOver. DoGameOver pauses all slots and, after an optional fade, shows the actions screen
 * while lives remain and the lose screen otherwise.
 */
using UnityEngine;
using System;

namespace com.valretia.games.whackamole
{
    public class WhackAMoleGameManager : com.valretia.utils.GameControllerBase
    {        
        [SerializeField] private MoleSlot[] _slots;
        [SerializeField] private WhackAMoleHUD _hud;
        [SerializeField] private float[] _scoreTargets;
        [SerializeField] private com.valretia.ecigame.ui.UILives _livesPanel;
        [SerializeField] private AudioClip _incorrectClickAudio;

        [Header("Moles")]
        [SerializeField] private GameObject[] _molePrefabs;

        [Header("Waves and Intervals")]
        [SerializeField] private float _spawnIntervalMax = 5.0f;
        [SerializeField] private float _spawnIntervalMin = 0.5f;
        [SerializeField] private float _spawnIntervalReduction = 0.5f;
        [SerializeField] private int _waveMoleCount = 5;

        [SerializeField] private com.valretia.utils.ScreenFader _screenFader;

        private float mCurrentSpawnInterval;
        /// <summary>
        /// Spawns left in the current wave, refilled from _waveMoleCount.
        /// </summary>
        private float mCurrentWaveCount;
        private float mCurrentIntervalTime;
        private int mCorrectCount;
        private int mIncorrectCount;

        protected override bool pIsGameWon
        {
            get { return _livesPanel.pNumLivesLeft > 0; }
        }

        public override void Start()
        {            
            // Sets the pacing to the slowest interval and a full wave and zeroes the counters and
            // HUD before base.Start runs.
            Reset();
            base.Start();

            for(int i = 0; i < _slots.Length; i++)
            {
                // Slots raise these only after clearing their own current mole.
                _slots[i].pOnMoleClicked += OnMoleClicked;
                _slots[i].pOnSlotMissed += OnSlotMissed;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (mIsGameOn == false) { return; }

            if (mCurrentIntervalTime <= 0.0f)
            {
                Spawn();
                // A wave counts spawn attempts, so a tick with every slot busy still uses up one
                // of the wave's moles.
                mCurrentWaveCount--;
                mCurrentIntervalTime = mCurrentSpawnInterval;
            }

            mCurrentIntervalTime -= Time.deltaTime;
            // With defaults 5, 0.5 and 0.5 and a wave of 5: after five spawns the interval is 4.5,
            // then 4.0, and after nine waves it reaches 0.5 and stays.
            if (mCurrentWaveCount <= 0.0f)
            {
                mCurrentSpawnInterval -= _spawnIntervalReduction;
                mCurrentWaveCount = _waveMoleCount;
                if (mCurrentSpawnInterval < _spawnIntervalMin) { mCurrentSpawnInterval = _spawnIntervalMin; }
            }
        }

        public override void StartGame()
        {
            base.StartGame();
            // The first mole appears one full interval after the start, not at once.
            mCurrentIntervalTime = mCurrentSpawnInterval;
        }

        public void Reset()
        {            
            mCurrentWaveCount = _waveMoleCount;
            mCurrentSpawnInterval = _spawnIntervalMax;
            mCorrectCount = 0;
            mIncorrectCount = 0;
            _hud.Reset();
            if(_countDownTimer != null) { _countDownTimer.Reset(); }
        }

        public override void PauseGame()
        {
            // Pausing the slots freezes their hide timers, so no mole escapes while paused.
            base.PauseGame();
            for(int i = 0; i < _slots.Length; i++)
            {
                _slots[i].Pause();
            }
        }

        public override void ResumeGame()
        {
            base.ResumeGame();

            for (int i = 0; i < _slots.Length; i++)
            {
                _slots[i].Resume();
            }
        }

        protected void Spawn()
        {
            // Only slots without a current mole qualify; a slot whose mole is still visible during
            // its close delay already counts as empty.
            MoleSlot[] openSlots = Array.FindAll(_slots, s => s.pIsMoleSpawned == false);
            if (openSlots.Length > 0)
            {
                int index = UnityEngine.Random.Range(0, openSlots.Length);
                openSlots[index].SpawnMole();
            }
        }

        void OnSuccessScreenFadeDone(bool isFadeIn)
        {
            // Unsubscribes itself so later fades on the same fader don't reopen the results.
            _screenFader.OnFadeDone -= OnSuccessScreenFadeDone;

            ShowActionsScreen(_livesPanel.pNumLivesLeft, _scoreTargets);
        }

        void OnFailureScreenFadeDone(bool isFadeIn)
        {
            _screenFader.OnFadeDone -= OnFailureScreenFadeDone;
            _gameOverLoseScreen.gameObject.SetActive(true);
        }

        protected override void DoGameOver()
        {
            // Clearing mIsGameOn stops Update from spawning and makes both slot handlers ignore
            // later events.
            PauseGame();
            mIsGameOn = false;
            if (pIsGameWon == true)
            {
                if (_audioManager != null) { _audioManager.PlayGameSound(_actionStepsAudio); }

                if (_screenFader != null)
                {
                    _screenFader.OnFadeDone += OnSuccessScreenFadeDone;
                    _screenFader.StartFade(false, _screenFader._successFadeColor);
                }
                else
                {
                    ShowActionsScreen(_livesPanel.pNumLivesLeft, _scoreTargets);
                }
            }
            else
            {
                if (_audioManager != null) { _audioManager.PlayGameSound(_failureAudio); }

                if (_screenFader != null)
                {
                    _screenFader.OnFadeDone += OnFailureScreenFadeDone;
                    _screenFader.StartFade(false, _screenFader._failureFadeColor);
                }
                else
                {
                    _gameOverLoseScreen.gameObject.SetActive(true);
                }
            }
        }

        protected void OnMoleClicked(Mole mole)
        {
            if (mIsGameOn == false) { return; }

            // Clicking a mole with zero or negative score costs a life and counts as incorrect, while
            // a positive-score mole counts as correct.
            if (mole.pClickScore <= 0)
            {
                if (_audioManager != null) { _audioManager.PlayGameSound(_incorrectClickAudio); }
                _livesPanel.RemoveLife();
                // Pre-increment, so the HUD gets the new count: the first wrong click shows 01.
                _hud.SetIncorrectScore(++mIncorrectCount);
            }
            else
            {
                _hud.SetCorrectScore(++mCorrectCount);
            }

            // Checked after every click, though only a wrong click removes a life here.
            if (_livesPanel.pIsLifeLeft == false)
            {
                OnGameOver();
            }
        }

        protected void OnSlotMissed(Mole mole)
        {
            if (mIsGameOn == false) { return; }
            
            // Escaped moles with zero or negative score cost nothing.
            if (mole.pClickScore > 0)
            {
                if (_audioManager != null) { _audioManager.PlayGameSound(_incorrectClickAudio); }
                _livesPanel.RemoveLife();
            }

            if (_livesPanel.pIsLifeLeft == false)
            {
                OnGameOver();
            }
        }
    }
}
