/*
 * Buff icon for queued boss cats that opens a detail list when clicked. Awake collects the detail
 * rows and the boss atlas. Update rewrites each row's remaining-time fill from the boss queue
 * every frame. OnRefresh runs on a click or a queue change and shows one row per queued boss,
 * hiding the rest. An area change closes the list and shows the icon only in the base camp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BossBuffElement : BuffElement {
    [SerializeField]
    public GameObject detailView;

    private BossBuffDetailElement[] elements;

    private SpriteAtlas atlas;

    private void Awake() {
        elements = detailView.GetComponentsInChildren<BossBuffDetailElement>(true);
        atlas = AtlasManager.GetGroup("SmallCatAtlasGroup", true).Find(CatGrade.Boss.ToString());
    }

    private void Start() {
        AreaManager.inst.AddChangeAreaListener(OnChangeArea);
        CatScheduleManager.inst.AddChangeBossQueueListener(OnRefresh);
    }

    private void Update() {
        List<BossCatData> datas = CatScheduleManager.inst.bossQueue;
        long utcNow = TimeManager.inst.utcNow.Ticks;
        for (int i = 0; i < elements.Length; i++) {
            if (datas.Count > i) {
                if (datas[i].expirationTicks <= utcNow) {
                    elements[i].progress = 0f;
                }
                else {
                    // Fill is the share of the window still left: with start 0, expiration 100 and
                    // now 25, progress is 1 - 25/100 = 0.75.
                    elements[i].progress = 1f - ((float)(utcNow - datas[i].startTicks) / (datas[i].expirationTicks - datas[i].startTicks));
                }
            }
        }
    }

    public override void OnPointerClick(PointerEventData eventData) {
        base.OnPointerClick(eventData);
        detailView.gameObject.SetActive(!detailView.gameObject.activeInHierarchy);
        OnRefresh();
    }
    private void OnChangeArea(AreaKind before, AreaKind after) {
        detailView.gameObject.SetActive(false);
        bool flag = after == AreaKind.BaseCamp;
        foreach (MaskableGraphic graphic in GetComponentsInChildren<MaskableGraphic>(true)) {
            graphic.enabled = flag;
        }
        // Taking the hidden icon out of layout stops it from reserving space among its sibling
        // elements.
        GetComponent<LayoutElement>().ignoreLayout = !flag;
    }

    private void OnRefresh() {
        // A closed list is not refreshed; the click handler toggles it before calling this, so
        // opening it fills the rows.
        if (!detailView.gameObject.activeInHierarchy) {
            return;
        }
        List<BossCatData> datas = CatScheduleManager.inst.bossQueue;
        for (int i = 0; i < elements.Length; i++) {
            if (datas.Count > i) {
                elements[i].gameObject.SetActive(true);
                elements[i].SetSprite(atlas.Find(datas[i].key + "_Small02"));
            }
            else {
                elements[i].gameObject.SetActive(false);
            }
        }
    }
}
