/*
 * Models one camp slot that can hold a single interior, the cats seated on that interior, and
 * loose fur bundles. Clicking the slot in camp state either opens interior editing or runs the
 * place callback armed by ViewPlaceIcon. IsPlaceableCat decides whether a cat may be seated, based
 * on cat grade, interior kind, capacity and any fur lying on the slot. RemoveInterior clears the
 * cats first, and ResetPoint clears the interior and every fur bundle. Callbacks registered for
 * cat placement and removal are called with this point.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using CatDB = IDatabase<CatDatabase>;
using ItemDB = IDatabase<ItemDatabase>;
using TipDB = IDatabase<TipDatabase>;
using UserDB = IDatabase<UserDatabase>;

public class CampPoint : MonoBehaviour
{
    /// <summary>
    /// Result of IsPlaceableCat. Nothing and HaveFur both mean a seat is free, with HaveFur when a
    /// fur bundle lies under the point. Etc covers rare cats and unknown interior kinds.
    /// </summary>
    public enum Result
    {
        Nothing,
        NoSeat,
        NoSeatWithSpecialCat,
        HaveFur,
        Etc
    }


    /** 조각 임시 위치 랜덤 */
    [SerializeField] private Vector2 minFloccusRange = new Vector2(-2.7f, -0.69f);
    /// <summary>
    /// Together with minFloccusRange, sets the random area handed to each fur bundle this point
    /// creates.
    /// </summary>
    [SerializeField] private Vector2 maxFloccusRange = new Vector2(2.7f, 1.84f);

    /** 오브젝트 관련 */
    [SerializeField] private BoxCollider2D col2D;
    [SerializeField] private Rigidbody2D rigid2D;
    [SerializeField] private Transform rendererRoot;
    [SerializeField] private SpriteRenderer rendererShadow;

    [SerializeField] private int _defaultSortingOrder;
    public int defaultSortingOrder => _defaultSortingOrder;

    [Header("가구가 들어갈 수 있는 최대 크기")]
    [SerializeField] private int _maxSize = 10;
    [SerializeField] public int maxSize => _maxSize;

    /** 설치되어 있는 가구 */
    [SerializeField] private bool showShadow = false;
    public Interior placeInterior { get; private set; }

    /** 설치되어 있는 고양이 */
    public FunnyCat placeCat => placeCats.Count > 0 ? placeCats[0] : null;
    /// <summary>
    /// placeCat is simply the first entry of this list, and emptyCat is true only when the list is
    /// empty.
    /// </summary>
    public List<FunnyCat> placeCats { get; private set; }

    /** 가루 */
    public List<MoneyBundle> fur { get; private set; }
    /// <summary>
    /// Searches the child objects for an active MoneyBundle on every call, so it reflects what is
    /// actually parented here.
    /// </summary>
    public bool isFloccus => GetComponentInChildren<MoneyBundle>() != null;

    /** 변수 */
    public bool isPlaceInterior => placeInterior != null;
    public bool emptyCat => placeCat == null;

    /// <summary>
    /// Taken from the world x scale in Awake and passed to each interior that is placed.
    /// </summary>
    public float positionScale { get; private set; }

    UnityAction<CampPoint> onPlaceInterior;
    UnityAction<CampPoint> onPlaceCat;
    UnityAction<CampPoint> onRemoveCat;
    private BottomUI panelController { get; set; }
    private InteriorUI interiorUI { get; set; }


    #region MonoBehaviour

    private void Awake()
    {
        placeCats = new List<FunnyCat>();
        fur = new List<MoneyBundle>();
        // Both lists are created here, so PlaceCat, PlaceFloccuss and ResetPoint need Awake to
        // have run.
        positionScale = transform.lossyScale.x;
    }

    private void Start()
    {
        // The UI panels are looked up once, including inactive ones; OnMouseEvent needs them in
        // edit mode.
        panelController = UI.inst.GetComponentInChildren<BottomUI>(true);
        interiorUI = UI.inst.GetComponentInChildren<InteriorUI>(true);
    }

    #endregion MonoBehaviour


    #region 이벤트

    public void OnMouseEvent()
    {
        // Clicks are ignored outside the camp game state.
        if (GameManager.inst.gameState != GameManager.GameState.Camp) return;

        if (GameManager.inst.editState == GameManager.EditState.Edit)
        {
            // In edit mode a click opens the interior panel aimed at this point; otherwise it does
            // something only while a place callback is armed.
            panelController.ToggleInteriorUI(true);
            interiorUI.selectCampPoint = this;
        }
        else if (onPlaceInterior != null)
        {
            onPlaceInterior.Invoke(this);
            CampManager.inst.HidePlaceable();
        }
    }

    #endregion 이벤트


    #region 가구 설치

    public void PlaceInterior(string key, bool animated)
    {
        // Loads the prefab at the path "Interior/" + key + "Interior", parents it here and centres
        // it.
        placeInterior = ObjectPoolManager.inst.GetNewObjectComponent<Interior>("Interior/" + key + "Interior");
        placeInterior.transform.SetParent(transform, false);
        placeInterior.transform.localPosition = Vector3.zero;
        placeInterior.Init(ItemDB.inst.GetInteriorInfo(key), defaultSortingOrder, positionScale, showShadow);

        if (animated) placeInterior.FadeInAlpha();

        QuestManager.inst.CheckQuestTarget($"INTERIOR_PLACE_{key}", 1);
        QuestManager.inst.CheckQuestTarget($"INTERIOR_PLACE_ALL", 1);

        UserManager.inst.UpdateStatus();
    }

    public void RemoveInterior()
    {
        // Cats go first because RemoveCat returns their seat ids to placeInterior, which is nulled
        // just below.
        if (!emptyCat)
            RemoveCatAll();

        ObjectPoolManager.inst.Return(placeInterior);
        placeInterior = null;

        UserManager.inst.UpdateStatus();
    }

    #endregion 가구 설치


    #region 고양이 설치

    public FunnyCat PlaceCat(FunnyCatData data, bool animated)
    {
        FunnyCat cat = ObjectPoolManager.inst.GetObjectComponent<FunnyCat>("FunnyCat");
        // The cat joins the list before Init, so placeCat and emptyCat already count it during
        // Init.
        placeCats.Add(cat);
        cat.transform.SetParent(transform, false);
        cat.transform.localPosition = Vector3.zero;
        cat.Init(data, this, animated);

        onPlaceCat?.Invoke(this);

        return cat;
    }

    public void RemoveCat(FunnyCat funnyCat)
    {
        if (!emptyCat)
        {
            // Gives the cat's seat id back to the interior, then marks the cat as having no seat
            // with -1.
            placeInterior.ReturnID(funnyCat.id);
            funnyCat.id = -1;
            placeCats.Remove(funnyCat);
            ObjectPoolManager.inst.Return(funnyCat);
        }

        // The interior animation resets once the last cat leaves; the remove listeners are called
        // even when no cat was removed.
        if (emptyCat) placeInterior.ResetAnimation();

        onRemoveCat?.Invoke(this);
    }

    public void RemoveCatAll()
    {
        if (!emptyCat)
        {
            // The count is read once because each RemoveCat shrinks the list, so the loop always
            // removes index 0; three cats mean three calls.
            int len = placeCats.Count;
            for (int i = 0; i < len; i++)
                RemoveCat(placeCats[0]);

            placeInterior.ResetAnimation();
        }
    }

    #endregion 고양이 설치


    #region 보상 (조각)

    public void PlaceFloccuss(MoneyBundle.MoneyData data, Vector2 localPos, bool animated)
    {
        MoneyBundle bundle = ObjectPoolManager.inst.GetObjectComponent<MoneyBundle>("MoneyBundle");
        bundle.transform.SetParent(transform);
        // RemoveFur is handed to the bundle as its callback, so a bundle can drop itself from the
        // fur list.
        bundle.Init(data, false, localPos, minFloccusRange, maxFloccusRange, animated, RemoveFur);
        fur.Add(bundle);
    }

    public void RemoveFur(MoneyBundle fur)
    {
        this.fur.Remove(fur);
        // The broom timer resets only when a CampManager exists.
        if (CampManager.inst != null)
            CampManager.inst.ResetBroomTimer();
    }

    #endregion


    #region 포인트

    public void ResetPoint()
    {
        if (isPlaceInterior)
            RemoveInterior();

        // The same index-0 pattern is used: RemoveFur shrinks the list and each bundle then goes
        // back to the pool.
        int len = fur.Count;
        for (int i = 0; i < len; i++)
        {
            MoneyBundle bundle = fur[0];
            RemoveFur(bundle);
            ObjectPoolManager.inst.Return(bundle);
        }
        fur.Clear();
    }

    #endregion 포인트


    #region 배치

    public void ViewPlaceIcon()
    {
        rendererRoot.gameObject.SetActive(true);
        GetComponent<Collider2D>().enabled = true;

        rendererShadow.gameObject.SetActive(!isPlaceInterior);
        // The placement shadow is drawn 100 orders below the slot and only while no interior is
        // placed.
        rendererShadow.sortingOrder = defaultSortingOrder - 100;
    }

    public void ViewPlaceIcon(UnityAction<CampPoint> onPlace)
    {
        // Arms the callback that OnMouseEvent runs; HidePlaceIcon disarms it.
        onPlaceInterior = onPlace;
        ViewPlaceIcon();
    }

    public void HidePlaceIcon()
    {
        onPlaceInterior = null;
        rendererRoot.gameObject.SetActive(false);
        GetComponent<Collider2D>().enabled = false;
    }

    public Result IsPlaceableCat(string catKey)
    {
        // With no interior there is nothing to sit on.
        if (!isPlaceInterior) return Result.NoSeat;

        CatDatabase.CatInfo catInfo = CatDB.inst.cats[catKey];
        // Rare cats are always refused with Etc.
        if (catInfo.grade == CatGrade.Rare)
        {
            return Result.Etc;
        }

        if (catInfo.grade == CatGrade.Special)
        {
            // A Particular interior seats a special cat only when the slot is empty and the
            // interior lists the cat's key. Any other case falls through to NoSeatWithSpecialCat.
            if (placeInterior.info.kind == InteriorKind.Particular)
            {
                for (int i = 0; i < placeInterior.info.kindData.Length; i++)
                {
                    if (emptyCat)
                    {
                        if (placeInterior.info.kindData[i] == catKey)
                        {
                            return isFloccus ? Result.HaveFur : Result.Nothing;
                        }
                    }
                }
            }
            else if (placeInterior.info.kind == InteriorKind.ParticularCats)
            {
                for (int i = 0; i < placeInterior.info.kindData.Length; i++)

                {
                    if (placeInterior.info.kindData[i] == catKey)
                    {
                        // A listed special cat on a ParticularCats interior still needs a free
                        // seat and the interior's permission through IsPlaceSpecialCat.
                        if (placeCats.Count >= placeInterior.placeCatCount)
                        {
                            return Result.NoSeat;
                        }

                        if (!placeInterior.IsPlaceSpecialCat())
                        {
                            return Result.NoSeatWithSpecialCat;
                        }

                        return isFloccus ? Result.HaveFur : Result.Nothing;
                    }
                }
            }

            // A special cat on a Default or Cats interior, or one not listed by the interior, ends
            // up here.
            return Result.NoSeatWithSpecialCat;

        }

        // Other grades may take one seat on Default and Particular interiors and up to
        // placeCatCount seats on Cats kinds. With placeCatCount 3 and three cats seated, the
        // result is NoSeat.
        switch (placeInterior.info.kind)
        {
            case InteriorKind.Default:
            case InteriorKind.Particular:
                return !emptyCat ? Result.NoSeat : (isFloccus ? Result.HaveFur : Result.Nothing);
            case InteriorKind.Cats:
            case InteriorKind.ParticularCats:
                if (placeCats.Count >= placeInterior.placeCatCount) return Result.NoSeat;
                else return isFloccus ? Result.HaveFur : Result.Nothing;

            default:
                Debug.LogError("몰라 알수 없어. " + placeInterior.info.kind);
                return Result.Etc;
        }
    }

    #endregion 배치


    public void CreateReward(double rewardValue, Vector2 localPos, bool animated)
    {
        // The reward is cut to an int, and each entry CalcFurData returns becomes its own bundle.
        List<MoneyBundle.MoneyData> fur = MoneyBundle.CalcFurData((int)rewardValue); // 가루의 종류
        for (int i = 0; i < fur.Count; i++)
            PlaceFloccuss(fur[i], localPos, animated);

        // Shows the broom tip when the camp manager reports fur on all points and the broom goods
        // are not in use.
        if (CampManager.inst.HaveFloccusAll() && !UserDB.inst.GetUseGoods(ItemNames.Broom))
            Toast.inst.Show(Toast.Type.top, TipDB.inst.situationTip["Tip_Broom"].randomText, GetInstanceID());
    }

    public void AddPlaceCatListener(UnityAction<CampPoint> onPlace)
    {
        // Listeners add up; every one runs with this point after each PlaceCat.
        if (onPlaceCat == null)
            onPlaceCat = onPlace;
        else
            onPlaceCat += onPlace;
    }

    public void AddRemoveCatListener(UnityAction<CampPoint> onRemove)
    {
        if (onRemoveCat == null)
            onRemoveCat = onRemove;
        else
            onRemoveCat += onRemove;
    }
}
