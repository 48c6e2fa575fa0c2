/*
 * Drives the opening sequence and then loads the Game scene. Start runs OpeningCoroutine, which
 * fades the background and plays scene01 and scene02; TitleCoroutine then shows the main
 * illustration and the king scene behind the frontPanel cover. SkipCoroutine runs beside the intro
 * and watches skipState, which each OnNextSkipState call moves one step. When skipState reaches
 * Skip, it stops the main coroutine, fades the cover in and loads Game. The scene scripts read
 * timings, the background and each other through the static inst.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using IgaworksUnityAOS;

namespace Opening
{
    public class OpeningManager : MonoBehaviour, IPointerClickHandler
    {
        /// <summary> 현재 오프닝매니저 인스턴스 </summary>
        public static OpeningManager inst { get; private set; }

        [Header("Background Image")]
        public Image bg;

        [Header("첫번째 씬")]
        public OpeningScene01 scene01;

        [Header("두번째 씬")]
        public OpeningScene02 scene02;

        [Header("메인 일러스트")]
        public MainIllust mainIllust;

        [Header("메인 일러스트")]
        public OpeningScene_King kingScene;

        [Header("씬 전환 패널")]
        public CanvasGroup frontPanel;

        [Header("스킵 패널")]
        public CanvasGroup skipPanel;

        [Header("스킵할때 띄울 텍스트")]
        public GameObject skipText;

        [Header("배경화면 페이드 전까지 잠시 대기 시간시간")]
        public float startWaitTime = 2f;

        [Header("배경화면 페이드 시간")]
        public float startFadeTime = 2f;

        [Header("배경화면 페이드 색")]
        public Color startFadeTargetColor = new Color(0.30f, 0.30f, 0.30f);

        [Header("화면 전환 시간")]
        public float sceneCrossFadeTime = 3f;

        [Header("타이틀 로고 화면으로 넘어가는 페이드아웃 시간")]
        public float toTitleCrossFadeTime = 2f;

        [Header("Skip으로 넘어가는 페이드아웃 시간")]
        public float skipCrossFadeTime = 1f;

        /// <summary> 첫실행 유무 </summary>
        public static bool isFirstPlay
        {
            // PlayerPrefs returns the default 1 when the key is missing, so this is true until
            // Awake first stores 0.
            get => PlayerPrefs.GetInt("FirstPlay", 1) == 1;
            private set => PlayerPrefs.SetInt("FirstPlay", value ? 1 : 0);
        }

        /// <summary> 메인 코루틴 </summary>
        private Coroutine mainCo { get; set; }
        /// <summary> 스킵 코루틴 </summary>
        private Coroutine skipCo { get; set; }

        /// <summary> 오프닝 스킵 상태 </summary>
        public SkipState skipState { get; set; }

        private void Awake()
        {
            FirebaseManager.SetScreen("opening");

            inst = this;

            isFirstPlay = false;
        }

        private void OnDestroy()
        {
            inst = null;
        }

        private void Start()
        {
            mainCo = StartCoroutine(OpeningCoroutine());
        }

        /// <summary>
        /// Each scene is started by activating its object and awaited through its finished flag;
        /// control then passes to TitleCoroutine through mainCo.
        /// </summary>
        private IEnumerator OpeningCoroutine()
        {
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("StartOpening");

            // 배경이미지 머테리얼 복제(오프닝 다시볼시 머테리얼 수정된상태로 불러와짐)
            bg.material = Instantiate(bg.material);
            bg.material.SetFloat("_EffectAmount", 0);

            //스킵 코루틴 시작
            skipCo = StartCoroutine(SkipCoroutine());

            bg.color = Color.black;
            yield return new WaitForSecondsDuring(1f, (w) =>
            {
                bg.color = Color.Lerp(Color.black, Color.white, w.passedRatio);
            });

            yield return new WaitForSeconds(startWaitTime);

            SoundManager.inst.CrossFadeBGM("Sound/carnival-of-magic-version-a-60secs", true, 2f);
            // CrossFadeColor tints the image's CanvasRenderer toward the grey target while the
            // loop below ramps the shader effect over the same time; useAlpha is false, so alpha
            // is left alone.
            bg.CrossFadeColor(startFadeTargetColor, startFadeTime, false, false);
            yield return new WaitForSecondsDuring(startFadeTime, (w) =>
            {
                bg.material.SetFloat("_EffectAmount", w.passedRatio);
            });

            scene01.gameObject.SetActive(true);
            yield return new WaitUntil(() => scene01.finished);

            // Scene01 sets finished before its own fade-out, so scene02 fades in while scene01 is
            // still fading out.
            scene02.gameObject.SetActive(true);     
            // Once scene02 is done, a skip that has reached Skip but has not yet stopped this
            // coroutine makes it return, so TitleCoroutine never starts under the skip fade.
            yield return new WaitUntil(() => scene02.finished);

            //스킵 상태가 스킵 이상일때는 리턴.
            if (skipCo != null && skipState >= SkipState.Skip)
                yield break;

            //스킵코루틴 종료
            if (skipCo != null)
            {
                // After this the intro can no longer be skipped; further taps still raise
                // skipState, but this class does not act on them.
                StopCoroutine(skipCo);
                skipText.SetActive(false);

                //이펙트도 종료.
                skipPanel.gameObject.SetActive(false);

                skipCo = null;
            }

            mainCo = StartCoroutine(TitleCoroutine());
        }

        /// <summary>
        /// Uses frontPanel as a cover: alpha rises to hide a swap, the next object is activated
        /// underneath, and alpha falls to reveal it. This happens first for the main illustration,
        /// then for the king scene, before a last cover and the Game load.
        /// </summary>
        private IEnumerator TitleCoroutine()
        {
            //음악 멈춤
            SoundManager.inst.CrossFadeBGM(null, false, toTitleCrossFadeTime, 0f);
            yield return new WaitForSecondsDuring(toTitleCrossFadeTime, (w) =>
            {
                frontPanel.alpha = w.passedRatio;
            });

            mainIllust.gameObject.SetActive(true);
            SoundManager.inst.Play2DSEDelayed("Sound/300 logo", startDelay: 1f);
            yield return new WaitForSecondsDuring(2f, (w) =>
            {
                frontPanel.alpha = 1f - w.passedRatio;
            });

            yield return new WaitUntil(() => mainIllust.finished);

            yield return new WaitForSecondsDuring(1f, (w) =>
            {
                frontPanel.alpha = w.passedRatio;
            });
            mainIllust.startEventPanel.gameObject.SetActive(false);
            kingScene.gameObject.SetActive(true);

            yield return new WaitForSecondsDuring(1f, (w) =>
            {
                frontPanel.alpha = 1f - w.passedRatio;
            });

            yield return new WaitUntil(() => kingScene.finished);
            SoundManager.inst.CrossFadeBGM(null, false, 1f, 0f);
            yield return new WaitForSecondsDuring(1f, (w) =>
            {
                frontPanel.alpha = w.passedRatio;
            });

            mainCo = null;

            //게임 씬으로 넘어감
            SceneManager.inst.Load("Game");
        }

        private IEnumerator SkipCoroutine()
        {
            // The first tap shows the skip text, the second fades out and goes to the game.
            skipText.SetActive(false);
            yield return new WaitUntil(() => skipState >= SkipState.DisplayText);
            skipText.SetActive(true);
            yield return new WaitUntil(() => skipState >= SkipState.Skip);
            // mainCo is still OpeningCoroutine here, because this coroutine is stopped before
            // TitleCoroutine starts; the scenes' own coroutines keep running under the fade.
            StopCoroutine(mainCo);
            yield return new WaitForSecondsDuring(skipCrossFadeTime, (w) =>
            {
                frontPanel.alpha = w.passedRatio;
            });
            SceneManager.inst.Load("Game");
        }

        /// <summary> The skip panel's tap. </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            OnNextSkipState();
        }

        public void OnNextSkipState()
        {
            // Each call moves one state forward: None to DisplayText to Skip. Extra calls go past
            // Skip to undeclared values, which the >= checks still treat as Skip.
            skipState = (SkipState)((int)skipState + 1);
        }

        public enum SkipState
        {
            None,
            DisplayText,
            Skip,
        }
    }
}
