/*
 * Plays the second intro scene. It fades in over the manager's crossfade time and runs the
 * Opening02 scenario. It then shows the king and later the king-and-cat image while a separate
 * coroutine slowly enlarges the king. It stays active after setting finished; the king scene
 * deactivates it later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Opening
{
    public class OpeningScene02 : OpeningScene
    {
        [Header("왕을 스케일링할 부모")]
        public RectTransform kingParent;

        [Header("왕 이미지")]
        public Image king;

        [Header("왕이랑 고양이 이미지")]
        public Image kingAndCat;

        [Header("첫번째 대사 끝나고 다음 대사까지 잠깐 기다릴 시간")]
        public float waitTimeAfterFirstDialog = 2f;

        [Header("고양이 페이드인 시간")]
        public float imageFadeInTime = 2f;

        [Header("마지막 대사 후 잠깐 기다릴 시간")]
        public float waitTimeAfterLastDialog = 2f;

        [Header("왕 스케일링 타겟")]
        public float kingScalingValue = 1.5f;

        [Header("왕 스케일링 시간")]
        public float kingScalingDuration = 5f;

        private IEnumerator Start()
        {
            yield return new WaitForSecondsDuring(OpeningManager.inst.sceneCrossFadeTime, (w) =>
            {
                canvasGroup.alpha = w.passedRatio;
            });

            reader.Run();

            reader.ReadScenario("Opening02");
            reader.ProcessCommand();

            yield return new WaitForSeconds(0.5f);
            // Not awaited: scaling runs alongside the fades and dialogs and may still be going
            // when finished is set.
            StartCoroutine(ScaleKingCoroutine());

            yield return new WaitForSecondsDuring(imageFadeInTime, (w) =>
            {
                king.color = new Color(1f, 1f, 1f, w.passedRatio);
            });

            yield return new WaitWhile(() => reader.dialog.running);
            yield return new WaitForSeconds(waitTimeAfterFirstDialog);

            reader.ProcessCommand();

            yield return new WaitForSecondsDuring(imageFadeInTime, (w) =>
            {
                kingAndCat.color = new Color(1f, 1f, 1f, w.passedRatio);
            });

            // Only a fixed wait follows the image fade; the second dialog's end is not awaited
            // before finished is set.
            yield return new WaitForSeconds(waitTimeAfterLastDialog);

            finished = true;
        }

        private IEnumerator ScaleKingCoroutine()
        {
            var kingParentOrgScale = kingParent.localScale;

            yield return new WaitForSecondsDuring(kingScalingDuration, (w) =>
            {
                // Scales uniformly, z included: from (1,1,1) with kingScalingValue 1.5, a
                // passedRatio of 0.5 gives (1.25,1.25,1.25).
                kingParent.localScale = Vector3.Lerp(kingParentOrgScale, Vector3.one * kingScalingValue, w.passedRatio);
            });
        }
    }
}
