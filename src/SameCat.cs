/*
 * A timed sorting minigame. A queue of cat images is judged at index 9: the player presses left
 * for cat kinds 0 or 2 and right for kinds 1 or 3. Init resets the cooldown, then Shuffle picks up
 * to four owned Common/Uncommon cat sprites, SetCats fills the queue with kinds 0 and 1, and
 * AddCat sets up the buttons and slot 0. StartGame then starts the timer and enables input. A
 * correct press shifts every cat one slot along, throws the removed cat off to that side, adds a
 * new cat at slot 0 and scores 10. A wrong press locks input for a short shake. From 30 and 60
 * correct answers a third and a fourth kind join if sprites exist, and ShowResult slides the
 * sorted cats in as an ending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SameCat : MiniGame
{
    [SerializeField] private Transform catsRoot;
    [SerializeField] private Transform clearCatsRoot;
    [SerializeField] private RectTransform endingCatsRoot;
    [SerializeField] private Button[] button;

    /// <summary>
    /// Keys of owned cats whose names start with 'C' or 'U', in shuffled order. The first four
    /// become selectCats.
    /// </summary>
    private List<string> researchCats;
    private Image[] cats { get; set; }
    private Image[] clearCats { get; set; }
    private Image[] endingCats { get; set; }
    private Image[] leftCatImage { get; set; }
    private Image[] rightCatImage { get; set; }
    /// <summary>
    /// One flag per clearCats image, true while that image is flying away. Update clears it once
    /// the image is off screen, so ClearCats can reuse it.
    /// </summary>
    private bool[] clear { get; set; }

    private LevelState lvState { get; set; }  //고양이 표시 수 레벨

    /// <summary>
    /// Kind index 0–3 for each slot in cats. Even kinds are sorted left and odd kinds right.
    /// </summary>
    private int[] catNumber { get; set; }

    /// <summary>
    /// True while BlockTime runs. Both check methods ignore presses while it is set.
    /// </summary>
    private bool block { get; set; }
    /// <summary>
    /// True while EndingCats runs, so ShowResult does not start a second copy.
    /// </summary>
    private bool end { get; set; }
    /// <summary>
    /// Four sprite slots, one per kind. Slots 0 and 2 belong to the left button and 1 and 3 to the
    /// right; a slot is null when too few cats are owned.
    /// </summary>
    private Sprite[] selectCats { get; set; }
    /// <summary>
    /// prevCatKind and currCatKind count the kinds in play, 2 to 4. AddCat compares them so the
    /// join sound plays only when the count changes.
    /// </summary>
    private int prevCatKind { get; set; }
    private int currCatKind { get; set; }
    public enum LevelState
    {
        Progress_First,    //2마리
        Progress_Second,   //3마리
        Progress_Third     //4마리
    }

    /// <summary>
    /// Caches the image arrays once. AddCat uses indices 0 to 2 of leftCatImage and rightCatImage,
    /// so each button's first child needs at least three Images. clear is sized to match clearCats.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        cats = catsRoot.GetComponentsInChildren<Image>();
        clearCats = clearCatsRoot.GetComponentsInChildren<Image>();
        endingCats = endingCatsRoot.GetComponentsInChildren<Image>();
        leftCatImage = button[0].transform.GetChild(0).GetComponentsInChildren<Image>();
        rightCatImage = button[1].transform.GetChild(0).GetComponentsInChildren<Image>();
        clear = new bool[clearCats.Length];

        catNumber = new int[cats.Length];
        selectCats = new Sprite[4];

        currCatKind = 0;
        playTime = IDatabase<MiniGameDatabase>.inst.miniGameTime[MiniGameKind.SameCat].playTime;
        for (int i = 0; i < catNumber.Length; i++)
        {
            // These starting kinds are replaced by SetCats whenever Init runs.
            catNumber[i] = UnityEngine.Random.Range(0, 2);
        }

        for (int i = 0; i < clearCats.Length; i++)
        {
            clearCats[i].gameObject.SetActive(false);
        }

        addCatsSpriteAtlas.Add(AtlasManager.GetGroup("SmallCatAtlasGroup").Find(CatGrade.Common.ToString()));
        addCatsSpriteAtlas.Add(AtlasManager.GetGroup("SmallCatAtlasGroup").Find(CatGrade.Uncommon.ToString()));
    }

    public override void Init()
    {
        base.Init();

        // The cooldown from the database, in seconds, is converted to ticks; for example, 60 s
        // becomes 600,000,000 ticks.
        miniDB.SetMinigameCoolDownTime(Define.SAME_CAT, miniDB.miniGameTime[MiniGameKind.SameCat].cooldownTime * TimeSpan.TicksPerSecond);

        // Shuffle must run first, because SetCats and AddCat both read selectCats.
        Shuffle();
        SetCats();
        AddCat();
        block = false;
        end = false;
        // Buttons stay disabled through any intro until StartGame enables them.
        SetButton(false);
    }

    protected override void Update()
    {
        base.Update();

        UpdateRemainingPlayTime();

        // Recycles thrown images. MoveCat sends them to y = -1500, and once there they go back to
        // (0, -615), are hidden and are marked free.
        for (int i = 0; i < clearCats.Length; i++)
        {
            if (clear[i])
            {
                if (clearCats[i].rectTransform.anchoredPosition.y <= -1500f)
                {
                    clear[i] = false;
                    clearCats[i].rectTransform.anchoredPosition = new Vector2(0, -615f);
                    clearCats[i].gameObject.SetActive(false);
                }
            }

        }
    }

    public override void StartGame()
    {
        base.StartGame();

        time = playTime;
        SetButton(true);
    }

    public override void ShowResult()
    {
        base.ShowResult();

        // The ending plays at most once at a time, and only if at least one cat was sorted this
        // round.
        if (!end && clearCatsKind.Count > 0)
        {
            StartCoroutine(EndingCats());
        }
    }

    private void SetButton(bool value)
    {
        for (int i = 0; i < button.Length; i++)
        {
            button[i].interactable = value;
        }
    }

    /// <summary>
    /// Builds researchCats from owned Common/Uncommon keys, mixes them, and turns the first four
    /// into sprites. The sprite is looked up by grade atlas and the key plus "_Small02". When fewer
    /// than two cats are owned, two default keys are appended; for example, one owned cat gives
    /// three entries. Slots past the list's end are set to null.
    /// </summary>
    private void Shuffle()
    {
        CatDatabase catDB = IDatabase<CatDatabase>.inst;
        researchCats = new List<string>();
        foreach (string key in catDB.cats.Keys)
        {
            int researchKindCount = IDatabase<UserDatabase>.inst.GetResearchCatCount(key);

            // Only keys whose first character is 'C' or 'U' are used; their grade selects the
            // atlas below.
            if (key[0] != 'C' && key[0] != 'U')
                continue;

            if (researchKindCount != 0)
            {
                researchCats.Add(key);
            }
        }

        if (researchCats.Count < 2)
        {
            Debug.LogError("도감에 고양이 없음");
            researchCats.Add("Common_Solid_Yellow");
            researchCats.Add("Common_Spot_Apricot");
        }

        // 20 swaps of random pairs mix the order. A pair can be the same index, which leaves the
        // list unchanged for that pass.
        for (int i = 0; i < 20; i++)
        {
            int randIndex1 = UnityEngine.Random.Range(0, researchCats.Count);
            int randIndex2 = UnityEngine.Random.Range(0, researchCats.Count);

            string temp = researchCats[randIndex1];

            researchCats[randIndex1] = researchCats[randIndex2];
            researchCats[randIndex2] = temp;
        }

        for (int i = 0; i < selectCats.Length; i++)
        {
            if (i < researchCats.Count)
            {
                SpriteAtlas atlas;
                CatDatabase.CatInfo catInfo = catDB.cats[researchCats[i]];
                atlas = AtlasManager.GetGroup("SmallCatAtlasGroup").Find(catInfo.grade.ToString());
                selectCats[i] = atlas.Find(researchCats[i] + "_Small02");
            }
            else
            {
                selectCats[i] = null;
            }
        }
    }

    /// <summary>
    /// Resets the board for a new round. Every slot gets kind 0 or 1, the ending is parked off
    /// screen and emptied, currCatKind returns to 2, and all thrown images are reset and hidden.
    /// </summary>
    private void SetCats()
    {
        for (int i = 0; i < catNumber.Length; i++)
        {
            catNumber[i] = UnityEngine.Random.Range(0, 2);

            if (catNumber[i] == 0)
            {
                cats[i].sprite = selectCats[0];
            }
            else
            {
                cats[i].sprite = selectCats[1];
            }
        }

        (cats[9].transform.parent.GetComponent<RectTransform>()).eulerAngles = Vector3.zero;
        // The ending root starts 2000 units below, and EndingCats slides it up to zero.
        endingCatsRoot.anchoredPosition = new Vector2(0f, -2000f);
        endingCatsRoot.gameObject.SetActive(false);
        // A fresh list per round, so the ending shows only the cats sorted in this round.
        clearCatsKind = new List<Sprite>();
        currCatKind = 2;

        for (int i = 0; i < endingCats.Length; i++)
        {
            endingCats[i].enabled = true;
        }

        for (int i = 0; i < clearCats.Length; i++)
        {
            clearCats[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -615f);
            clearCats[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Picks the level from correctAnswer and then sets up slot 0. Below 30 correct answers the
    /// level is First. From 30 to 59 it becomes Second only if a third sprite exists. From 60 it
    /// becomes Third only if a fourth exists; otherwise the earlier level is kept. For example, 45
    /// correct answers with only two owned cats stays at First.
    /// </summary>
    private void AddCat()
    {
        if (correctAnswer < 30)
            lvState = LevelState.Progress_First;
        else if (correctAnswer >= 30 && correctAnswer < 60)
        {
            if (selectCats[2] != null)
                lvState = LevelState.Progress_Second;
        }

        if (correctAnswer >= 60)
        {
            if (selectCats[3] != null)
                lvState = LevelState.Progress_Third;
        }

        //1. 보유하고 있는 고양이가 2마리일 때
        prevCatKind = currCatKind;
        // Second shows the left button as two icons: the kind-0 sprite moves to slot 1, kind 2
        // goes in slot 2, and slot 0 is hidden. Third does the same on the right with kind 3. The
        // right button keeps the single kind-1 icon set by First until then.
        switch (lvState)
        {
            case LevelState.Progress_First:
                currCatKind = 2;
                //고양이 표시
                leftCatImage[0].sprite = selectCats[0];
                rightCatImage[0].sprite = selectCats[1];

                leftCatImage[0].GetComponent<CanvasGroup>().alpha = 1f;
                rightCatImage[0].GetComponent<CanvasGroup>().alpha = 1f;
                for (int i = 1; i < 3; i++)
                {
                    leftCatImage[i].GetComponent<CanvasGroup>().alpha = 0f;
                    rightCatImage[i].GetComponent<CanvasGroup>().alpha = 0f;
                }
                break;

            case LevelState.Progress_Second:
                currCatKind = 3;
                if (currCatKind != prevCatKind)
                {
                    // Plays only on the call where the kind count first rises to 3, because later
                    // calls find prevCatKind already equal.
                    SoundManager.inst.Play2DSE("Sound/CatSound1_1");
                    prevCatKind = currCatKind;
                }
                leftCatImage[1].sprite = leftCatImage[0].sprite;
                leftCatImage[2].sprite = selectCats[2];

                leftCatImage[0].GetComponent<CanvasGroup>().alpha = 0f;
                for (int i = 1; i < 3; i++)
                {
                    leftCatImage[i].GetComponent<CanvasGroup>().alpha = 1f;
                }
                break;

            case LevelState.Progress_Third:
                currCatKind = 4;
                if (currCatKind != prevCatKind)
                {
                    SoundManager.inst.Play2DSE("Sound/CatSound1_1");
                    prevCatKind = currCatKind;
                }
                rightCatImage[1].sprite = rightCatImage[0].sprite;
                rightCatImage[2].sprite = selectCats[3];

                rightCatImage[0].GetComponent<CanvasGroup>().alpha = 0f;
                for (int i = 1; i < 3; i++)
                {
                    rightCatImage[i].GetComponent<CanvasGroup>().alpha = 1f;
                }
                break;
        }

        // The new slot-0 cat gets a random kind below currCatKind; with 3 kinds it can be 0, 1 or
        // 2. Its sprite comes from the matching selectCats slot.
        catNumber[0] = UnityEngine.Random.Range(0, currCatKind);
        if (catNumber[0] == 0)
        {
            cats[0].sprite = selectCats[0];
        }
        else if (catNumber[0] == 1)
        {
            cats[0].sprite = selectCats[1];
        }
        else if (catNumber[0] == 2)
        {
            cats[0].sprite = selectCats[2];
        }
        else
        {
            cats[0].sprite = selectCats[3];
        }
    }
    /// <summary>
    /// Correct when the judged cat is kind 0 or 2. The loop runs from the last slot down to 1,
    /// copying each slot from the one before it, so slot 0 is left free for AddCat. The last slot's
    /// sprite is passed to ClearCats before it is overwritten.
    /// </summary>
    public void OnCheckLeft()
    {
        if (state != MiniGameState.Progress)
            return;

        if (block)
            return;

        int leftIndex = catNumber[9];

        if (leftIndex == 0 || leftIndex == 2)
        {
            for (int i = cats.Length - 1; i > 0; i--)
            {
                if (i == cats.Length - 1)
                {
                    ClearCats(cats[i].sprite);
                }
                cats[i].sprite = cats[i - 1].sprite;
                catNumber[i] = catNumber[i - 1];
            }

            AddCat();
            SoundManager.inst.Play2DSE("Sound/Successful");
            // This is checked after AddCat, so on the answer that raises the level, the new layout
            // decides which icon flashes. From Second on, kind 0's icon sits in slot 1, hence the
            // +1; kind 2 gets no effect.
            if (lvState < LevelState.Progress_Second)
            {
                MiniGameUI.inst.ClearEffect(leftCatImage[leftIndex]);
            }

            else
            {
                if (leftIndex == 0)
                    MiniGameUI.inst.ClearEffect(leftCatImage[leftIndex + 1]);
            }

            // correctAnswer is increased after AddCat, so a new kind first appears with the cat
            // added on the 31st or the 61st correct answer.
            correctAnswer++;
            score += 10;
            MiniGameUI.inst.UpdateScore(score);
        }
        else
        {
            // A wrong press costs no score, only the BlockTime lockout.
            SoundManager.inst.Play2DSE("Sound/CartoonBoingHit");
            StartCoroutine(BlockTime());
        }


    }

    /// <summary>
    /// Correct when the judged cat is kind 1 or 3; the shifting works as in OnCheckLeft. Before
    /// Third, kind 1's icon is right slot 0, hence rightIndex − 1. In Third it moves to slot 1, and
    /// kind 3 gets no effect.
    /// </summary>
    public void OnCheckRight()
    {
        if (state != MiniGameState.Progress)
            return;

        if (block)
            return;

        int rightIndex = catNumber[9];

        if (rightIndex == 1 || rightIndex == 3)
        {
            for (int i = cats.Length - 1; i > 0; i--)
            {
                if (i == cats.Length - 1)
                {
                    // Passing false throws the removed cat to the right.
                    ClearCats(cats[i].sprite, false);
                }
                cats[i].sprite = cats[i - 1].sprite;
                catNumber[i] = catNumber[i - 1];
            }

            AddCat();
            SoundManager.inst.Play2DSE("Sound/Successful");
            if (lvState < LevelState.Progress_Third)
            {
                MiniGameUI.inst.ClearEffect(rightCatImage[rightIndex - 1]);
            }
            else
            {
                if (rightIndex == 1)
                    MiniGameUI.inst.ClearEffect(rightCatImage[rightIndex]);
            }

            correctAnswer++;
            score += 10;
            MiniGameUI.inst.UpdateScore(score);
        }
        else
        {
            SoundManager.inst.Play2DSE("Sound/CartoonBoingHit");
            StartCoroutine(BlockTime());
        }
    }

    /// <summary>
    /// Distinct sprites sorted this round; EndingCats draws the ending images from this list.
    /// </summary>
    List<Sprite> clearCatsKind = new List<Sprite>();
    List<SpriteAtlas> addCatsSpriteAtlas = new List<SpriteAtlas>();
    /// <summary>
    /// Records the sprite once, then takes the first free thrown image and launches it down-left,
    /// or down-right when left is false, over 0.5 s. If every image is still flying, none is
    /// launched but the sprite is still recorded.
    /// </summary>
    private void ClearCats(Sprite sprite, bool left = true)
    {
        if (!clearCatsKind.Contains(sprite))
        {
            clearCatsKind.Add(sprite);
        }

        for (int i = 0; i < clearCats.Length; i++)
        {
            if (clear[i])
                continue;
            clear[i] = true;
            clearCats[i].gameObject.SetActive(true);
            clearCats[i].sprite = sprite;
            if (left)
                StartCoroutine(MoveCat(clearCats[i].rectTransform, new Vector2(-1000f, -1500f), 0.5f));
            else
                StartCoroutine(MoveCat(clearCats[i].rectTransform, new Vector2(1000f, -1500f), 0.5f));
            break;
        }
    }

    /// <summary>
    /// Locks input, marks the judged cat as wrong and shakes its parent ±5° every 0.02 s. Each pass
    /// adds one TimeManager frame delta, and the loop ends when those deltas sum to 0.5. After that
    /// the rotation is zeroed and the lock and buttons are released.
    /// </summary>
    private IEnumerator BlockTime()
    {
        block = true;
        MiniGameUI.inst.WrongEffect(cats[9]);
        for (int i = 0; i < button.Length; i++)
        {
            button[i].interactable = false;
        }
        float accumTime = 0f;
        float angle = 5f;

        while (accumTime < 0.5f)
        {
            angle = (angle == 5f ? -5f : 5f);
            accumTime += TimeManager.inst.deltaTime;

            (cats[9].transform.parent.GetComponent<RectTransform>()).eulerAngles = new Vector3(0, 0, angle);

            yield return new WaitForSeconds(0.02f);
        }

        (cats[9].transform.parent.GetComponent<RectTransform>()).eulerAngles = Vector3.zero;

        block = false;
        for (int i = 0; i < button.Length; i++)
        {
            button[i].interactable = true;
        }
    }
    /// <summary>
    /// Lerps from the position at the start. Vector2.Lerp clamps t, so the frame where t passes 1
    /// places the image exactly on the target, and the loop then exits. With time 0.5, that happens
    /// just after 0.5 s of TimeManager time.
    /// </summary>
    private IEnumerator MoveCat(RectTransform tr, Vector2 targetPos, float time)
    {
        float accumTime = 0f;
        Vector2 prevPos = tr.anchoredPosition;

        while (true)
        {
            yield return null;
            accumTime += TimeManager.inst.deltaTime;

            float t = accumTime / time;

            tr.anchoredPosition = Vector2.Lerp(prevPos, targetPos, t);

            if (t > 1)
                break;
        }
    }

    /// <summary>
    /// Gives every ending image a random sprite from this round's sorted cats, using the count as
    /// the exclusive upper bound. It then slides the root from its current position toward zero.
    /// Because each step lerps from the current position with a growing t, the motion eases out.
    /// Once t reaches 1 after 2 s, Lerp lands exactly on zero.
    /// </summary>
    private IEnumerator EndingCats()
    {
        end = true;
        float accumTime = 0f;
        int catsIndex = clearCatsKind.Count;
        endingCatsRoot.gameObject.SetActive(true);
        for (int i = 0; i < endingCats.Length; i++)
        {
            // The count check keeps Random.Range from receiving an empty range when nothing was
            // sorted.
            if (clearCatsKind.Count > 0)
                endingCats[i].sprite = clearCatsKind[UnityEngine.Random.Range(0, catsIndex)];
        }

        while (true)
        {
            yield return null;
            accumTime += TimeManager.inst.deltaTime;
            float t = accumTime / 2f;

            endingCatsRoot.anchoredPosition = Vector2.Lerp(endingCatsRoot.anchoredPosition, Vector2.zero, t);

            if (t > 1)
                break;
        }
        end = false;
    }
}
