/*
 * Plays the last opening scene after the title. It resets the shared background, hides the earlier
 * scenes and the main illustration, switches the music and runs the Opening03 scenario. A helper
 * coroutine advances the scenario whenever the dialog stays closed, and finished is set once the
 * reader stops running.
 */
using System.Collections;
using UnityEngine;

namespace Opening
{
    public class OpeningScene_King : OpeningScene
    {
        /// <summary> 자동으로 스크립트 넘기기 코루틴 </summary>
        private Coroutine autoScriptCo { get; set; }

        private IEnumerator Start()
        {
            OpeningManager.inst.bg.material.SetFloat("_EffectAmount", 0);
            OpeningManager.inst.bg.color = Color.white;

            OpeningManager.inst.scene01.gameObject.SetActive(false);
            OpeningManager.inst.scene02.gameObject.SetActive(false);
            OpeningManager.inst.mainIllust.gameObject.SetActive(false);

            SoundManager.inst.CrossFadeBGM("Sound/royal waltz - loop", true, 2f);

            yield return new WaitForSeconds(2f);

            reader.Run();

            reader.ReadScenario("Opening03");
            reader.ProcessCommand();

            autoScriptCo = StartCoroutine(AutoScriptCoroutine());

            // The helper checks reader.running only between waits, so this stop ends it if it is
            // still inside a wait loop.
            yield return new WaitWhile(() => reader.running);

            //자동 진행코루틴 종료
            if(autoScriptCo != null)
            {
                StopCoroutine(autoScriptCo);
                autoScriptCo = null;
            }

            finished = true;
        }

        private IEnumerator AutoScriptCoroutine()
        {
            float waitTime = 2f;

            while (true)
            {
                yield return null;

                // 스크립트 끝나고 종료
                if (!reader.running)
                    break;

                //대화창 닫혀있으면 시간 계산
                if (!reader.dialog.running)
                {
                    float accumTime = 0f;
                    // The dialog must stay closed until more than 2 s of TimeManager time has
                    // accumulated. If it reopens first, nothing advances and the count restarts on
                    // the next closed frame.
                    while (accumTime <= waitTime)
                    {
                        yield return null;

                        if (reader.dialog.running)
                            break;

                        accumTime += TimeManager.inst.deltaTime;
                    }

                    //끝까지 대화창 닫혀있으면 다음 스크립트 진행
                    if (!reader.dialog.running)
                    {
                        reader.ProcessCommand();
                    }
                }
            }
    
            autoScriptCo = null;
        }
    }
}
