using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    /// <summary>
    /// Reveals the Text on the same object one character at a time, each time it is enabled or
    /// its text is set. The whole text shows after (length - 1) * delayBetweenChar +
    /// durationPerChar seconds, the wait CoverManager.AppearEpisodeTitle allows for.
    /// </summary>
    public class JuicedText : MonoBehaviour
    {
        // Time between the starts of two characters.
        public float delayBetweenChar = 0.05f;
        // Time one character takes to appear.
        public float durationPerChar = 0.2f;

        private Text _text;
        private string _fullText;
        private string _shownText;

        void OnEnable()
        {
            Reveal();
        }

        void OnDisable()
        {
            StopAllCoroutines();
            // A reveal cut short leaves the whole text behind.
            if (_text != null && _fullText != null)
                SetShownText(_fullText);
        }

        void Update()
        {
            // Text set from outside while shown starts a new reveal.
            if (_text != null && _text.text != _shownText)
                Reveal();
        }

        private void Reveal()
        {
            StopAllCoroutines();

            _text = GetComponent<Text>();
            if (_text == null)
                return;

            _fullText = _text.text ?? string.Empty;
            StartCoroutine(RevealCoroutine());
        }

        private IEnumerator RevealCoroutine()
        {
            SetShownText(string.Empty);
            if (_fullText.Length == 0)
                yield break;

            yield return YieldInstructionCache.WaitForSeconds(durationPerChar);

            for (int i = 1; i <= _fullText.Length; ++i)
            {
                SetShownText(_fullText.Substring(0, i));
                if (i < _fullText.Length)
                    yield return YieldInstructionCache.WaitForSeconds(delayBetweenChar);
            }
        }

        private void SetShownText(string text_)
        {
            _shownText = text_;
            _text.text = text_;
        }
    }
}
