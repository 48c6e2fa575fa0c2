/*
 * Shows one cat's book detail page. Init reads the cat's record, the player's research count and
 * the book's level tables, then fills the labels, the gauge, the portrait and the level and bonus
 * rows. The arrow buttons call Init again with the neighbouring keys that the owning book list
 * reports, so key, beforeKey and nextKey are the only state kept between calls. The panel starts
 * hidden, and Close only deactivates it; nothing in this class activates it again.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BookDetailViewer : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private BookUI bookUI;

    [SerializeField]
    private Text nameLabel;

    [SerializeField]
    private Image image;

    [SerializeField]
    private SpriteChanger gradeImage;

    [SerializeField]
    private Text explain;

    [SerializeField]
    private Text count;

    [SerializeField]
    private Text currLevelText;

    [SerializeField]
    private Text nextLevelText;

    [SerializeField]
    private Text currBonus;

    [SerializeField]
    private Text nextBonus;

    [SerializeField]
    private Button leftButton;

    [SerializeField]
    private Button rightButton;

    [SerializeField]
    private Slider countGauge;

    /// <summary>
    /// Key of the cat on screen. Refresh reuses it, so Init must have run once before Refresh is
    /// called.
    /// </summary>
    private string key;

    private string beforeKey;

    private string nextKey;

    /// <summary>
    /// Snaps the panel onto its anchor and hides it until it is opened.
    /// </summary>
    private void Awake()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the whole page for key and plays the pop sound on every call, including arrow
    /// navigation and Refresh. The key must exist in the cat table, or the dictionary lookup
    /// throws.
    /// </summary>
    public void Init(string key)
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");

        BookDatabase bookDatabase = IDatabase<BookDatabase>.inst;
        UserDatabase userDatabase = IDatabase<UserDatabase>.inst;
        CatDatabase.CatInfo info = IDatabase<CatDatabase>.inst.cats[key];

        int researchCatcount = userDatabase.GetResearchCatCount(key);
        int catLevel = IDatabase<BookDatabase>.inst.GetCatLevel(key, researchCatcount);
        int maxLevel = bookDatabase.GetCatMaxLevel(key);

        this.key = info.key;
        this.beforeKey = bookUI.GetBeforeCatKeys(this.key);
        this.nextKey = bookUI.GetNextCatKeys(this.key);

        // A null or empty neighbour key marks the first or last entry, so that arrow is disabled.
        leftButton.interactable = !string.IsNullOrEmpty(beforeKey);
        rightButton.interactable = !string.IsNullOrEmpty(nextKey);

        nameLabel.text = info.name;
        explain.text = info.explain;
        gradeImage.Change((int)info.grade);

        int nextResearchCount = IDatabase<BookDatabase>.inst.GetDemandCatResearchCount(info.key, catLevel);

        // A result of -1 from the demand lookup is treated as having no further research target,
        // so the gauge is drawn full.
        if (nextResearchCount == -1)
        {
            count.text = UIStringKey.book_detail_view_research_count_max;
            countGauge.value = 1F;
        }
        else
        {
            count.text = string.Format(UIStringKey.book_detail_view_research_count, researchCatcount, nextResearchCount);
            // The gauge shows the fraction of the next target; for example, 3 researched of 5
            // needed gives 0.6.
            countGauge.value = researchCatcount == 0 ? 0F : (float)researchCatcount / (float)nextResearchCount;
        }

        SpriteAtlas groupByGrade = AtlasManager.GetGroup("BigCatAtlasGroup").Find(info.grade.ToString());

        image.sprite = groupByGrade.Find(info.key + "_Big02");

        // At or above the maximum level there is no next level, so the rows show the previous and
        // current levels instead of current and next. For example, with a max of 5 and level 5,
        // the rows show 4 and 5.
        if (maxLevel <= catLevel)
        {
            currLevelText.text = IDatabase<BookDatabase>.inst.GetLevelText(catLevel - 1);
            nextLevelText.text = IDatabase<BookDatabase>.inst.GetLevelText(catLevel);
            // The bonus ratio is multiplied by 100 before formatting, so 0.15 is shown as 15.
            currBonus.text = string.Format(UIStringKey.book_detail_view_damage, (IDatabase<BookDatabase>.inst.GetBonusRatio(this.key, catLevel - 1)) * 100D);
            nextBonus.text = string.Format(UIStringKey.book_detail_view_damage, (IDatabase<BookDatabase>.inst.GetBonusRatio(this.key, catLevel)) * 100D);
        }
        else
        {
            currLevelText.text = IDatabase<BookDatabase>.inst.GetLevelText(catLevel);
            nextLevelText.text = IDatabase<BookDatabase>.inst.GetLevelText(catLevel + 1);
            currBonus.text = string.Format(UIStringKey.book_detail_view_damage, (IDatabase<BookDatabase>.inst.GetBonusRatio(this.key, catLevel)) * 100D);
            nextBonus.text = string.Format(UIStringKey.book_detail_view_damage, (IDatabase<BookDatabase>.inst.GetBonusRatio(this.key, catLevel + 1)) * 100D);
        }
    }

    public void OnClose()
    {
        Close();
    }

    public void OnHideLayer()
    {
        Close();
    }

    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }

    public void OnLeft()
    {
        if (!string.IsNullOrEmpty(beforeKey))
            Init(beforeKey);
    }

    public void OnRight()
    {
        if (!string.IsNullOrEmpty(nextKey))
            Init(nextKey);
    }

    public void Refresh()
    {
        Init(key);
    }
}
