/*
 * Clickable mole that a slot shows and hides. A UI pointer click on a spawned mole raises
 * pOnMoleClicked with the mole. The slot reads the weight and the slot and game manager read the
 * score.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace com.valretia.games.whackamole
{
    public class Mole : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private int _clickScore = 1;
        [SerializeField] private int _weight = 1;        
        private bool mIsActive;

        public int pClickScore { get { return _clickScore; } }
        public int pWeight { get { return _weight; } }

        public delegate void MoleClickedDelegate(Mole clickedMole);
        private MoleClickedDelegate mOnMoleClicked;
        /// <summary>
        /// Outside code can only add or remove handlers; raising the event stays inside the mole.
        /// </summary>
        public event MoleClickedDelegate pOnMoleClicked
        {
            add { mOnMoleClicked += value; }
            remove { mOnMoleClicked -= value; }
        }

        public void OnMouseDown()
        {
        }

        public void Spawn()
        {
            gameObject.SetActive(true);
            mIsActive = true;
        }

        public void Hide()
        {
            mIsActive = false;
            gameObject.SetActive(false);            
        }

        public void OnPointerClick(PointerEventData pEvData)
        {
            if (mIsActive == true)
            {
                // The flag is cleared before raising the event, so one spawn reports at most one
                // click.
                mIsActive = false;
                if (mOnMoleClicked != null)
                {
                    mOnMoleClicked.Invoke(this);
                }
            }
        }
    }
}
