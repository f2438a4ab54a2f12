using UnityEngine;
using UnityEngine.UI;

namespace com.valretia.games.tilematchgame
{
    /// <summary>
    /// A desk slot. Its requester waits _patience seconds of game time, and is served when clicked
    /// while the form its request asks for is selected.
    /// </summary>
    public class RequestingNPC : MonoBehaviour
    {
        [SerializeField] private Image _costumeImage;
        [SerializeField] private Image _faceImage;
        [SerializeField] private Image _hairImage;
        [SerializeField] private Text _requestText;
        [SerializeField] private Button _button;
        [SerializeField] private float _patience = 10.0f;

        public delegate void RequesterLeftDelegate(RequestingNPC npc, bool isServed);
        private RequesterLeftDelegate mOnLeft;
        private TaskMgmtGameController mController;
        private TaskMgmtGameController.RequestData mRequest;
        private float mPatienceLeft;
        private bool mIsOccupied;

        public bool pIsOccupied { get { return mIsOccupied; } }

        void Start()
        {
            _button.onClick.AddListener(OnClicked);
        }

        void Update()
        {
            if (mIsOccupied == false || mController.pIsGameOn == false) { return; }

            mPatienceLeft -= Time.deltaTime;
            if (mPatienceLeft <= 0.0f) { mOnLeft(this, false); }
        }

        public void Show(TaskMgmtGameController controller, TaskMgmtGameController.RequestData request,
            Sprite costume, Sprite face, Sprite hair, RequesterLeftDelegate onLeft)
        {
            mController = controller;
            mRequest = request;
            mOnLeft = onLeft;
            _costumeImage.sprite = costume;
            _faceImage.sprite = face;
            _hairImage.sprite = hair;
            _requestText.text = request._requestQuery;
            mPatienceLeft = _patience;
            mIsOccupied = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            mIsOccupied = false;
            gameObject.SetActive(false);
        }

        void OnClicked()
        {
            // Another form, or none, leaves the requester waiting.
            if (mIsOccupied == true && mController.pSelectedForm == mRequest._formName)
            {
                mOnLeft(this, true);
            }
        }
    }
}
