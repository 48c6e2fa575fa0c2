/*
 * Plays the title reveal. After a 1 s pause it fades in the main logo, then the sub logo, then
 * enables the tap panel and fades in the start button. Each fade lasts 1 s, with 0.5 s gaps
 * between them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Opening
{
    public class MainIllust : OpeningScene, IPointerClickHandler
    {
        public CanvasGroup mainLogo;
        public CanvasGroup subLogo;
        public CanvasGroup startButton;
        public Image startEventPanel;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);

            // WaitForSecondsDuring calls this for its duration, and the alpha follows passedRatio.
            yield return new WaitForSecondsDuring(1f, (WaitForSecondsDuring w) => {
                mainLogo.alpha = w.passedRatio;
            });

            yield return new WaitForSeconds(0.5f);

            yield return new WaitForSecondsDuring(1f, (WaitForSecondsDuring w) => {
                subLogo.alpha = w.passedRatio;
            });

            yield return new WaitForSeconds(0.5f);

            // The panel is enabled before the button fades in, so a tap during the fade already
            // counts.
            startEventPanel.gameObject.SetActive(true);
            yield return new WaitForSecondsDuring(1f, (WaitForSecondsDuring w) => {
                startButton.alpha = w.passedRatio;
            });
        }

        /// <summary> A tap on the start panel, once it shows, ends the title. </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // With |= a tap made before the panel is active changes nothing, and once finished is
            // true it stays true.
            finished |= startEventPanel.gameObject.activeSelf;
        }
    }
}
