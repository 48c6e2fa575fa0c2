/*
 * Runs a 4×4 sliding-merge puzzle on pooled PuzzlePieceInfo slots. Init builds the board and seeds
 * two tiles. A drag past a small threshold picks a direction, and CheckCats rewrites slot values
 * at once while giving each moved slot a target position. MovePieceCoroutine slides those slots,
 * snaps every slot back home redrawn from its new value, then checks for a clearing tile, spawns a
 * tile if anything moved, and ends play when the board is full with no equal neighbours. The
 * moving and onDrag flags allow one swipe per drag and none during a slide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Puzzle2048 : MiniGame, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private GameObject background;
    [SerializeField]
    private Transform puzzlePieceRoot;
    [SerializeField]
    private Sprite[] catSprite;
    [SerializeField]
    private Color[] bgColor;

    private enum Direction
    {
        Up = 0,
        Down,
        Right,
        Left
    }

    /// <summary>
    /// Returned by SearchRandomIndex when no slot is free; it lies outside the slot indices 0–15,
    /// so callers can tell it from a real slot.
    /// </summary>
    private const int Full = 100;
    /// <summary>
    /// Set by the first direction OnDrag detects and cleared in OnEndDrag, so one drag produces at
    /// most one swipe however far it continues.
    /// </summary>
    private bool onDrag { get; set; }
    /// <summary>
    /// True while a slide animation is running, so a new swipe waits until the board settles.
    /// </summary>
    private bool moving;

    /// <summary>
    /// Sixteen slots in row-major order: slot i*4+j is row i (0 at the top) and column j (0 at the
    /// left), and each piece's index field holds that same number.
    /// </summary>
    private List<PuzzlePieceInfo> puzzlePieceInfo = new List<PuzzlePieceInfo>();
    /// <summary>
    /// Reused by PossibleIndex, which replaces its contents on every call.
    /// </summary>
    private List<int> possible = new List<int>();
    private Vector3 mouseWorldPoint = new Vector3();

    protected override void Awake()
    {
        base.Awake();
        background.SetActive(false);
    }

    public override void Init()
    {
        base.Init();
        // Clears the animation latch so swipes are accepted on the fresh board even if an earlier
        // slide never finished.
        moving = false;
        miniDB.SetMinigameCoolDownTime(Define.PUZZLE2048, miniDB.miniGameTime[MiniGameKind.Puzzle2048].cooldownTime * 10000000L);
        SetPuzzlePiece();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mouseWorldPoint = MeowCamera.cam.ScreenToWorldPoint(Input.mousePosition);
    }

    public override void StartGame()
    {
        base.StartGame();
        time = playTime;
        background.SetActive(true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 curWorldPosition;
        RectTransform rt = GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out curWorldPosition);

        if (onDrag)
            return;

        // A move of more than 3 world units from the press point fires the swipe. The horizontal
        // tests come first, so a diagonal drag past 3 on both axes counts as Right or Left: press
        // at (0,0) and current (4,5) gives Right.
        if (curWorldPosition.x > mouseWorldPoint.x + 3f)
        {
            onDrag = true;
            CheckCats(Direction.Right);
        }
        else if (curWorldPosition.x < mouseWorldPoint.x - 3f)
        {
            onDrag = true;
            CheckCats(Direction.Left);
        }
        else if (curWorldPosition.y > mouseWorldPoint.y + 3f)
        {
            onDrag = true;
            CheckCats(Direction.Up);
        }
        else if (curWorldPosition.y < mouseWorldPoint.y - 3f)
        {
            onDrag = true;
            CheckCats(Direction.Down);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
    }

    private void SetPuzzlePiece()
    {
        // On a replay the old slots go back to the pool before new ones are taken, so the list
        // holds only this round's sixteen.
        if (puzzlePieceInfo.Count > 0)
        {
            Return();
            puzzlePieceInfo.Clear();
        }
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                PuzzlePieceInfo piece = ObjectPoolManager.inst.GetObjectComponent<PuzzlePieceInfo>("PuzzlePiece");
                piece.transform.SetParent(puzzlePieceRoot);
                // Slots sit 320 units apart around the root: columns at x −480, −160, 160, 480 and
                // rows from y 480 down to −480, so slot 0 is top-left.
                piece.transform.localPosition = new Vector3(320 * j - 480, -320 * i + 480, 0);
                piece.transform.localScale = Vector3.one;
                piece.value = 0;
                piece.index = (i * 4 + j);
                piece.bg.color = bgColor[0];
                piece.image.sprite = catSprite[0];
                piece.textVisible = false;
                piece.open = false;
                // targetPos equal to defaultPos means the slot is not moving, which CheckMovePiece
                // and the slide loop both test.
                piece.defaultPos = piece.transform.localPosition;
                piece.targetPos = piece.transform.localPosition;
                piece.UpdateText();
                puzzlePieceInfo.Add(piece);

            }
        }
        // Seeds the fixed starting values 1 and 2 (shown 2 and 4), which also lift correctAnswer
        // to at least 2.
        AddRandomPuzzlePiece(1);
        AddRandomPuzzlePiece(2);
    }

    private int SearchRandomIndex()
    {
        // When every slot is open the sentinel is returned, so the random pick below never runs on
        // an empty list.
        if (CheckAllOpen() == true)
            return Full;

        List<int> enablePieceIndex = PossibleIndex();
        int randomIndex = UnityEngine.Random.Range(0, enablePieceIndex.Count);

        return enablePieceIndex[randomIndex];
    }

    /// <summary>
    /// Occupancy is read from the open flag, which is refreshed from value only in AddPuzzlePiece
    /// and ResetPuzzlePiece.
    /// </summary>
    private bool CheckAllOpen()
    {
        for (int i = 0; i < puzzlePieceInfo.Count; i++)
        {
            if (puzzlePieceInfo[i].open == false)
            {
                return false;
            }
        }
        return true;
    }

    private List<int> PossibleIndex()
    {
        possible.Clear();
        for (int i = 0; i < puzzlePieceInfo.Count; i++)
        {
            if (puzzlePieceInfo[i].open == false)
            {
                possible.Add(i);
            }
        }
        return possible;
    }

    /// <summary>
    /// Clear means some tile reached value 10, which UpdateText shows as 1024.
    /// </summary>
    private bool CheckClear()
    {
        for (int i = 0; i < puzzlePieceInfo.Count; i++)
        {
            if (puzzlePieceInfo[i].value >= 10)
            {
                return true;
            }
        }

        return GetMaxPieceValue() >= 10;
    }

    public int GetMaxPieceValue()
    {
        int max = 0;
        for (int i = 0; i < puzzlePieceInfo.Count; i++)
        {
            if (puzzlePieceInfo[i].value > max) max = puzzlePieceInfo[i].value;
        }

        return max;
    }

    /// <summary>
    /// Returns true when any open slot has an equal-valued neighbour in its row or column. Each
    /// pass pairs the scanned slot with a trailing index one step behind, clamped at the edge; at
    /// the edge both name the same slot and the before != info test skips it. Example for the first
    /// pass in a column: i = 3,2,1,0 meets k = 2,1,0,0, comparing each slot with the one above.
    /// </summary>
    private bool CheckMoveable()
    {
        for (int j = 3; j >= 0; j--)
        {
            PuzzlePieceInfo before = null;
            int k = 2;
            for (int i = 3; i >= 0; i--)
            {
                PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                if (info.open == true)
                {
                    before = puzzlePieceInfo[k * 4 + j];
                    if ((before != info) && (before.value == info.value))
                    {
                        return true;
                    }
                }

                if (k > 0) k--;
            }
        }

        // This pass compares each slot with the one below it: i = 0..3 against k = 1,2,3,3.
        for (int j = 0; j < 4; j++)
        {
            PuzzlePieceInfo before = null;
            int k = 1;
            for (int i = 0; i < 4; i++)
            {
                PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                if (info.open == true)
                {
                    before = puzzlePieceInfo[k * 4 + j];
                    if ((before != info) && (before.value == info.value))
                    {
                        return true;
                    }
                }

                if (k < 3) k++;
            }
        }

        // This pass compares each slot with its right neighbour.
        for (int i = 0; i < 4; i++)
        {
            PuzzlePieceInfo before = null;
            int k = 1;
            for (int j = 0; j < 4; j++)
            {
                PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                if (info.open == true)
                {
                    before = puzzlePieceInfo[i * 4 + k];
                    if ((before != info) && (before.value == info.value))
                    {
                        return true;
                    }
                }

                if (k < 3) k++;
            }
        }

        // This pass compares each slot with its left neighbour; here j trails and k is scanned.
        for (int i = 3; i >= 0; i--)
        {
            PuzzlePieceInfo before = null;
            int j = 2;
            for (int k = 3; k >= 0; k--)
            {
                PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + k];
                if (info.open == true)
                {
                    before = puzzlePieceInfo[i * 4 + j];
                    if ((before != info) && (before.value == info.value))
                    {
                        return true;
                    }
                }

                if (j > 0) j--;
            }

        }

        return false;
    }

    /// <summary>
    /// True when the last swipe gave any slot a target away from home, meaning at least one tile
    /// slid or merged; a swipe that changes nothing spawns no tile.
    /// </summary>
    private bool CheckMovePiece()
    {
        for (int i = 0; i < puzzlePieceInfo.Count; i++)
        {
            if (puzzlePieceInfo[i].defaultPos != puzzlePieceInfo[i].targetPos)
            {
                return true;
            }
        }
        return false;

    }

    private void AddPuzzlePiece(int i, int value)
    {
        // Random.Range with int bounds excludes the upper one, so -1 yields value 1 or 2 (shown 2
        // or 4).
        if (value == -1)
        {
            puzzlePieceInfo[i].value = UnityEngine.Random.Range(1, 3);
        }
        else
        {
            puzzlePieceInfo[i].value = value;
        }
        // Colour and sprite arrays are indexed directly by value, so each needs an entry for every
        // value a tile can reach.
        puzzlePieceInfo[i].bg.color = bgColor[puzzlePieceInfo[i].value];
        puzzlePieceInfo[i].image.sprite = catSprite[puzzlePieceInfo[i].value];
        puzzlePieceInfo[i].textVisible = true;
        puzzlePieceInfo[i].open = true;
        puzzlePieceInfo[i].UpdateText();
    }

    /// <summary>
    /// Snaps the slot home after a slide and redraws it from the value the swipe left there; value
    /// 0 marks it empty and hides its label.
    /// </summary>
    private void ResetPuzzlePiece(int i)
    {
        puzzlePieceInfo[i].targetPos = puzzlePieceInfo[i].defaultPos;
        puzzlePieceInfo[i].transform.localPosition = puzzlePieceInfo[i].defaultPos;
        puzzlePieceInfo[i].bg.color = bgColor[puzzlePieceInfo[i].value];
        puzzlePieceInfo[i].image.sprite = catSprite[puzzlePieceInfo[i].value];
        puzzlePieceInfo[i].textVisible = puzzlePieceInfo[i].value > 0;
        puzzlePieceInfo[i].open = puzzlePieceInfo[i].value > 0;
        puzzlePieceInfo[i].UpdateText();
    }

    private void AddRandomPuzzlePiece(int value = -1)
    {
        int index = SearchRandomIndex();

        if (index == Full) return;

        AddPuzzlePiece(index, value);

        // With the default -1 this test is never true, so only the fixed starting values raise
        // correctAnswer here; merges raise it in UpgradeInfo.
        if (correctAnswer < value) correctAnswer = value;
    }

    private void Return()
    {
        for (int i = 0; i < puzzlePieceInfo.Count; i++)
        {
            ObjectPoolManager.inst.Return(puzzlePieceInfo[i].gameObject);
        }
    }

    /// <summary>
    /// Moves the value from src to dst at once and points src's visual at dst's home, so the src
    /// piece is what slides on screen while dst keeps its old look until ResetPuzzlePiece. Equal
    /// indices mean the tile is already in place, so no slide is queued.
    /// </summary>
    private void MovePiece(int dst, int src)
    {
        if (dst == src) return;

        PuzzlePieceInfo dstInfo = puzzlePieceInfo[dst];
        PuzzlePieceInfo srcInfo = puzzlePieceInfo[src];

        dstInfo.value = srcInfo.value;
        srcInfo.value = 0;
        srcInfo.targetPos = dstInfo.defaultPos;
    }

    /// <summary>
    /// Merges src into dst by raising dst's value by one and emptying src, which then slides onto
    /// dst. The gain is 2^(newValue−1): two value-2 tiles (shown 4) make value 3 (shown 8) and add
    /// 4 points.
    /// </summary>
    private void UpgradeInfo(int dst, int src)
    {
        if (dst == src) return;

        PuzzlePieceInfo dstInfo = puzzlePieceInfo[dst];
        PuzzlePieceInfo srcInfo = puzzlePieceInfo[src];
        dstInfo.value++;
        int addingScore = 1;
        for (int i = 1; i < dstInfo.value; i++)
        {
            addingScore *= 2;
        }
        score += addingScore;
        MiniGameUI.inst.UpdateScore(score);

        if (correctAnswer < dstInfo.value) correctAnswer = dstInfo.value;

        srcInfo.value = 0;
        srcInfo.targetPos = dstInfo.defaultPos;
    }

    /// <summary>
    /// add is read before the slide because ResetPuzzlePiece later sets every targetPos back home,
    /// after which CheckMovePiece would be false.
    /// </summary>
    private System.Collections.IEnumerator MovePieceCoroutine()
    {
        float accumTime = 0f;
        bool add = CheckMovePiece();

        while (true)
        {
            // t grows by 6×deltaTime per frame, so slides finish after about 1/6 s of TimeManager
            // time; Lerp clamps t, so overshoot leaves pieces on their targets.
            accumTime += TimeManager.inst.deltaTime * 6f;
            float t = accumTime;

            yield return null;

            for (int i = 0; i < puzzlePieceInfo.Count; i++)
            {
                if (puzzlePieceInfo[i].defaultPos != puzzlePieceInfo[i].targetPos)
                {
                    puzzlePieceInfo[i].transform.localPosition = Vector3.Lerp(puzzlePieceInfo[i].defaultPos, puzzlePieceInfo[i].targetPos, t);
                }
            }

            if (t > 1.0f)
            {
                for (int i = 0; i < puzzlePieceInfo.Count; i++)
                {
                    // Every slot is snapped home and redrawn so the display matches the values
                    // CheckCats already wrote.
                    ResetPuzzlePiece(i);
                }
                moving = false;
                // If the round ended during the slide, no end check or spawn happens.
                if (state != MiniGameState.Progress) yield break;
                else
                {
                    if (CheckClear())
                    {
                        state = MiniGameState.End;
                        yield break;
                    }
                    if (add == true)
                    {
                        AddRandomPuzzlePiece();
                    }

                    // Checked after the spawn: a full board that can still merge keeps playing.
                    if (CheckAllOpen() == true && CheckMoveable() == false)
                    {
                        state = MiniGameState.End;
                        yield break;
                    }
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Applies one swipe, scanning each line from the edge tiles move toward. cur is the next free
    /// slot from that edge and before the last tile placed; a tile equal to before merges into it
    /// and before is cleared, so a merged tile cannot merge twice in one swipe. Example, Up on a
    /// column 1,1,2,2: slot 0 gets 1, the next 1 makes it 2, the first 2 moves to slot 1, the last
    /// 2 makes it 3, leaving 2,3,0,0. Slots still ahead in the scan are never written, so their
    /// open flags still hold.
    /// </summary>
    private void CheckCats(Direction direction)
    {
        if (moving)
            return;
        moving = true;
        SoundManager.inst.Play2DSE("Sound/DropBook01 - Mono");

        switch (direction)
        {
            case Direction.Up:
                for (int j = 0; j < 4; j++)
                {
                    int cur = 0;
                    PuzzlePieceInfo before = null;
                    for (int i = 0; i < 4; i++)
                    {
                        PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                        if (info.open == true)
                        {
                            if ((before != null) && (before.value == info.value))
                            {
                                UpgradeInfo(before.index, i * 4 + j);
                                before = null;
                            }
                            else
                            {
                                MovePiece(cur * 4 + j, i * 4 + j);
                                before = puzzlePieceInfo[cur * 4 + j];
                                cur++;
                            }

                        }
                    }
                }
                break;
            // Down and Right scan from index 3 with cur counting down; Left mirrors Up along rows.
            case Direction.Down:
                for (int j = 0; j < 4; j++)
                {
                    int cur = 3;
                    PuzzlePieceInfo before = null;
                    for (int i = 3; i >= 0; i--)
                    {
                        PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                        if (info.open == true)
                        {
                            if ((before != null) && (before.value == info.value))
                            {
                                UpgradeInfo(before.index, i * 4 + j);
                                before = null;
                            }
                            else
                            {
                                MovePiece(cur * 4 + j, i * 4 + j);
                                before = puzzlePieceInfo[cur * 4 + j];
                                cur--;
                            }
                        }
                    }
                }
                break;
            case Direction.Right:
                for (int i = 0; i < 4; i++)
                {
                    int cur = 3;
                    PuzzlePieceInfo before = null;
                    for (int j = 3; j >= 0; j--)
                    {
                        PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                        if (info.open == true)
                        {
                            if ((before != null) && (before.value == info.value))
                            {
                                UpgradeInfo(before.index, i * 4 + j);
                                before = null;
                            }
                            else
                            {
                                MovePiece(i * 4 + cur, i * 4 + j);
                                before = puzzlePieceInfo[i * 4 + cur];
                                cur--;
                            }
                        }
                    }
                }
                break;
            case Direction.Left:
                for (int i = 0; i < 4; i++)
                {
                    int cur = 0;
                    PuzzlePieceInfo before = null;
                    for (int j = 0; j < 4; j++)
                    {
                        PuzzlePieceInfo info = puzzlePieceInfo[i * 4 + j];
                        if (info.open == true)
                        {
                            if ((before != null) && (before.value == info.value))
                            {
                                UpgradeInfo(before.index, i * 4 + j);
                                before = null;
                            }
                            else
                            {
                                MovePiece(i * 4 + cur, i * 4 + j);
                                before = puzzlePieceInfo[i * 4 + cur];
                                cur++;
                            }
                        }
                    }
                }
                break;
        }

        // Even a swipe that moves nothing starts the coroutine, which is where moving is released.
        StartCoroutine(MovePieceCoroutine());
    }
}
