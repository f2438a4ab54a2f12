using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace com.valretia.utils
{
    /// <summary>
    /// Over _fadeTime an Image in the given colour goes from clear to opaque, or back for a fade in.
    /// </summary>
    public class ScreenFader : MonoBehaviour
    {
        public Color _successFadeColor = Color.white;
        public Color _failureFadeColor = Color.black;
        [SerializeField] private Image _fadeImage;
        [SerializeField] private float _fadeTime = 1.0f;

        public delegate void FadeDoneDelegate(bool isFadeIn);
        public event FadeDoneDelegate OnFadeDone;

        public void StartFade(bool isFadeIn, Color color)
        {
            _fadeImage.gameObject.SetActive(true);
            StartCoroutine(Fade(isFadeIn, color));
        }

        IEnumerator Fade(bool isFadeIn, Color color)
        {
            for (float time = 0.0f; time < _fadeTime; time += Time.deltaTime)
            {
                color.a = isFadeIn ? 1.0f - time / _fadeTime : time / _fadeTime;
                _fadeImage.color = color;
                yield return null;
            }

            color.a = isFadeIn ? 0.0f : 1.0f;
            _fadeImage.color = color;
            if (OnFadeDone != null) { OnFadeDone.Invoke(isFadeIn); }
        }
    }
}
