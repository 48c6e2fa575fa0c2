/*
 * Lists the user's letters as reusable rows and pays out a letter's reward when its row is tapped.
 * Start registers Refresh as the letter-change listener and hides the box. Init shows it and
 * rebuilds the list. GetReward claims a letter, launches icon-flight animations, and rebuilds the
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class LetterBox : MonoBehaviour, ILayerUI {
    [SerializeField] RectTransform layout;
    /// <summary>
    /// False while Refresh is running and before the first Refresh completes. GetReward ignores
    /// taps during that time.
    /// </summary>
    bool dirty = false;
    
    void Start () {
        IDatabase<UserDatabase>.inst.AddChangeLetterListener(Refresh);
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init() {
        gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh() {
        dirty = false;
        // When the box is hidden, only the letter icon is refreshed; the rows are rebuilt the next
        // time Init runs.
        if(gameObject.activeInHierarchy == true) {
            // Active children only; rows already handed back to the pool but still parented here
            // belong to the pool and are left alone.
            var elements = new List<LetterBoxElement>(layout.GetComponentsInChildren<LetterBoxElement>(false));
            var letters = IDatabase<UserDatabase>.inst.GetLetter();
            // Existing rows are reused in order and the pool supplies any extra rows. Each row's
            // id is its list index. With 5 rows and 3 letters, 3 rows are reused and 2 are
            // returned to the pool.
            for(int i = 0; i < letters.Count; i++) {
                LetterBoxElement element;
                if(elements.Count > 0) {
                    element = elements[0];
                    elements.RemoveAt(0);
                } else {
                    element = ObjectPoolManager.inst.GetNewObjectComponent<LetterBoxElement>("LetterBoxElement");
                }
                // False keeps the pooled row's local layout instead of preserving its world
                // position.
                element.transform.SetParent(layout, false);
                element.Init(i, this, letters[i]);
            }
            for(int i = 0; i < elements.Count; i++) {
                ObjectPoolManager.inst.Return(elements[i]);
            }
        }

        UI.inst.RefreshLetterIcon();
        dirty = true;
    }

    public void GetReward(LetterBoxElement element) {
        if(dirty == false) return;
        if(IDatabase<UserDatabase>.inst.TryGetLetterReward(element.id) == true) {
            var canvas = GetComponentInParent<Canvas>();
            // Plays one flying icon per unit, but stops after index 10. A quantity of 3 gives 3
            // icons, and 100 gives 11.
            for(var i = 0; i < element.letter.quantity; ++i) {
                var start = element.iconStartPos;
                // The middle control point is randomised so several icons spread out on their way
                // to the target.
                var middle = new Vector2(UnityEngine.Random.Range(-10f, 10f), start.y + UnityEngine.Random.Range(-4f, 4f));
                Vector3 end;
                var animation = ObjectPoolManager.inst.GetNewObjectComponent<UIItemMoveAnimation>("UIItemMoveAnimation");
                end = UI.inst.GetRewardTargetPosition(element.letter.kind, element.letter.key);
                animation.Init(element.sprite, canvas, element.image.rectTransform, start, end, middle, end + new Vector3(0, 4), Vector3.one * 0.5f, true, 0, true, 1.5f, null);
                if(i >= 10) break;
            }
            // Rebuilding after a claim re-indexes the rows, so the ids match the new letter list.
            Refresh();
        } else {
            // When the claim fails, an alert is shown and the list is left unchanged.
            UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform, (result) => {SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");}, UIStringKey.remote_record_letterbox_fail, UIStringKey.confirm);
        }
    }

    public void OnClose() {
        Close();
    }
    public void OnHideLayer() {
        Close();
    }
    void Close() {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }
}
