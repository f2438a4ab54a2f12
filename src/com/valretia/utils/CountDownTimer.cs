using UnityEngine;

namespace com.valretia.utils
{
    /// <summary>
    /// Counts _duration seconds down while running and tells its listeners once, at zero.
    /// </summary>
    public class CountDownTimer : MonoBehaviour
    {
        [SerializeField] private float _duration = 60.0f;
        private float mTimeLeft;
        private bool mIsRunning;

        public delegate void TimerEndDelegate();
        private TimerEndDelegate mOnTimerEnd;
        public event TimerEndDelegate pOnTimerEnd
        {
            add { mOnTimerEnd += value; }
            remove { mOnTimerEnd -= value; }
        }

        public float pTimeLeft { get { return mTimeLeft; } }

        void Update()
        {
            if (mIsRunning == false) { return; }

            mTimeLeft -= Time.deltaTime;
            if (mTimeLeft <= 0.0f)
            {
                mTimeLeft = 0.0f;
                mIsRunning = false;
                if (mOnTimerEnd != null) { mOnTimerEnd.Invoke(); }
            }
        }

        /// <summary>
        /// Full time, stopped.
        /// </summary>
        public void Reset()
        {
            mTimeLeft = _duration;
            mIsRunning = false;
        }

        public void StartTimer()
        {
            Reset();
            mIsRunning = true;
        }

        public void Pause()
        {
            mIsRunning = false;
        }

        /// <summary>
        /// Goes on from where it stopped, and a timer that has run out stays at zero.
        /// </summary>
        public void Resume()
        {
            mIsRunning = mTimeLeft > 0.0f;
        }
    }
}
