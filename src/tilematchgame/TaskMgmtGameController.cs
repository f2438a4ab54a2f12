/*
 * Runs a timed request game. After a start delay, and then at a fixed interval, a request is drawn
 * from a pool and shown by a randomly dressed NPC in a free slot. The player picks a form with the
 * form buttons, and pSelectedForm exposes that choice. Each NPC reports back through
 * OnRequesterLeft: a failure costs a life and the last life ends the game, while a success clears
 * the selected form. Game over shows the action screen or the lose screen, after an optional fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace com.valretia.games.tilematchgame
{
    public class TaskMgmtGameController : com.valretia.utils.GameControllerBase
    {    
        /// <summary>
        /// One entry of the request pool; when _useGender is set, the NPC's sprites come from
        /// _gender's group instead of a random one.
        /// </summary>
        [System.Serializable]
        public class RequestData
        {
            public string _requestQuery;
            public bool _useGender;
            public com.valretia.data.Gender _gender;
            public string _formName;
        };
    
        [Header("Task mgmt game")]
        [SerializeField] private float _spawnMaxWaitTime = 3.0f;
        [SerializeField] private float _spawnStartWaitTime = 2.0f;    
        [SerializeField] private Sprite[] _faces;
        [SerializeField] private Sprite[] _costumes;
        [SerializeField] private Sprite[] _hair;
        [SerializeField] private RequestingNPC[] _requestingNPCSlots;
        [SerializeField] private RequestData[] _requests;
        [SerializeField] private Button[] _formButtons;
        [SerializeField] private float[] _scoreTargets;
        [SerializeField] private com.valretia.ecigame.ui.UILives _lives;
        [SerializeField] private com.valretia.utils.ScreenFader _screenFader;
        private float mCurrSpawnWaitTime;
        private List<RequestData> mUnusedRequests = new List<RequestData>();        
        private Button mSelectedForm;
        private float mCurrWaitTimeRemaining;
        private int mCurrentRequester;

        /// <summary>
        /// Drops the first three characters of the selected button's GameObject name, so a button
        /// named "BtnA" yields "A". Null means nothing is selected, and a name shorter than three
        /// characters throws.
        /// </summary>
        public string pSelectedForm { get { return mSelectedForm != null ? mSelectedForm.name.Substring(3) : null; } }

        /// <summary>
        /// A game over counts as won whenever at least one life is left.
        /// </summary>
        protected override bool pIsGameWon
        {
            get { return _lives.pNumLivesLeft > 0; }
        }

        public bool pIsGameOn { get { return mIsGameOn; } }

        public override void Start()
        {
            base.Start();

            for (int i = 0; i < _requestingNPCSlots.Length; i++)
            {
                _requestingNPCSlots[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < _formButtons.Length; i++)
            {
                // The loop variable is copied because a lambda capturing i itself would see its
                // final value, and every button would pass the same index.
                int idx = i;
                _formButtons[i].onClick.AddListener(() => { SelectForm(idx); });
            }

            mCurrentRequester = 0;
            mUnusedRequests.Clear();
            mUnusedRequests.AddRange(_requests);
        }    

        public void Update()
        {
            if (mIsGameOn == false) { return; }

            // Counts down only while the game is on; each spawn attempt restarts the countdown,
            // whether or not a slot was free.
            mCurrWaitTimeRemaining -= Time.deltaTime;
            if (mCurrWaitTimeRemaining <= 0.0f)
            {
                SpawnNextRequester();                
            }
        }

        public override void StartGame()
        {
            // The first requester waits _spawnStartWaitTime and later ones wait _spawnMaxWaitTime;
            // mCurrSpawnWaitTime is assigned only here.
            mCurrSpawnWaitTime = _spawnMaxWaitTime;
            _lives.Reset();
            mCurrWaitTimeRemaining = _spawnStartWaitTime;
            base.StartGame();
            mUnusedRequests.Clear();
            mUnusedRequests.AddRange(_requests);            
        }

        void RandomizeIndices(List<int> indices)
        {
            for (int i = 0; i < indices.Count; i++)
            {
                int idx0 = Random.Range(0, indices.Count);
                int idx1 = Random.Range(0, indices.Count);
                
                int temp = indices[idx0];
                indices[idx0] = indices[idx1];
                indices[idx1] = temp;
            }
        }

        void SpawnNextRequester()
        {
            // Requests are drawn without replacement, so each appears once before the emptied pool
            // is refilled with all of them.
            if(mUnusedRequests.Count <= 0) { mUnusedRequests.AddRange(_requests); }
            
            mCurrWaitTimeRemaining = mCurrSpawnWaitTime;

            int unusedReqIdx = Random.Range(0, mUnusedRequests.Count);
            RequestData nextRequest = mUnusedRequests[unusedReqIdx];

            // Integer Random.Range excludes the upper bound, so the random gender is 0, 1 or 2.
            int gender = Random.Range(0, 3);
            if (nextRequest._useGender == true)
            {
                gender = (int)nextRequest._gender;
            }

            // Each sprite array holds groups of three per gender. Gender 1 with variant 2 gives
            // index 5, so the arrays need three entries for every gender value used.
            int face = (3 * gender) + Random.Range(0, 3);
            int hair = (3 * gender) + Random.Range(0, 3);
            int costume = (3 * gender) + Random.Range(0, 3);


            List<int> availableSpace = new List<int>();
            for (int i = 0; i < _requestingNPCSlots.Length; i++)
            {
                if (_requestingNPCSlots[i].pIsOccupied == false) { availableSpace.Add(i); }
            }            

            // With every slot occupied nothing is shown, and the request stays in the pool for the
            // next attempt one full wait later.
            if (availableSpace.Count > 0)
            {
                int index = Random.Range(0, availableSpace.Count);
                _requestingNPCSlots[availableSpace[index]].Show(this, 
                    nextRequest, _costumes[costume], _faces[face], _hair[hair], OnRequesterLeft);
                mUnusedRequests.RemoveAt(unusedReqIdx);
            }
        }


        /// <summary>
        /// Callback given to each NPC's Show. The NPC is hidden after either outcome, and a failure
        /// that takes the last life calls DoGameOver.
        /// </summary>
        void OnRequesterLeft(RequestingNPC npc, bool success)
        {
            if (success == false)
            {
                _lives.RemoveLife();
                if (_lives.pIsLifeLeft == false)
                {
                    DoGameOver();
                }
            }
            else
            {
                DeselectAllForms();
            }

            npc.Hide();
        }

        void OnSuccessScreenFadeDone(bool isFadeIn)
        {
            // The handler unsubscribes itself so a later fade on the same fader doesn't show the
            // results again.
            _screenFader.OnFadeDone -= OnSuccessScreenFadeDone;

            ShowActionsScreen(_lives.pNumLivesLeft, _scoreTargets);            
        }

        void OnFailureScreenFadeDone(bool isFadeIn)
        {
            _screenFader.OnFadeDone -= OnFailureScreenFadeDone;
            _gameOverLoseScreen.gameObject.SetActive(true);            
        }

        /// <summary>
        /// Pauses and clears mIsGameOn so Update stops spawning. Without a fader the result screen
        /// appears at once.
        /// </summary>
        protected override void DoGameOver()
        {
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
                    ShowActionsScreen(_lives.pNumLivesLeft, _scoreTargets);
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

        void SelectForm(int idx)
        {
            DeselectAllForms();


            mSelectedForm = _formButtons[idx];
            // Each form button needs a child named ImgHighlight; otherwise Find returns null and
            // SetActive throws.
            Transform highlight = _formButtons[idx].transform.Find("ImgHighlight");
                highlight.gameObject.SetActive(true);
        }

        void DeselectAllForms()
        {
            // Clears the selection along with every highlight, so pSelectedForm returns null
            // afterwards.
            mSelectedForm = null;
            for (int i = 0; i < _formButtons.Length; i++)
            {
                Transform highlight = _formButtons[i].transform.Find("ImgHighlight");
                highlight.gameObject.SetActive(false);
            }
        }
    }
}
