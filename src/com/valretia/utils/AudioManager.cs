using UnityEngine;

namespace com.valretia.utils
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField] private AudioSource _audioSource;

        public void PlayGameSound(AudioClip clip)
        {
            _audioSource.PlayOneShot(clip);
        }
    }
}
