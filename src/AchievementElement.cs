/*
 * Shows one achievement row: its level, count/goal, reward and progress bar, and lets the player
 * claim the reward once the goal is reached. Init stores the key and fills the row; after that,
 * Update polls the database count every frame and redraws when it changes. OnButtonClick levels
 * the achievement up, pays the reward, starts the flying-icon animation and then either plays star
 * effects at max level or animates the bar up from zero. The animationUpdate handle is shared
 * state: while it is set, both polling and clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Firebase.Analytics;

public class AchievementElement : MonoBehaviour {
    private AchievementDatabase db;

    private const float ANIMATION_TIME = 1.0f;

    [SerializeField]
    private Text textLabel;
    [SerializeField]
    private Text rewardLabel;
    [SerializeField]
    private Image rewardIcon;
    [SerializeField]
    private Button rewardButton;
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private Image barImage;
    [SerializeField]
    private SpriteChanger[] barChangers;

    private string key;
    /// <summary>
    /// Non-null only while AnimationUpdate runs; it is cleared at the end of that coroutine and in
    /// OnEnable.
    /// </summary>
    private Coroutine animationUpdate;
    private int goalCount,
        lastCount;

    /// <summary>
    /// Count over goal, e.g. 7/10 gives 0.7; it can pass 1 when the count exceeds the goal, so the
    /// bar always receives a clamped value.
    /// </summary>
    private float progress { get { return (float)lastCount / (float)goalCount; } }

    public void Init(AchievementUI ui, string key) {
        this.key = key;

        db = IDatabase<AchievementDatabase>.inst;
        Refresh();
        progressBar.value = Mathf.Clamp01(progress);
    }

    private void OnEnable() {
        // The key is empty until Init has run, so a first enable before Init skips the refresh.
        if (!string.IsNullOrEmpty(key)) {
            Refresh();
            progressBar.value = Mathf.Clamp01(progress);
        }
        // Deactivating the object stops its coroutines, so a handle left over from an interrupted
        // animation would otherwise block Update and clicks forever.
        animationUpdate = null;
    }

    private void Update() {
        if (animationUpdate != null) {
            return;
        }

        // Only a changed count triggers a redraw, which keeps the text and bar untouched on frames
        // where nothing moved.
        int newLastCount = db.GetAchievementGoalCount(key);
        if (lastCount != newLastCount) {
            lastCount = newLastCount;
            Refresh();
            progressBar.value = Mathf.Clamp01(progress);
        }
    }

    public void OnButtonClick() {
        if (animationUpdate != null) {
            return;
        }

        if (db.IsMaxLevel(key) == false) {
            // Read before LevelUp so the reward paid and animated belongs to the level just
            // completed, not the next one.
            var currentInfo = db.GetCurrentLevelInformation(key);

            FirebaseManager.LogEventAchievementComplete(key);

            db.LevelUp(key);

            IDatabase<UserDatabase>.inst.AccumMoney(currentInfo.rewardKind, currentInfo.rewardCnt);
            FirebaseManager.LogEventGetObject(ItemKind.Money, currentInfo.rewardKind.ToString(), currentInfo.rewardCnt, ItemGetPath.ach);

            StartCoroutine(RewardAnimation(currentInfo));

            // After LevelUp this reads the next level's goal, so progress is recomputed against
            // the new target.
            Refresh();

            if (db.IsMaxLevel(key)) {
                var ps = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("StarEffect");
                ps.transform.SetParent(transform, false);
                var pos = rewardIcon.rectTransform.position;
                pos.z = 0;
                ps.transform.position = pos;
                ps.Play();

                ps = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("StarEffect");
                ps.transform.SetParent(transform, false);
                pos = textLabel.rectTransform.position;
                pos.z = 0;
                ps.transform.position = pos;
                ps.Play();
            }
            else {
                // The bar restarts from empty and animates up to whatever count carries over into
                // the new level.
                progressBar.value = 0;
                barImage.color = Color.white;
                animationUpdate = StartCoroutine(AnimationUpdate());
            }
        }
    }

    private void Refresh() {
        AchievementDatabase.AchievementInfo currentInfo = db.GetCurrentLevelInformation(key);
        lastCount = db.GetAchievementGoalCount(key);
        goalCount = db.GetCurrentLevelInformation(key).goalCnt;

        if (db.IsMaxLevel(key)) {
            textLabel.text = string.Format("{0} <color=#FFD2D2FF>Lv {1}</color>", IDatabase<AchievementDatabase>.inst.GetExplainText(key), "Max");
            rewardIcon.enabled =
                rewardLabel.enabled = false;
            rewardButton.interactable = false;

            for (int i = 0; i < barChangers.Length; i++) {
                barChangers[i].Change(1);
            }
        }
        else {
            int currentLevel = db.GetLevel(key);
            textLabel.text = string.Format("{0} <color=#FFD2D2FF>Lv {1}</color> ({2}/{3})", IDatabase<AchievementDatabase>.inst.GetExplainText(key), currentLevel, db.GetAchievementGoalCount(key), currentInfo.goalCnt);
            // The claim button is enabled only once the count reaches the goal, e.g. 10 of 10 but
            // not 9 of 10.
            rewardButton.interactable = progress >= 1.0f;
            // 이미지 설정
            rewardIcon.enabled = true;
            rewardIcon.sprite = AtlasManager.Get("MoneyAtlas").Find(currentInfo.rewardKind.ToString());
            // 보상 젤리 양
            rewardLabel.enabled = true;
            rewardLabel.text = GameUtils.NumberToUnitString(currentInfo.rewardCnt);

            for (int i = 0; i < barChangers.Length; i++) {
                // Sprite index 1 marks a full bar and 0 an unfinished one.
                barChangers[i].Change(progress >= 1.0f ? 1 : 0);
            }
        }
    }

    // 슬라이드 변화애니
    private IEnumerator AnimationUpdate() {
        float deltaTime = 0;
        while (deltaTime < ANIMATION_TIME) {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime;
            // 진행도 업데이트
            progressBar.value = Mathf.Lerp(progressBar.value, Mathf.Clamp01(progress), deltaTime);

            // Reaching a full bar ends the animation early with a sound, full-bar sprites and a
            // star effect.
            if (progressBar.value >= 1.0f) {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1", string.Empty, null, false, false, 0.8f, 0f);

                for (int i = 0; i < barChangers.Length; i++) {
                    barChangers[i].Change(1);
                }

                var ps = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("StarEffect");
                ps.transform.SetParent(transform, false);
                var pos = rewardIcon.rectTransform.position;
                pos.z = 0;
                ps.transform.position = pos;
                ps.Play();
                break;
            }
        }
        // Snaps to the exact clamped progress, because Lerp can stop short of the target.
        progressBar.value = Mathf.Clamp01(progress);

        animationUpdate = null;
    }

    private IEnumerator RewardAnimation(AchievementDatabase.AchievementInfo info) {
        SpriteAtlas icon = AtlasManager.Get("ItemIconAtlas");

        Vector3 startPos = rewardIcon.rectTransform.position,
            targetPos = UI.inst.GetRewardTargetPosition(ItemKind.Money, info.rewardKind.ToString());
        Sprite sprite = icon.Find(info.rewardKind.ToString());

        for (int i = 0; i < info.rewardCnt; i++) {
            // X is a random value from -10 to 10 and Y lies within 4 units of the start height.
            Vector3 ctrlPos = new Vector2(UnityEngine.Random.Range(-10f, 10f), startPos.y + UnityEngine.Random.Range(-4f, 4f));
            var item = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
            item.Init(sprite, startPos, targetPos, ctrlPos, true);

            yield return new WaitForSeconds(0.07f);
            // The check comes after each spawn, so at most 11 icons fly (i = 0 to 10); a reward of
            // 3 spawns 3.
            if (i >= 10) {
                break;
            }
        }
    }
}
