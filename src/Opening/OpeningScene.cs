/*
 * Base for the opening scenes, holding their scenario reader and the finished flag OpeningManager
 * waits on.
 */
using Scenario;
using UnityEngine;

namespace Opening
{
    /// <summary> 오프닝 씬 </summary>
    public abstract class OpeningScene : MonoBehaviour
    {
        public ScenarioReader reader;

        public CanvasGroup canvasGroup => GetComponent<CanvasGroup>();
        public bool finished { get; set; }
    }
}
