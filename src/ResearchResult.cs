/*
 * Popup that announces a research result with the cat's image, grade frame, name, level, rewards
 * and explanation. Init fills it, stores a close callback, shows it and plays a level-up sound.
 * Closing it by button or by hiding its layer plays another sound, runs the callback and hides the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResearchResult : MonoBehaviour, ILayerUI {
    public static ResearchResult inst { get; private set; }

    [SerializeField]
    private Image image;
    [SerializeField]
    private SpriteChanger gradeImage;
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private Image newImage;
    [SerializeField]
    private Text levelLabel;
    [SerializeField]
    private Text expLabel;
    [SerializeField]
    private Text moneyLabel;
    [SerializeField]
    private Text explainLabel;

    private UnityEngine.Events.UnityAction onClose;

    private void Awake() {
        inst = this;
        // It is centered on its anchor and hidden at startup, so it appears only through Init.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init(CatGrade grade, string name, Sprite sprite, bool isNew, int level, string explain, float prograssRatio, double exp, double money, UnityEngine.Events.UnityAction onClose) {
        image.sprite = sprite;
        newImage.gameObject.SetActive(isNew);
        nameLabel.text = name;
        levelLabel.text = string.Format("Lv {0}", level);
        expLabel.text = GameUtils.NumberToUnitString(exp);
        moneyLabel.text = GameUtils.NumberToUnitString(money);
        explainLabel.text = explain;
        // The grade's enum value is used as the frame index.
        gradeImage.Change((int)grade);
        this.onClose = onClose;
        gameObject.SetActive(true);
        SoundManager.inst.Play2DSE("Sound/Level Up 1", string.Empty, null, false, false, 1f, 0f);
    }

    public void OnClose() {
        Close();
    }

    public void OnHideLayer() {
        Close();
    }

    private void Close() {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0);
        // The callback runs before the popup hides, and it stays stored, so closing again calls it
        // again.
        if (onClose != null) {
            onClose();
        }
        gameObject.SetActive(false);
    }
}
