/*
 * Runs a pair-matching round: cat slots are filled two at a time with the same cat and animation,
 * then shuffled under boxes. The boxes, back and cats arrays, read in child order, are parallel,
 * so one index names one box, its back and its cat. A first click reveals a cat, a second reveals
 * another and Check compares their sprites; DelayTime then scores or hides them, unlocks the
 * remaining boxes and ends play once every box is cleared. The score also drains 20 at a time as
 * time passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SameBox : MiniGame
{
    [SerializeField]
    private Transform boxesTr;
    [SerializeField]
    private Transform backTr;
    [SerializeField]
    private Transform catsTr;
    [SerializeField]
    private Sprite[] boxSprite;
    [SerializeField]
    private Sprite[] boxBackSprite;
    [SerializeField]
    private Transform originTr;

    /// <summary>
    /// Parallel by index with back, cats and origin; Init and ShuffleBoxes rely on index i naming
    /// the same box in each.
    /// </summary>
    private Image[] boxes { get; set; }
    private Image[] back { get; set; }
    private Image[] cats { get; set; }
    private Image[] origin { get; set; }
    /// <summary>
    /// One cat name per pair, so its length is half the number of cat slots.
    /// </summary>
    private string[] useCatImage { get; set; }
    /// <summary>
    /// Clicks in the current pair: 1 after the first reveal, 2 triggers Check, which resets it to
    /// 0.
    /// </summary>
    private int count { get; set; }
    private Sprite[] compareSprite { get; set; }
    /// <summary>
    /// answer holds the two picked box indices, -1 meaning no pick yet.
    /// </summary>
    private int[] answer { get; set; }
    private bool[] click { get; set; }

    private float lastCheckTime = 0f;
    private List<string> animationList = new List<string>();
    private List<string> catList = new List<string>();
    private List<string> catAniList = new List<string>();
    /// <summary>
    /// One entry per box for its running MoveUp coroutine, so a new move on that box can stop the
    /// old one first.
    /// </summary>
    private List<Coroutine> moveCos = new List<Coroutine>();

    protected override void Awake()
    {
        base.Awake();
        boxes = boxesTr.GetComponentsInChildren<Image>();
        back = backTr.GetComponentsInChildren<Image>();
        cats = catsTr.GetComponentsInChildren<Image>();
        origin = originTr.GetComponentsInChildren<Image>();

        useCatImage = new string[cats.Length / 2];

        for (int i = 0; i < boxes.Length; i++)
        {
            moveCos.Add(null);
        }

        // Only these two animations are used; ContainsProperAnimation and ChooseCatName both
        // filter against this list.
        animationList.Add("Meatloafing");
        animationList.Add("Sleep");

        compareSprite = new Sprite[2];
        answer = new int[2];
        click = new bool[2];
        playTime = IDatabase<MiniGameDatabase>.inst.miniGameTime[MiniGameKind.SameBox].playTime;

        CatDatabase catDatabase = IDatabase<CatDatabase>.inst;

        foreach (string str in catDatabase.cats.Keys)
        {
            catList.Add(str);
        }

        // catAniList keeps only cats that have an allowed animation, which ChooseCatName's loop
        // needs in order to finish.
        for (int i = 0; i < catList.Count; i++)
        {
            if (ContainsProperAnimation(catList[i]))
            {
                catAniList.Add(catList[i]);
            }
        }
    }

    public override void Init()
    {
        base.Init();
        miniDB.SetMinigameCoolDownTime(Define.SAME_BOX, miniDB.miniGameTime[MiniGameKind.SameBox].cooldownTime * 10000000L);

        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].GetComponent<Button>().interactable = false;
            // Every box, back and cat returns to its origin point before the shuffle, so each
            // round shuffles from the same layout.
            boxes[i].transform.position = origin[i].transform.position;
            back[i].transform.position = origin[i].transform.position;
            cats[i].transform.position = origin[i].transform.position;
            moveCos[i] = null;
        }

        SetBoxCats();
        // Reallocated after SetBoxCats has used the names; the pairs already built keep their
        // cats.
        useCatImage = new string[cats.Length / 2];

        for (int i = 0; i < cats.Length; i++)
        {
            cats[i].GetComponent<CanvasGroup>().alpha = 0;
            boxes[i].color = Color.white;
            back[i].color = Color.white;
        }

        for (int i = 0; i < answer.Length; i++)
        {
            answer[i] = -1;
            click[i] = false;
            compareSprite[i] = null;
        }

        count = 0;
        // Stops any MoveUp or DelayTime left from the previous round; moveCos was nulled above to
        // match.
        StopAllCoroutines();
    }

    protected override void Update()
    {
        base.Update();

        UpdateTotalPlayTime();

        // Each time time passes more than 1 beyond the last check, 20 points are taken, never
        // going below 0.
        if (lastCheckTime + 1f < time)
        {
            lastCheckTime = time;

            score -= 20;
            if (score < 0)
            {
                score = 0;
            }

            MiniGameUI.inst.UpdateScore(score);
        }
    }

    public override void StartGame()
    {
        base.StartGame();
        time = playTime;
        lastCheckTime = time;

        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].GetComponent<Button>().interactable = true;
        }
    }

    public override void ShowResult()
    {
        base.ShowResult();
        MiniGameUI.inst.SetAllGameActiveFalse();
    }

    /// <summary>
    /// Name cc fills slots 2cc and 2cc+1 with one shared animation, so both members of a pair show
    /// the same sprite. Example: eight cat slots take four names in slots 0–1, 2–3, 4–5 and 6–7
    /// before ShuffleBoxes scatters them.
    /// </summary>
    private void SetBoxCats()
    {
        ShuffleCats();

        int cur = 0;
        for (int cc = 0; cc < useCatImage.Length; cc++)
        {
            string animationName = ChooseCatName(useCatImage[cc]);
            for (int j = cur; j < cur + 2; j++)
            {
                PlayAnimation(cats[j].transform, useCatImage[cc], animationName);
            }
            cur += 2;
        }

        ShuffleBoxes();
    }

    /// <summary>
    /// Replaces the slot's previous animation, returned to the pool, with a new one and copies its
    /// first Image sprite onto the slot's Image; Check compares these copied sprites, so a pair
    /// matches only when both slots got the same sprite object.
    /// </summary>
    private void PlayAnimation(Transform parent, string catName, string aniName)
    {
        CatAnimation animation = ObjectPoolManager.inst.GetNewObjectComponent<CatAnimation>("Animation/UIAnimation/" + aniName + "UIAnimation");

        CatAnimation beforeAnimation = parent.GetComponentInChildren<CatAnimation>();
        if (beforeAnimation != null)
        {
            ObjectPoolManager.inst.Return(parent.GetChild(0).gameObject);
        }

        animation.transform.SetParent(parent, false);
        animation.transform.SetAsLastSibling();
        animation.transform.localPosition = Vector3.zero;
        animation.transform.localScale = Vector3.one * 0.4f;
        if (aniName == "Meatloafing")
        {
            animation.transform.localPosition += new Vector3(55f, 35f, 0f);
        }
        else
        {
            animation.transform.localPosition += new Vector3(90f, 35f, 0f);
        }
        animation.Init(AtlasManager.GetGroup("Cat/" + catName + "AtlasGroup", false));
        parent.GetComponent<Image>().sprite = animation.GetComponentInChildren<Image>().sprite;
    }

    /// <summary>
    /// Returns an animation name, drawing random animations of the given cat until one is in
    /// animationList; callers pass only names from catAniList, each of which has one.
    /// </summary>
    private string ChooseCatName(string useCatImageName)
    {
        string animationName = string.Empty;
        string[] arr = IDatabase<CatDatabase>.inst.catAnimations[useCatImageName];

        while (true)
        {
            animationName = arr[UnityEngine.Random.Range(0, arr.Length)];
            if (animationList.Contains(animationName))
            {
                return animationName;
            }
        }
    }

    /// <summary>
    /// Twenty random swaps mix catAniList and its first entries become this round's names, so it
    /// needs at least as many cats as there are pairs.
    /// </summary>
    private void ShuffleCats()
    {
        for (int i = 0; i < 20; i++)
        {
            int randomIndex1 = UnityEngine.Random.Range(0, catAniList.Count);
            int randomIndex2 = UnityEngine.Random.Range(0, catAniList.Count);
            string temp = catAniList[randomIndex1];
            catAniList[randomIndex1] = catAniList[randomIndex2];
            catAniList[randomIndex2] = temp;
        }

        for (int i = 0; i < useCatImage.Length; i++)
        {
            useCatImage[i] = catAniList[i];
        }
    }

    /// <summary>
    /// Swaps cat, box and back positions at the same two indices, so each trio stays stacked while
    /// the pairs scatter.
    /// </summary>
    private void ShuffleBoxes()
    {
        for (int i = 0; i < 50; i++)
        {
            int randomIndex1 = UnityEngine.Random.Range(0, cats.Length);
            int randomIndex2 = UnityEngine.Random.Range(0, cats.Length);

            Vector2 tempPos = cats[randomIndex1].transform.localPosition;
            cats[randomIndex1].transform.localPosition = cats[randomIndex2].transform.localPosition;
            cats[randomIndex2].transform.localPosition = tempPos;

            Vector2 tempPos2 = boxes[randomIndex1].transform.localPosition;
            boxes[randomIndex1].transform.localPosition = boxes[randomIndex2].transform.localPosition;
            boxes[randomIndex2].transform.localPosition = tempPos2;

            Vector2 tempPos3 = back[randomIndex1].transform.localPosition;
            back[randomIndex1].transform.localPosition = back[randomIndex2].transform.localPosition;
            back[randomIndex2].transform.localPosition = tempPos3;
        }
    }

    /// <summary>
    /// The animation lookup runs before the name test, so name must be a key of catAnimations.
    /// </summary>
    private bool ContainsProperAnimation(string name)
    {
        string[] arr = IDatabase<CatDatabase>.inst.catAnimations[name];
        if (name[0] == 'B' || name[0] == 'R') return false;

        for (int i = 0; i < arr.Length; i++)
        {
            if (animationList.Contains(arr[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// count rises only when the click differs from the first pick, so re-clicking the first box
    /// leaves count at 1 and the click[0] guard returns. Example: box 3 twice does nothing; box 3
    /// then box 5 reveals both and calls Check.
    /// </summary>
    public void OnClickBox(int num)
    {
        if (state != MiniGameState.Progress) return;

        if (num != answer[0])
        {
            count++;
        }
        SoundManager.inst.Play2DSE("Sound/DropBook01 - Mono");
        if (count == 1)
        {
            if (click[0]) return;

            click[0] = true;
            compareSprite[0] = cats[num].sprite;
            cats[num].GetComponent<CanvasGroup>().alpha = 1;
            if (moveCos[num] != null) StopCoroutine(moveCos[num]);
            moveCos[num] = StartCoroutine(MoveUp(cats[num].rectTransform, true, num));
            answer[0] = num;
            boxes[num].sprite = boxSprite[1];
            back[num].sprite = boxBackSprite[1];
        }

        if (count == 2)
        {
            if (click[1]) return;

            click[1] = true;
            compareSprite[1] = cats[num].sprite;
            cats[num].GetComponent<CanvasGroup>().alpha = 1;
            if (moveCos[num] != null) StopCoroutine(moveCos[num]);
            moveCos[num] = StartCoroutine(MoveUp(cats[num].rectTransform, true, num));
            answer[1] = num;
            boxes[num].sprite = boxSprite[1];
            back[num].sprite = boxBackSprite[1];
            Check();
        }
    }

    /// <summary>
    /// Locks every box while the result plays out; DelayTime unlocks those still in play.
    /// </summary>
    private void Check()
    {
        count = 0;
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].GetComponent<Button>().interactable = false;
        }

        // A match scores 200 at once, before the delay.
        if (compareSprite[0] == compareSprite[1])
        {
            score += 200;
            MiniGameUI.inst.UpdateScore(score);
            StartCoroutine(DelayTime(0.5f, true));
            return;
        }

        StartCoroutine(DelayTime(0.5f, false));
    }

    /// <summary>
    /// A box counts as cleared by its clear colour, which both the unlock loop and the end test
    /// below read.
    /// </summary>
    private System.Collections.IEnumerator DelayTime(float t, bool correct)
    {
        yield return new WaitForSeconds(t);
        SoundManager.inst.Play2DSE(correct ? "Sound/Successful" : "Sound/CartoonBoingHit");
        if (correct)
        {
            for (int i = 0; i < answer.Length; i++)
            {
                MiniGameUI.inst.ClearEffect(cats[answer[i]]);
                boxes[answer[i]].color = Color.clear;
                back[answer[i]].color = Color.clear;
                cats[answer[i]].GetComponent<CanvasGroup>().alpha = 0;
                if (moveCos[answer[i]] != null) StopCoroutine(moveCos[answer[i]]);
                moveCos[answer[i]] = StartCoroutine(MoveUp(cats[answer[i]].rectTransform, false, answer[i]));
            }
        }
        else
        {
            for (int i = 0; i < answer.Length; i++)
            {
                if (moveCos[answer[i]] != null) StopCoroutine(moveCos[answer[i]]);
                moveCos[answer[i]] = StartCoroutine(MoveUp(cats[answer[i]].rectTransform, false, answer[i]));
            }
        }

        for (int i = 0; i < boxes.Length; i++)
        {
            if (boxes[i].color != Color.clear)
            {
                boxes[i].GetComponent<Button>().interactable = true;
            }
        }

        // Picks reset only now, while every box was locked, so no click lands between Check and
        // this reset.
        for (int i = 0; i < answer.Length; i++)
        {
            answer[i] = -1;
            click[i] = false;
            compareSprite[i] = null;
        }

        // Color.clear equals new Color(0,0,0,0), so this finds any box still in play.
        for (int i = 0; i < boxes.Length; i++)
        {
            if (boxes[i].color != new Color(0, 0, 0, 0))
            {
                yield break;
            }
        }

        state = MiniGameState.End;
    }

    /// <summary>
    /// Moves a cat from its box's position up 0.5 or down 1 world units. t grows by 3×deltaTime per
    /// frame, ending after about 1/3 s; past t 0.5 the box gets its closed sprites back, and when
    /// hiding the cat turns invisible and is lifted 0.5 above the lerped point. start is read from
    /// boxes[boxNum], so callers must pass a real box index.
    /// </summary>
    private System.Collections.IEnumerator MoveUp(RectTransform tr, bool up, int boxNum = -1)
    {
        float accumTime = 0f;
        float t = 0f;
        Vector2 start = boxes[boxNum].rectTransform.position;
        Vector2 target = start + (up ? Vector2.up * 0.5f : Vector2.down);

        while (true)
        {
            yield return null;
            accumTime += TimeManager.inst.deltaTime * 6f;
            t = accumTime / 2f;
            tr.position = Vector3.Lerp(start, target, t);

            if (t > 0.5f)
            {
                if (boxNum != -1)
                {
                    boxes[boxNum].sprite = boxSprite[0];
                    back[boxNum].sprite = boxBackSprite[0];
                }
                if (!up)
                {
                    cats[boxNum].GetComponent<CanvasGroup>().alpha = 0;
                    tr.position += Vector3.up * 0.5f;
                }
            }

            if (t > 1.0f)
            {
                break;
            }
        }

        // Cleared so later callers have nothing to stop.
        moveCos[boxNum] = null;

        yield break;
    }
}
