/*
 * Info panel listing the player's rank and the bonus breakdowns for damage, research time,
 * experience and money. Active initializes once, which subscribes to status updates, then shows
 * the panel and refreshes it; later status updates refresh it only while it is visible. A slider
 * mirrors the scroll view's vertical position in LateUpdate and can also drive it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserStatusUI : InfoPanel
{
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private Text rankText;

    [SerializeField]
    private Text totalDamage;
    [SerializeField]
    private Text detailDamage;

    [SerializeField]
    private Text totalResearch;
    [SerializeField]
    private Text detailResearch;

    [SerializeField]
    private Text totalExp;
    [SerializeField]
    private Text detailExp;

    [SerializeField]
    private Text totalMoney;
    [SerializeField]
    private Text detailMoney;

    private bool initialized;
    public override InfoUI.ViewState panelName { get { return InfoUI.ViewState.Status; } }

    public override void Init()
    {
        // The initialized flag makes Active subscribe the listener only once.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        UserManager.inst.AddUpdateStatusListener(OnUpdateStatus);
        initialized = true;
    }

    public override void Active()
    {
        if(initialized == false)
        {
            Init();
        }
        gameObject.SetActive(true);
        Refresh();
    }

    public override void Inactive()
    {
        gameObject.SetActive(false);
    }

    private void Refresh()
    {
        // Without a CampManager nothing is refreshed and the texts keep their previous values.
        if(CampManager.inst == null)
        {
            return;
        }
        // The rank shows 0 when no AreaManager exists.
        rankText.text = string.Format(UIStringKey.status_rank, AreaManager.inst == null ? 0 : AreaManager.inst.campLevel);

        totalDamage.text = string.Format(UIStringKey.status_damage_1,
            GameUtils.NumberToUnitString(System.Math.Round(UserManager.inst.CalcDamage(true, true, true, true), 3)));
        // Placeholders 6 to 11 are labels for values 0, 1, 4, 5, 2 and 3. Ratios are shown plus
        // one as multipliers, so a book ratio of 0.25 shows as x1.25.
        detailDamage.text = string.Format("{6} +{0}\n{7} +{1}\n{8} +{4:0.00}\n{9} x{5:0.00}\n{10} x{2:0.00}\n{11} x{3:0.00}",
            GameUtils.NumberToUnitString(System.Math.Round(UserManager.inst.playerDamage)),
            GameUtils.NumberToUnitString(System.Math.Round(UserManager.inst.toyDamage)),
            UserManager.inst.bonusBookDamageRatio + 1d,
            UserManager.inst.bonusInteriorDamageRatio + 1d,
            GameUtils.NumberToUnitString(System.Math.Round(UserManager.inst.snackBonusDamage)),
            UserManager.inst.totemDamageRatio + 1d,
            UIStringKey.status_damage_default,
            UIStringKey.status_toy,
            UIStringKey.status_snack,
            UIStringKey.status_totem,
            UIStringKey.status_book,
            UIStringKey.status_interior);

        totalResearch.text = string.Format(UIStringKey.status_research, UserManager.inst.CalcResearchTime(IDatabase<CatDatabase>.inst.property.defaultResearchTime, true, true, true));
        // Three localized formats are joined into one format string, filled in order with the
        // default time, the snack bonus and the mastery bonus.
        detailResearch.text = string.Format(UIStringKey.status_research_default + UIStringKey.status_research_snack + UIStringKey.status_research_mastery,
            IDatabase<CatDatabase>.inst.property.defaultResearchTime,
            UserManager.inst.snackBonusResearchTime,
            Calculator.MasteryResearchTime.ResearchTimeUp(IDatabase<MasteryDatabase>.inst.GetCurrentLevel(MasteryKind.ResearchTime)));

        // The total is a percentage above 100: an experience bonus of 120 times a rare-cat
        // multiplier of 1.1 gives 132 - 100, shown as 32%.
        totalExp.text = string.Format(UIStringKey.status_exp + " {0:0.##}%", UserManager.inst.CalcExpBonus(100, true, true) * CampManager.inst.GetRareCatBuffBonus(BuffKind.ExpUp, Calculator.CalculateType.MultiplyAdd) - 100f);
        detailExp.text = string.Format("{3} x{0:0.00}\n{4} x{1:0.00}\n{5} x{2:0.00}",
            UserManager.inst.bonusInteriorExpRatio + 1d,
            UserManager.inst.snackBonusExpRatio + 1d,
            CampManager.inst.GetRareCatBuffBonus(BuffKind.ExpUp, Calculator.CalculateType.MultiplyAdd),
            UIStringKey.status_interior,
            UIStringKey.status_snack,
            UIStringKey.status_rarecat);

        // Money is computed the same way as experience, using the coin buff.
        totalMoney.text = string.Format(UIStringKey.status_money + " {0:0.##}%", UserManager.inst.CalcMoneyBonus(100, true, true) * CampManager.inst.GetRareCatBuffBonus(BuffKind.CoinUp, Calculator.CalculateType.MultiplyAdd) - 100f);
        detailMoney.text = string.Format("{3} x{0:0.00}\n{4} x{1:0.00}\n{5} x{2:0.00}",
            UserManager.inst.bonusInteriorMoneyRatio + 1d,
            UserManager.inst.snackBonusMoneyRatio + 1d,
            CampManager.inst.GetRareCatBuffBonus(BuffKind.CoinUp, Calculator.CalculateType.MultiplyAdd),
            UIStringKey.status_interior,
            UIStringKey.status_snack,
            UIStringKey.status_rarecat);
    }

    private void OnUpdateStatus()
    {
        // A hidden panel is refreshed the next time Active runs.
        if (gameObject.activeInHierarchy == true)
            Refresh();
    }
    private void LateUpdate()
    {
        // verticalNormalizedPosition is 1 at the top, so the slider is 0 at the top; a position of
        // 0.3 sets the slider to 0.7.
        slider.value = 1 - scrollRect.verticalNormalizedPosition;
    }

    public void OnScrollValueChanged()
    {
        // The inverse of LateUpdate: the slider's value is written back to the scroll position.
        scrollRect.verticalNormalizedPosition = 1f - slider.value;
    }
}
