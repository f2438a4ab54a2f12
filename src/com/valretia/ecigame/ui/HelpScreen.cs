/*
 * A help panel that Show makes visible; its close button hides it and then notifies any
 * pOnDialogClosed subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.valretia.ecigame.ui
{
    public class HelpScreen : MonoBehaviour
    {
        [SerializeField] protected Button _btnClose;
        public Button pCloseButton => _btnClose;

        public delegate void DialogClosedDelegate();
        private DialogClosedDelegate mOnDialogClosed;
        public event DialogClosedDelegate pOnDialogClosed
        {
            add => mOnDialogClosed += value;
            remove => mOnDialogClosed -= value;
        }

        public virtual void Start()
        {
            // This is registered in Start, so the button does nothing until Start runs, and
            // subscribers are called after the panel is already inactive.
            _btnClose.onClick.AddListener(() => {
                gameObject.SetActive(false);
                mOnDialogClosed?.Invoke();
            });
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
