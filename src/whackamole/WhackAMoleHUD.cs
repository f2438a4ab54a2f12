/*
 * Shows the whack-a-mole correct and incorrect counts as text, setting both to 00 at start; a
 * missing text field is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.valretia.games.whackamole
{
    public class WhackAMoleHUD : com.valretia.ecigame.ui.GameHudBase
    {
        [SerializeField] private Text _correctScoreText;
        [SerializeField] private Text _incorrectScoreText;

        public override void Start()
        {
            Reset();
            base.Start();
        }

        public void Reset()
        {
            if(_correctScoreText != null) { _correctScoreText.text = "00"; }
            if(_incorrectScoreText != null) { _incorrectScoreText.text = "00"; }
        }

        public void SetCorrectScore(int score)
        {
            // The "00" format pads to at least two digits: 7 becomes 07, while 123 stays 123.
            if (_correctScoreText != null) { _correctScoreText.text = score.ToString("00"); }
        }

        public void SetIncorrectScore(int score)
        {
            if (_incorrectScoreText != null) { _incorrectScoreText.text = score.ToString("00"); }
        }
    }
}
