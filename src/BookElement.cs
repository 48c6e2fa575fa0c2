/*
 * One cell of the cat book grid. Init looks up the cat and caches its small sprite once. Refresh
 * shows that sprite and the grade badge only when the player has research on the cat, and clears
 * them otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookElement : MonoBehaviour
{
    [SerializeField]
    private SpriteChanger gradeImage;

    [SerializeField]
    private Image image;

    private Sprite catSprite;

    /// <summary>
    /// Locked cells ignore clicks; unlocked ones ask the nearest parent book list to open the
    /// detail view.
    /// </summary>
    public void OnClick()
    {
        if(researchCatLevel > 0)
            GetComponentInParent<BookUI>().ViewDetail(info.key);
    }

    public CatDatabase.CatInfo info { get; private set; }
    /// <summary>
    /// Holds the research count read from the user data.
    /// </summary>
    public int researchCatLevel { get; private set; }

    public void Init(string key)
    {
        info = IDatabase<CatDatabase>.inst.cats[key];

        SpriteAtlasGroup atlasGroup = AtlasManager.GetGroup("SmallCatAtlasGroup");

        SpriteAtlas atlas = atlasGroup.Find(info.grade.ToString());

        catSprite = atlas.Find(info.key + "_Small02");

        Refresh();
    }

    public void Refresh()
    {
        researchCatLevel = IDatabase<UserDatabase>.inst.GetResearchCatCount(info.key);

        if (researchCatLevel > 0)
        {
            image.overrideSprite = catSprite;
            gradeImage.gameObject.SetActive(true);
            gradeImage.Change((int)info.grade);
        }
        else
        {
            // A null override falls back to the Image's own sprite.
            image.overrideSprite = null;
            gradeImage.gameObject.SetActive(false);
        }
    }
}
