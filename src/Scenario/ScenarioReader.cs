/*
 * Plays a ScenarioNode through a TextWritter dialog, one command per ProcessCommand call, and
 * shows the dialog and trigger objects while it runs. Each Awake overwrites the static inst, so it
 * points to the most recently awakened reader. Commands are processed only after a scenario is
 * read and Run or DelayRun has set running. Stop hides the UI when hideWhenStopped is set and then
 * fires onStop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Scenario;

namespace Scenario
{
    [DisallowMultipleComponent]
    public class ScenarioReader : MonoBehaviour
    {

        public static ScenarioReader inst { get; private set; }
        public ScenarioNode scenarioNode { get; protected set; }
        public static string loadScenarioName;
        public bool running { get; protected set; }

        public GameObject trigger;
        public TextWritter dialog;
        public TextAnchor anchor = TextAnchor.UpperCenter;

        public UnityAction onStop;

        [Header("작동중이지 않을경우, UI를 숨길건지 여부")]
        public bool hideWhenStopped = true;

        void Awake()
        {
            inst = this;
        }

        public bool useable
        {
            get
            {
                return Useable();
            }
        }

        public void ReadScenario(string name)
        {
            scenarioNode = new ScenarioNode(name);
        }
        public void ReadXmlScenario(string xml)
        {
            scenarioNode = new ScenarioNode();
            scenarioNode.ReadXmlScenario(xml);
        }

        public void Run()
        {
            running = true;
            dialog.ClearText();
            dialog.gameObject.SetActive(true);
            trigger.gameObject.SetActive(true);
        }

        public void DelayRun(float time, bool autoProcess)
        {
            StartCoroutine(DelayRunUpdate(time, autoProcess));
        }

        IEnumerator DelayRunUpdate(float time, bool autoProcess)
        {
            dialog.ClearText();
            dialog.gameObject.SetActive(true);
            trigger.gameObject.SetActive(true);
            // The UI appears at once, but running becomes true only after the wait, so
            // ProcessCommand calls made during the delay are ignored.
            yield return new WaitForSeconds(time);
            running = true;
            if (autoProcess)
                ProcessCommand();
        }

        public void Stop()
        {
            if (hideWhenStopped)
            {
                dialog.gameObject.SetActive(false);
                trigger.gameObject.SetActive(false);
            }
            running = false;
            if (onStop != null)
                onStop();
            // onStop is cleared after it fires, so each assigned callback runs at most once, and a
            // handler assigned inside the callback is discarded too.
            onStop = null;
        }

        public void ProcessCommand()
        {
            if (!useable) return;

            Command command = scenarioNode.GetLine();
            // Asking for a command past the last one stops the reader instead of printing.
            if (command == null)
            {
                Stop();
                return;
            }

            // "connect" follows ToBool's rules, so any value other than y, yes or true counts as
            // false.
            bool connect = SSConverter.ToBool(command.GetAttribute("connect"));

            // EOF is read after GetLine has advanced, so it is true when the command being printed
            // is the last one.
            dialog.PrintText(string.Empty, connect, command.convertData, anchor, scenarioNode.EOF);
        }

        public virtual bool Useable()
        {
            if (!running) return false;
            if (scenarioNode == null) return false;
            // While text is still being typed, a call finishes the text at once and is used up by
            // that. The next call then moves on to the following command.
            if (dialog.running)
            {
                dialog.PrintAllText();
                return false;
            }

            return true;
        }
    }
}
