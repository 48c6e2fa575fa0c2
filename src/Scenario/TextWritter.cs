using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
    /// <summary>
    /// Types a dialogue line onto its Text one character at a time, pausing newLineWaitTime at
    /// each line break. running stays true until the whole line is shown.
    /// </summary>
    public class TextWritter : MonoBehaviour
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private float charWaitTime = 0.05f;

        public float newLineWaitTime = 0.5f;
        public bool running { get; private set; }

        private string fullText = string.Empty;

        public void ClearText()
        {
            StopAllCoroutines();
            running = false;
            fullText = string.Empty;
            text.text = string.Empty;
        }

        /// <summary>
        /// connect appends the line to the text shown; otherwise it replaces it.
        /// </summary>
        public void PrintText(string name, bool connect, string line, TextAnchor anchor, bool isEOF)
        {
            StopAllCoroutines();
            text.alignment = anchor;
            int start = connect ? fullText.Length : 0;
            fullText = (connect ? fullText : string.Empty) + line;
            StartCoroutine(Write(start));
        }

        public void PrintAllText()
        {
            StopAllCoroutines();
            text.text = fullText;
            running = false;
        }

        private IEnumerator Write(int index)
        {
            running = true;
            while (index < fullText.Length)
            {
                char c = fullText[index++];
                text.text = fullText.Substring(0, index);
                yield return new WaitForSeconds(c == '\n' ? newLineWaitTime : charWaitTime);
            }
            running = false;
        }
    }
}
