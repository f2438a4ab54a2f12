/*
 * Manages one hole: Start gathers the moles under _molesRoot, hides them and closes the slot.
 * SpawnMole opens the slot and shows a mole picked by weight; unclicked before its timer ends, it
 * is reported missed by HideMole. Either outcome clears the current mole, raises pOnMoleClicked or
 * pOnSlotMissed, and starts DelayedOpenSlot. Pause and Resume stop and restart the countdown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace com.valretia.games.whackamole
{
    public class MoleSlot : MonoBehaviour
    {
        /// <summary>
        /// Seconds a spawned mole stays up before it counts as missed.
        /// </summary>
        [SerializeField] private float _hideTimer;
        [SerializeField] private Transform _molesRoot;
        [SerializeField] private Transform _molePositionMarker;

        [SerializeField] private Image _closedImage;
        [SerializeField] private Image _openImage;

        [SerializeField] private float _slotOpenDelay = 1.0f;
        [SerializeField] private Animator _animator;
        [SerializeField] private string _lifeLostAnimName;
        [SerializeField] private string _badMoleClickedAnimName;
        [SerializeField] private string _goodMoleLeftAnimName;

        private Mole mCurrentMole;
        /// <summary>
        /// Counts down from _hideTimer while positive; a negative value marks expiry.
        /// </summary>
        private float mHideTimer;

        public delegate void MoleClickedDelegate(Mole clickedMole);
        private MoleClickedDelegate mOnMoleClicked;
        public event MoleClickedDelegate pOnMoleClicked
        {
            add { mOnMoleClicked += value; }
            remove { mOnMoleClicked -= value; }
        }

        public delegate void SlotMissedDelegate(Mole missedMole);
        private SlotMissedDelegate mOnSlotMissed;
        public event SlotMissedDelegate pOnSlotMissed
        {
            add { mOnSlotMissed += value; }
            remove { mOnSlotMissed -= value; }
        }

        private Mole[] mMoles;
        private bool mIsGameOn;
        /// <summary>
        /// Total of all mole weights, summed once in Start; the weighted draw stays below it.
        /// </summary>
        private int mWeightSum;

        public bool pIsMoleSpawned { get { return mCurrentMole != null; } }

        // Use this for initialization
        void Start()
        {
            mMoles = _molesRoot.GetComponentsInChildren<Mole>();
            for (int i = 0; i < mMoles.Length; i++)
            {
                mMoles[i].pOnMoleClicked += OnMoleClicked;
                mWeightSum += mMoles[i].pWeight;
                mMoles[i].Hide();
            }

            Resume();
            OpenSlot(false);
        }

        public void Pause()
        {
            mIsGameOn = false;
        }

        public void Resume()
        {
            mIsGameOn = true;
        }

        void Update()
        {
            if(mIsGameOn == false) { return; }

            // The hide check runs before the decrement, so a mole is hidden on the frame after the
            // timer first drops below zero.
            if (pIsMoleSpawned == true && mHideTimer < 0.0f)
            {
                HideMole();
            }

            if (mHideTimer > 0.0f)
            {
                mHideTimer -= Time.deltaTime;
            }
        }

        void OpenSlot(bool isOpen)
        {
            _closedImage.gameObject.SetActive(!isOpen);
            _openImage.gameObject.SetActive(isOpen);
        }

        [ContextMenu("Spawn Mole")]
        public void SpawnMole()
        {
            int rndm = SelectWeightedRandomMole();
            mCurrentMole = mMoles[rndm];
            OpenSlot(true);
            mCurrentMole.Spawn();
            mHideTimer = _hideTimer;            
        }

        int SelectWeightedRandomMole()
        {
            // Walks running weight sums: with weights 1 and 3 the total is 4, a draw of 0 picks
            // mole 0 and draws 1 to 3 pick mole 1.
            int rndm = Random.Range(0, mWeightSum);
            int weightSum = 0;
            for (int i = 0; i < mMoles.Length; i++)
            {
                weightSum += mMoles[i].pWeight;
                if (rndm < weightSum) { return i; }
            }

            return -1;
        }

        [ContextMenu("Hide Mole")]
        public void HideMole()
        {
            if (_animator != null) {
                // An escaping positive-score mole plays the life-lost animation; any other plays
                // the good-mole-left one.
                if (mCurrentMole.pClickScore > 0) { _animator.Play(_lifeLostAnimName); }
                else { _animator.Play(_goodMoleLeftAnimName); }
            }

            if (mOnSlotMissed != null) { mOnSlotMissed.Invoke(mCurrentMole); }

            // The mole goes to the coroutine before mCurrentMole is cleared, so it is hidden later
            // while the slot already counts as free.
            StartCoroutine(DelayedOpenSlot(mCurrentMole));
            mCurrentMole = null;            
            mHideTimer = 0.0f;
        }

        void OnMoleClicked(Mole mole)
        {
            // A mole that has escaped stays in sight until its delayed close, but is no longer
            // the slot's to click.
            if (mole != mCurrentMole) { return; }

            if (_animator != null)
            {
                // Clicking a positive-score mole plays the bad-mole-clicked animation, any other
                // plays the life-lost one.
                if (mCurrentMole.pClickScore > 0) { _animator.Play(_badMoleClickedAnimName); }
                else { _animator.Play(_lifeLostAnimName); }
            }
            // The slot is marked free before listeners hear of the click.
            mCurrentMole = null;           
            mHideTimer = 0.0f;
            if (mOnMoleClicked != null)
            {
                mOnMoleClicked.Invoke(mole);
            }

            StartCoroutine(DelayedOpenSlot(mole));
        }

        public IEnumerator DelayedOpenSlot(Mole mole)
        {
            // After the delay, the old mole is hidden and the slot closed unless SpawnMole has
            // filled it in the meantime.
            yield return new WaitForSeconds(_slotOpenDelay);
            // A mole spawned in the slot meanwhile stays up, and so does the open slot.
            if (mole != mCurrentMole) { mole.Hide(); }
            if (pIsMoleSpawned == false) { OpenSlot(false); }
        }
    }
}
