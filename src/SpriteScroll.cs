/*
 * Fills a field of sprite renderers with the player's current toy icon and active snack icons, and
 * keeps the sprites rising and spinning. Awake caches every SpriteRenderer under this object,
 * under useToySnack and under each entry of Lines, along with the databases and the two atlases.
 * OnEnable runs Init, so the icons are rebuilt each time the object is enabled. Init sets the toy
 * icon first, then puts one snack per line from line index 1 onward and places the lines through
 * SetLinePosition. Update calls MoveUpdate every frame, and it moves only the sprites array.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteScroll : MonoBehaviour
{

    /// <summary>
    /// Upward speed in local units per second, multiplied by TimeManager's deltaTime in MoveUpdate.
    /// </summary>
    [SerializeField] private float speed;
    [SerializeField] private Transform[] Lines;
    [SerializeField] private Transform useToySnack;
    private SpriteRenderer[] sprites;
    private SpriteRenderer[] fixedSprites;
    /// <summary>
    /// Holds one renderer array per entry of Lines, in the same order. Init indexes j from 0 to 5
    /// on every line from index 1, so those lines need at least six renderers.
    /// </summary>
    private List<SpriteRenderer[]> lineRenderers { get;  set; }
    private UnlockDatabase unlockDB { get; set; }
    private UserDatabase userDB { get; set; }
    private ItemDatabase itemDB { get; set; }
    float accumTime = 0;
    Vector3 screenWorldPosition;

    private SpriteAtlas snackAtlas { get; set; }
    private SpriteAtlas toyAtlas { get; set; }

    void Awake()
    {
        // Collects every SpriteRenderer under this object. Init gives all of them the toy icon,
        // and MoveUpdate moves only these.
        sprites = GetComponentsInChildren<SpriteRenderer>();
        fixedSprites = useToySnack.GetComponentsInChildren<SpriteRenderer>();
        unlockDB = IDatabase<UnlockDatabase>.inst;
        userDB = IDatabase<UserDatabase>.inst;
        itemDB = IDatabase<ItemDatabase>.inst;
        snackAtlas = AtlasManager.Get("ItemIconAtlas", true);
        toyAtlas = AtlasManager.Get("ToyAtlas", true);
        lineRenderers = new List<SpriteRenderer[]>();
        for (int i = 0; i < Lines.Length; i++)
            lineRenderers.Add(Lines[i].GetComponentsInChildren<SpriteRenderer>());
    }

    /// <summary>
    /// Unity runs Awake before this, so the cached arrays and databases are ready for Init.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        List<Sprite> activeSnacks = new List<Sprite>();

        // Collects the icon of each snack the user has active at the current UTC time, skipping
        // catnip. The icon is looked up in the snack atlas by the name of the snack key.
        for (int i = 0; i < itemDB.snack.Length; i++)
        {
            if (itemDB.snack[i].key == SnackKind.Snack_Catnip)
                continue;
            if (userDB.IsActiveSnack(itemDB.snack[i].key, TimeManager.inst.utcNow.Ticks))
                activeSnacks.Add(snackAtlas.Find(itemDB.snack[i].key.ToString()));
        }

        // The body never uses i, so every pass does the same work. An empty toy array leaves the
        // sprites as they were and goes straight on to the snack layout.
        for (int i = 0; i < itemDB.toy.Length; i++)
        {

            // With a toy level of at least 1, every sprite shows the current toy icon at scale
            // 0.39, and fixedSprites slot 0 copies it.
            if (userDB.GetCurrentToyLevel() >= 1)
            {
                for (int j = 0; j < sprites.Length; j++)
                {
                    sprites[j].sprite = AtlasManager.Get("ToyAtlas", true).Find(IDatabase<UserDatabase>.inst.GetCurrentToyKey());
                    sprites[j].transform.localScale = Vector3.one * 0.39f;
                }
                fixedSprites[0].sprite = sprites[0].sprite;

            }
            else
            {
                // With no toy, every scrolling and fixed sprite is cleared and Init stops, so no
                // snacks are laid out either.
                for (int j = 0; j < sprites.Length; j++)
                    sprites[j].sprite = null;

                for (int j = 0; j < fixedSprites.Length; j++)
                    fixedSprites[j].sprite = null;
                return;
            }

        }

        switch (activeSnacks.Count)
        {
            case 0:
                SetLinePosition(3);
                for (int i = 1; i < lineRenderers.Count; i++)
                {
                    if (i >= 3) {
                        for (int j = 0; j < 6; j++)
                            lineRenderers[i][j].sprite = null;
                    }
                } for (int i = 1; i < fixedSprites.Length; i++)
                    fixedSprites[i].sprite = null;
                break;
            case 1:
                SetLinePosition(3);
                for (int i = 1; i < lineRenderers.Count; i++)
                {
                    if (i >= 2)
                    {
                        for (int j = 0; j < 6; j++)
                        {
                            if (i == 2)
                            {
                                lineRenderers[i][j].sprite = activeSnacks[0];
                                lineRenderers[i][j].transform.localScale = Vector3.one * 0.8f;
                            }
                            else
                                lineRenderers[i][j].sprite = null;
                        }
                    }

                }

                fixedSprites[1].sprite = activeSnacks[0];
                for (int i = 2; i < fixedSprites.Length; i++)
                    fixedSprites[i].sprite = null;
                break;

            default:
                SetLinePosition(activeSnacks.Count + 1);
                for (int i = 1; i < lineRenderers.Count; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        if (i < activeSnacks.Count + 1)
                        {
                            lineRenderers[i][j].sprite = activeSnacks[i - 1];
                            lineRenderers[i][j].transform.localScale = Vector3.one * 0.8f;
                        }
                        else
                            lineRenderers[i][j].sprite = null;
                    }

                }

                for (int i = 1; i < fixedSprites.Length; i++)
                {
                    if (i < activeSnacks.Count + 1)
                        fixedSprites[i].sprite = activeSnacks[i - 1];
                    else
                        fixedSprites[i].sprite = null;
                }
                break;
        }
    }

    void Update()
    {
        MoveUpdate();
    }

    /// <summary>
    /// Places each line along x from a fixed table keyed by the number of lines, then scales by
    /// 0.895. The Vector2 converts to a Vector3 with z set to 0. Counts other than 4, 5 or 6 use
    /// the three-line table, and a line with no entry goes to the origin. For example, 5 puts the
    /// lines at x -6, -3, 0, 3 and 6, which becomes -5.37 to 5.37 after scaling.
    /// </summary>
    private void SetLinePosition(int line)
    {
        for (int i = 0; i < Lines.Length; i++)
        {
            Vector2 position = new Vector2();
            switch (line)
            {
                case 4:
                    if (i == 0)
                        position = new Vector2(-5.5f, 0);
                    if (i == 1)
                        position = new Vector2(-2f, 0);
                    if (i == 2)
                        position = new Vector2(2f, 0);
                    if (i == 3)
                        position = new Vector2(5.5f, 0);
                    break;
                case 5:
                    if (i == 0)
                        position = new Vector2(-6f, 0);
                    if (i == 1)
                        position = new Vector2(-3f, 0);
                    if (i == 2)
                        position = new Vector2(0f, 0);
                    if (i == 3)
                        position = new Vector2(3f, 0);
                    if (i == 4)
                        position = new Vector2(6f, 0);
                    break;
                case 6:
                    if (i == 0)
                        position = new Vector2(-6f, 0);
                    if (i == 1)
                        position = new Vector2(-4f, 0);
                    if (i == 2)
                        position = new Vector2(-1f, 0);
                    if (i == 3)
                        position = new Vector2(1f, 0);
                    if (i == 4)
                        position = new Vector2(4f, 0);
                    if (i == 5)
                        position = new Vector2(6f, 0);
                    break;

                default:
                    if (i == 0)
                        position = new Vector2(-5f, 0);
                    if (i == 1)
                        position = new Vector2(0f, 0);
                    if (i == 2)
                        position = new Vector2(5f, 0);
                    break;
            }
            Lines[i].localPosition = position * 0.895f;
        }

    }

    /// <summary>
    /// Each sprite rises by speed times deltaTime and turns back 7 degrees about z. The turn is a
    /// fixed amount per frame, not per second.
    /// </summary>
    private void MoveUpdate()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].transform.localPosition += Vector3.up * TimeManager.inst.deltaTime * speed;
            sprites[i].transform.localEulerAngles -= Vector3.forward * 7;
            // Once a sprite passes y 15 it wraps to y -15, keeps its x, and has its z set to 15.
            if (sprites[i].transform.localPosition.y > 15)
                sprites[i].transform.localPosition = new Vector3(sprites[i].transform.localPosition.x, -15, 15);
        }
    }
}
