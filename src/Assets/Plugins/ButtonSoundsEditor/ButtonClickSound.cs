/*
 * Plays ClickSound through SoundManager.inst when this GameObject is clicked. In Awake it hooks
 * into a Button's onClick and into an EventTrigger's PointerClick entry, for whichever of those
 * components is present.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelvoMex;

namespace Assets.Plugins.ButtonSoundsEditor
{
    public class ButtonClickSound : MonoBehaviour
    {
        public AudioClip ClickSound;

        public void Awake()
        {
            var button = GetComponent<Button>();

            if (button != null)
                button.onClick.AddListener(PlayClickSound);

            var trigger = GetComponent<EventTrigger>();

            if (trigger != null)
            {
                // Only a PointerClick entry that is already set up is used, and none is added;
                // SingleOrDefault throws if two such entries exist.
                var e = trigger.triggers.SingleOrDefault(a => a.eventID == EventTriggerType.PointerClick);

                if (e != null)
                    e.callback.AddListener(_ => PlayClickSound());
            }
        }
        private void PlayClickSound()
        {
            SoundManager.inst.Play2DSE(ClickSound, string.Empty, null, false, false, 1f, 0f);
        }
    }
}
