/*
 * Shows the area map, lets the player pick an unlocked area, and flies a hot air balloon marker to
 * it along a dotted path. Init lays out the map: it shows only unlocked area points, puts the
 * balloon on the current area and scrolls the map root to center it. SetMovePath runs a coroutine
 * that fills campPoints with the start point followed by pooled path markers. MoveHotAirBalloon
 * then locks input, and its coroutine steps the balloon through campPoints to the target while
 * draining fuel and scrolling the map. Closing or cancelling stops the path coroutine and returns
 * the markers to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AreaUI : MonoBehaviour, ILayerUI, IPointerClickHandler
{
	[SerializeField]
	ScrollRect scrollRect;

	[SerializeField]
	FuelUI fuelUI;

	[SerializeField]
	RectTransform areaPointRoot;

	[SerializeField]
	RectTransform hotAirBalloon;

	[SerializeField]
	Image isLock;

	[SerializeField]
	GameObject xButton;

	[SerializeField]
	AreaInfoBox _infoBox;
	public AreaInfoBox infoBox { get { return _infoBox; } }

	[SerializeField]
	BuyCampDetailView detailView;

	public static AreaUI inst { get; private set; }

	/// <summary>
	/// Every AreaPoint under this object, inactive ones included, gathered once in Awake.
	/// </summary>
	AreaPoint[] points;
	/// <summary>
	/// The point the balloon sits on; path segments and the distance used for marker count are
	/// measured from it.
	/// </summary>
	AreaPoint currentAreaPoint;
	/// <summary>
	/// Set when a path is drawn; a second SetMovePath call with the same point is treated as
	/// confirming the move.
	/// </summary>
	AreaPoint targetAreaPoint;
	public float prevFuel { get; private set; }
	public string targetArea { get; private set; }

	/// <summary>
	/// Index 0 is the start point's own RectTransform and the rest are pooled markers, so only
	/// entries from index 1 on go back to the pool.
	/// </summary>
	List<RectTransform> campPoints;
	/// <summary>
	/// Leftmost allowed x of areaPointRoot; the root is kept between this negative value and 0.
	/// </summary>
	const float areaPointRootLength = 2560 ;

	Coroutine campPointsCoroutine;
	/// <summary>
	/// The first child's CanvasGroup; its raycasts are switched off during a flight so the map
	/// can't be clicked.
	/// </summary>
	CanvasGroup background;

	void Awake()
	{
		inst = this;
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		// Passing true includes inactive children, so locked points that Init hides are still
		// found later.
		points = GetComponentsInChildren<AreaPoint>(true);

		gameObject.SetActive(false);
		infoBox.gameObject.SetActive(false);

		campPoints = new List<RectTransform>();

		// Requires the first child to carry a CanvasGroup.
		background = transform.GetChild(0).GetComponent<CanvasGroup>();
	}

	public void Init()
	{
		SoundManager.inst.Play2DSE("Sound/DropScroll09 - Mono");

		infoBox.gameObject.SetActive(false);
		isLock.gameObject.SetActive(false);
		xButton.SetActive(true);

		AreaDatabase areaDB = IDatabase<AreaDatabase>.inst;
		UnlockDatabase unlockDB = IDatabase<UnlockDatabase>.inst;
		for (int i = 0; i < points.Length; ++i)
		{
			// Each point's key must exist in areaInfo, or the dictionary lookup fails.
			AreaDatabase.AreaData areaData = areaDB.areaInfo[points[i].key];

            if (unlockDB.IsUnlockKeys(areaData.unlockKeys))
            {
                points[i].gameObject.SetActive(true);
            }
            else
            {
                points[i].gameObject.SetActive(false);
                // Locked points are skipped before Init, so they are never set up and can't become
                // the current point.
                continue;
            }

			points[i].Init(fuelUI, areaData.name);

			// In an event area or the CATNIP area, the balloon is placed on the default area
			// instead of the current one.
			if(AreaManager.inst.currentAreaInfo.kind == AreaKind.EventArea || AreaManager.inst.GetCurrentAreaKey() == Define.CATNIP)
			{
				if (points[i].key == areaDB.GetDefaultArea())
                {
                    currentAreaPoint = points[i];
                    hotAirBalloon.gameObject.SetActive(true);
                    hotAirBalloon.anchoredPosition = currentAreaPoint.GetComponent<RectTransform>().anchoredPosition;
                }
            }
			else
			{
                if (points[i].key == areaDB.GetCurrentArea())
                {
                    currentAreaPoint = points[i];
                    hotAirBalloon.gameObject.SetActive(true);
                    hotAirBalloon.anchoredPosition = currentAreaPoint.GetComponent<RectTransform>().anchoredPosition;
                }
            }
		}
		RemovePoint();
		SetAreaPointRoot();
		// Keeps the scroll position inside 0..1 after the root was moved by SetAreaPointRoot.
		scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition);
		gameObject.SetActive(true);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnCloseAreaInfoBox();
	}

	public void OnHideLayer()
	{
		TryClose();
	}

	public void ViewDetail(AreaDatabase.AreaData info)
	{
		// The second argument is true when at most one camp has been bought.
		detailView.Init(info, IDatabase<AreaDatabase>.inst.GetBoughtCampCount() <= 1);
	}

	void RemovePoint()
	{
		// Starts at 1 because campPoints[0] is the current area point's own transform, which does
		// not belong to the pool.
		for (int i = 1; i < campPoints.Count; ++i)
		{
			ObjectPoolManager.inst.Return(campPoints[i]);
		}
		campPoints.Clear();
	}

	void SetAreaPointRoot()
	{
		Vector3 pos = Camera.main.WorldToScreenPoint(hotAirBalloon.position);
		// Pixels between the balloon and the horizontal screen center; for example, balloon at x
		// 300 on a 1080-wide screen gives 540 - 300 = 240, so the root moves right by 240.
		float distance = (Screen.width / 2) - pos.x;

		areaPointRoot.anchoredPosition += new Vector2(distance, 0);

		// Clamps the root so the map never scrolls past either end.
		if (areaPointRoot.anchoredPosition.x < -areaPointRootLength)
		{
			areaPointRoot.anchoredPosition = new Vector2(-areaPointRootLength, 0);
		}
		else if (areaPointRoot.anchoredPosition.x > 0)
		{
			areaPointRoot.anchoredPosition = Vector2.zero;
		}
	}

	public void OnButtonClick()
	{
		gameObject.SetActive(false);
	}

	public void OnClose()
	{
		TryClose();
	}

	void TryClose()
	{
		// While the balloon is flying, close requests are ignored so the flight can finish and
		// restore the UI.
		if (!AreaManager.inst.moving)
		{
			SoundManager.inst.Play2DSE("Sound/DropScroll09 - Mono");
			gameObject.SetActive(false);
			targetAreaPoint = null;
			GameManager.inst.gameState = GameManager.GameState.Normal;
		}
	}

	public void OnCloseAreaInfoBox()
	{
		// A non-null coroutine means a path was drawn; it is stopped and its markers returned
		// before the target is cleared.
		if (campPointsCoroutine != null)
		{
			StopCoroutine(campPointsCoroutine);
			RemovePoint();
			targetAreaPoint = null;
		}

		// The sound plays only when a visible box is actually being hidden.
		if (infoBox.gameObject.activeInHierarchy)
		{
			SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
		}

		infoBox.gameObject.SetActive(false);
	}

	public Sprite GetAreaIcon(string key)
	{
		for (int i = 0; i < points.Length; ++i)
		{
			// Linear search by key; returns null when no point matches.
			if (points[i].key == key) return points[i].GetComponent<Image>().sprite;
		}
		return null;
	}

	public void ChangeBaseCampImage()
	{
		AreaDatabase areaDB = IDatabase<AreaDatabase>.inst;
		for (int i = 0; i < points.Length; ++i)
		{
			if (!points[i].isBaseCamp)
			{
				continue;
			}
			// Among base camps, only the one that is the default area shows its active camp image.
			points[i].SetActiveCampImage(points[i].key == areaDB.GetDefaultArea());
		}
	}

	public void SetMovePath(AreaPoint targetPoint)
	{
		// Any path still being drawn is stopped and its markers returned before a new one is
		// built.
		if (campPointsCoroutine != null)
		{
			StopCoroutine(campPointsCoroutine);
			RemovePoint();
		}

		// A repeat selection redraws the path with no delay between markers and starts the move
		// through the info box; a new selection draws markers 0.1 s apart.
		if (targetAreaPoint == targetPoint)
		{
			campPointsCoroutine = StartCoroutine(SetMovePathCoroutine(targetPoint, 0));
			
			infoBox.OnMoveClick();
		}
		else
		{
			campPointsCoroutine = StartCoroutine(SetMovePathCoroutine(targetPoint, 0.1f));
		}
	}

	public void MoveHotAirBalloon(AreaInfoBox.MoveState state)
	{
		// Locks the UI for the flight; the coroutine restores the raycasts, the lock image and the
		// game state when it ends.
		AreaManager.inst.moving = true;
		xButton.SetActive(false);
		background.blocksRaycasts = false;
		isLock.gameObject.SetActive(true);

		infoBox.gameObject.SetActive(false);
		StartCoroutine(MoveHotAirBalloonCoroutine(state));
	}

	IEnumerator SetMovePathCoroutine(AreaPoint targerPoint, float time)
	{
		targetAreaPoint = targerPoint;
        // CATNIP and Palace targets get no path, so campPoints stays empty and the flight
        // coroutine jumps straight to the target.
        if (targetAreaPoint.key == Define.CATNIP || targetAreaPoint.key == "Palace")
        {
            yield break;
        }

        float total = Vector2.Distance(targetAreaPoint.GetComponent<RectTransform>().anchoredPosition, currentAreaPoint.GetComponent<RectTransform>().anchoredPosition);
		// One marker per 100 units of distance, e.g. 450 units gives divide 4 and 3 markers at
		// 1/4, 2/4 and 3/4 of the way. Under 200 units divide is 2, giving one marker halfway.
		int divide = Mathf.Max(2, (int)total / 100);

		Vector2 direction = targetAreaPoint.GetComponent<RectTransform>().anchoredPosition - currentAreaPoint.GetComponent<RectTransform>().anchoredPosition;
		Vector2 distance = direction / divide;

		campPoints.Add(currentAreaPoint.GetComponent<RectTransform>());
		for (int i = divide - 1; i > 0; --i)
		{
			RectTransform pointer = ObjectPoolManager.inst.GetObjectComponent<RectTransform>("CampPath");
			pointer.SetParent(areaPointRoot);
			pointer.anchoredPosition = currentAreaPoint.GetComponent<RectTransform>().anchoredPosition;
			// Since i runs downward, markers are added from the one nearest the start to the one
			// nearest the target, which is the order the flight follows.
			pointer.anchoredPosition += direction - distance * i;
			pointer.localScale = Vector3.one;
			// Keeps the balloon drawn above the newly parented marker.
			hotAirBalloon.SetAsLastSibling();
			campPoints.Add(pointer);

			yield return new WaitForSeconds(time);
		}
	}

	IEnumerator MoveHotAirBalloonCoroutine(AreaInfoBox.MoveState state)
	{
		float accumTime = 0;
		float duration = 0.3f;
		float totalCost = 0;
		bool finish = false;
		int  point = 0;
		// Only MoveState.Others costs fuel; a cost of 1 is spread over the whole flight.
		float cost = state == AreaInfoBox.MoveState.Others ? 1 : 0;
		Vector2 targetPos = targetAreaPoint.GetComponent<RectTransform>().anchoredPosition;

		AreaManager.inst.SetPrevFuel(AreaManager.inst.GetFuel());
		AreaManager.inst.SetTargetFuel(cost);
		AreaManager.inst.SetTargetArea(targetAreaPoint.key);
		AreaManager.inst.SetMoving(true);

		SoundObject loopSE = SoundManager.inst.Play2DSE("Sound/The Happy Rabbit", string.Empty, null, true);
		while (true)
		{

            // Matches the empty path left by SetMovePathCoroutine for these keys: the balloon is
            // snapped to the target with no animation.
            if (targetAreaPoint.key == Define.CATNIP || targetAreaPoint.key == "Palace")
            {
                hotAirBalloon.anchoredPosition = targetPos;
                break;
            }


            yield return new WaitForEndOfFrame();

            accumTime += TimeManager.inst.deltaTime;
            float t = accumTime / duration;
            // Equals cost * deltaTime / (duration * campPoints.Count), so the flight of Count
            // segments of 0.3 s spends about cost in total; with 4 points and deltaTime 0.02 each
            // frame costs 0.02 / 1.2 ≈ 0.0167.
            float fuelCost = cost / (duration * campPoints.Count / TimeManager.inst.deltaTime);
            totalCost += fuelCost;

            // Stops deducting once the running total passes 1, so frame-time rounding can't take
            // more than the full cost.
            if (totalCost <= 1f)
            {
                AreaManager.inst.AccumlateFuel(-fuelCost);
            }

            // Read before finish can change this frame, so arrival happens only after the final
            // segment to the target has itself passed t > 1.
            bool arrived = finish && t > 1f;
            if (!finish)
            {
                // Moves from campPoints[point] to the next one; t may slightly exceed 1 on the
                // frame a segment ends.
                hotAirBalloon.anchoredPosition = Vector3.Lerp(campPoints[point].anchoredPosition, campPoints[point + 1].anchoredPosition, t);
            }
            else
            {
                hotAirBalloon.anchoredPosition = Vector3.Lerp(campPoints[point + 1].anchoredPosition, targetAreaPoint.GetComponent<RectTransform>().anchoredPosition, t);
            }

            if (t > 1f)
            {
                // Example with 4 points: segments 0→1, 1→2 and 2→3 run, then point + 1 = 3 reaches
                // Count - 1 and the last leg goes from campPoints[3] to the target.
                if (point + 1 >= campPoints.Count - 1)
                {
                    finish = true;
                }
                else
                {
                    ++point;
                }
                accumTime = 0;
            }

            Vector3 pos = Camera.main.WorldToScreenPoint(hotAirBalloon.position);
            float distance = (Screen.width / 2) - pos.x;

            // The root follows the balloon toward the screen center, but only while it hasn't
            // reached its left or right limit.
            if (pos.x > Screen.width / 2)
            {
                if (areaPointRoot.anchoredPosition.x > -areaPointRootLength)
                {
                    areaPointRoot.anchoredPosition += new Vector2(distance, 0);
                }
            }
            else if (pos.x < Screen.width / 2)
            {
                if (areaPointRoot.anchoredPosition.x < 0)
                {
                    areaPointRoot.anchoredPosition += new Vector2(distance, 0);
                }
            }

            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition);
            // The flight arrives once the last segment, to the target, is complete.
            if (arrived)
            {
                hotAirBalloon.anchoredPosition = targetPos;

                yield return new WaitForSeconds(0.5f);
                break;
            }
			
		}


		// After the loop the info box gets the move state, input is unlocked and the looping
		// flight sound is stopped.
		infoBox.EndUpdate(state);
		background.blocksRaycasts = true;
		isLock.gameObject.SetActive(false);
		GameManager.inst.gameState = GameManager.GameState.Normal;

		loopSE.Stop();

	}
}
