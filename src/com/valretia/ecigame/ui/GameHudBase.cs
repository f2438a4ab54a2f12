using UnityEngine;

namespace com.valretia.ecigame.ui
{
    public class GameHudBase : MonoBehaviour
    {
        public virtual void Start()
        {
        }
    }
}
