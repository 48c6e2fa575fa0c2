/*
 * Plays the first intro scene once its object is activated. It fades in, starts the Opening01
 * scenario and fades in three portraits, then after the first dialog shows the legendary cat and
 * its animations. It signals OpeningManager through finished before fading itself out and
 * deactivating its object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Opening
{
    public class OpeningScene01 : OpeningScene
    {
        [Header("호환마마 이미지들 부모")]
        public RectTransform characterImgRoot;

        [Header("전설냥")]
        public CanvasGroup legendaryCatGroup;

        [Header("전설냥 집중선")]
        public CanvasGroup legendaryCatBackground;


        [Header("호환마마이미지 페이드 시간")]
        public float characterFadeTime = 1f;

        [Header("호환마마이미지 페이드 간격")]
        public float characterFadeInterval = 0.5f;

        [Header("첫번째 대사 끝나고 다음 대사까지 잠깐 기다릴 시간")]
        public float waitTimeAfterFirstDialog = 1.5f;

        [Header("전설냥 애니 끝나고 기다릴 시간")]
        public float waitTimeAfterLegendaryAnimation = 2f;

        private IEnumerator Start()
        {
            //페이드 인
            yield return new WaitForSecondsDuring(OpeningManager.inst.startFadeTime, (w) =>
            {
                canvasGroup.alpha = w.passedRatio;
            });

            reader.Run();

            //오프닝 시놉시스 읽는다.
            reader.ReadScenario("Opening01");
            reader.ProcessCommand();

            // Portraits are children 0, 1 and 2 of characterImgRoot, each needing an Image. With
            // the defaults (1 s fade, 0.5 s gap, 1 s, 0.5 s, 1 s), the third is fully shown 4 s
            // after the first begins.
            yield return new WaitForSecondsDuring(characterFadeTime, (w) =>
            {
                characterImgRoot.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, w.passedRatio);
            });

            yield return new WaitForSeconds(characterFadeInterval);
            yield return new WaitForSecondsDuring(characterFadeTime, (w) =>
            {
                characterImgRoot.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, w.passedRatio);
            });

            yield return new WaitForSeconds(characterFadeInterval);
            yield return new WaitForSecondsDuring(characterFadeTime, (w) =>
            {
                characterImgRoot.GetChild(2).GetComponent<Image>().color = new Color(1f, 1f, 1f, w.passedRatio);
            });

            // The dialog keeps running while the portraits fade; this waits for it to close before
            // the pause and the next command.
            yield return new WaitWhile(() => reader.dialog.running);
            yield return new WaitForSeconds(waitTimeAfterFirstDialog);

            // Set before ProcessCommand so the next dialog runs with the new value.
            reader.dialog.newLineWaitTime = 1f;
            reader.ProcessCommand();

            yield return new WaitForSecondsDuring(2f, (w) =>
            {
                legendaryCatGroup.alpha = w.passedRatio;
            });

            yield return new WaitWhile(() => reader.dialog.running);
            legendaryCatGroup.GetComponent<Animator>().enabled = true;

            foreach (var a in GetComponentsInChildren<OpeningCharacterAnimation>())
                a.Play();

            yield return new WaitForSeconds(waitTimeAfterLegendaryAnimation);

            // Set before the fade-out so OpeningManager activates scene02 while this scene is
            // still fading, giving a crossfade.
            finished = true;

            yield return new WaitForSecondsDuring(OpeningManager.inst.sceneCrossFadeTime, (w) =>
            {
                canvasGroup.alpha = 1f - w.passedRatio;
                // Multiplying by 1.2 brings the focus-line background to 0 when passedRatio
                // reaches about 0.83, ahead of the rest of the scene.
                legendaryCatBackground.alpha = 1f - w.passedRatio * 1.2f;
            });

            gameObject.SetActive(false);
        }
    }
}
