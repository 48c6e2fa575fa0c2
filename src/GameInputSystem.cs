/*
 * Turns raw touch and mouse input into game actions each frame. Every new touch gets a particle
 * effect, Escape is routed to the loading screen, the UI layers or the quit prompt, and the
 * primary button's press, hold and release go through PointDown, PointMove and PointUp. A press on
 * UI only sets pointDownEventType, which later blocks money-bundle pickup. A press elsewhere
 * raycasts the 2D world for cats, FunnyCats or camp points. catEvent, funnyCat and longClickState
 * carry state from press to release.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameInputSystem : MonoBehaviour
{
	/// <summary>
	/// Hold time compared against TimeManager's deltaTime sum; a FunnyCat held this long without
	/// dragging switches to edit mode instead of counting as a tap.
	/// </summary>
	private const float LONG_TOUCH_TIME = 1;
	[SerializeField]
	private InteriorUI interiorUI;
	[SerializeField]
	private EventSystem eventSystem;
	[SerializeField]
	private Canvas canvas;

	private bool catEvent = false;
	private FunnyCat funnyCat;

	private Vector2 startPos;

	public enum LongClickState
	{
		None,
		Begin,
		Stationary,
		Cancel,
	}

	public enum EventType
	{
		None,
		UI,        // ui를 눌르고 스크롤
	}

	private float longClickCheckTime;
	private LongClickState longClickState = LongClickState.None;

	private EventType pointDownEventType;
	
	/// <summary>
	/// Shared by PointDown and PointMove; a ray meeting more than ten colliders keeps only ten
	/// hits, and the loops read just the first hitCount entries.
	/// </summary>
	private RaycastHit2D[] hits = new RaycastHit2D[10];

	private void Awake()
	{
	}

	private void Update()
	{
		foreach (var touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				Vector3 touchPosition = MeowCamera.cam.ScreenToWorldPoint(touch.position);
				touchPosition.z = 0;
				TouchEffect(touchPosition);
			}
		}
		
		// Research mode still shows touch effects but ignores Escape and all pointer handling
		// below.
		if (GameManager.inst.gameState == GameManager.GameState.Research) return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UI.inst.IsActiveLoading())
			{
				return;
			}
			
			// A loading screen swallows Escape; otherwise the topmost UI layer closes, and only
			// when nothing was closed does the quit prompt appear.
			if (UIEventHandler.CloseLastLayer(canvas) != UIEventHandler.CloseLayerResult.Null)
			{
				return;
			}
			
			UI.inst.QuitMessage();
		}

		if (Input.GetMouseButtonDown(0))
		{
			// 참고: 스크롤 중에 활성화되면 안 되는 객체에 이벤트 탐지할 경우 (최초에 레이캐스트로 검출됨)
			// pointDownEventType 값을 적절하게 설정해줘야 함.
			// UI 객체 위 여부를 체크하는 로직인 IsPointerOverUIObject(Input.mousePosition)를 사용하면
			// 다른 객체에서는 이벤트가 발생하지 않는 문제가 발생함.
			if (GameUtils.IsPointerOverUIObject(Input.mousePosition))
			{
				pointDownEventType = EventType.UI;
			}
			else
			{
				pointDownEventType = EventType.None;
				if (GameManager.inst.editState == GameManager.EditState.None)
				{
					startPos = Input.mousePosition;
					PointDown();
				}
				else
				{
					EditCampPointUI.inst.SetEditState(GameManager.EditState.None);
				}
			}

			// Returning here keeps PointMove and the hold timer from running on the press frame,
			// and a press released in that same frame never reaches PointUp.
			return;
		}

		if (Input.GetMouseButton(0))
		{
			// The squared threshold avoids a square root: with a threshold of 10 pixels the limit
			// is 100, so a move of (6, 8) squares to exactly 100 and does not cancel.
			if (longClickState == LongClickState.Begin)
			{
				// 누른경우 드래그했다면 캔슬
				if (((Vector2)Input.mousePosition - startPos).sqrMagnitude >
				    eventSystem.pixelDragThreshold * eventSystem.pixelDragThreshold)
				{
					longClickState = LongClickState.Cancel;
				}

				longClickCheckTime += TimeManager.inst.deltaTime;

				if (longClickCheckTime >= LONG_TOUCH_TIME)
				{
					longClickState = LongClickState.Stationary;
					EditCampPointUI.inst.SetEditState(GameManager.EditState.Edit);
				}
			}

			PointMove();
		}

		if (Input.GetMouseButtonUp(0))
		{
			PointUp();
		}
	}

	private void PointDown()
	{
		// The press that starts a research is released during it, when Update returns before
		// PointUp, so each press starts with the cat event cleared.
		catEvent = false;
		var ray = MeowCamera.cam.ScreenPointToRay(Input.mousePosition);
		var hitCount = Physics2D.GetRayIntersectionNonAlloc(ray, hits, 20f);
		
		if (GameManager.inst.editState == GameManager.EditState.None)
		{
			for (int i = 0; i < hitCount; i++)
			{
				// A null collider ends the whole method, so the second pass below does not run
				// either.
				if (hits[i].collider == null)
				{
					return;
				}

				if (!catEvent && !interiorUI.placingInterior)
				{
					var stray = hits[i].collider.GetComponentInParent<StrayCat>();
					if (stray != null)
					{
						stray.OnMouseEvent();
						catEvent = true;
						return;
					}
					
					var visit = hits[i].collider.GetComponentInParent<VisitCat>();
					if (visit != null)
					{
						visit.OnMouseEvent();
						catEvent = true;
						return;
					}
				}
			}
		}

		for (int i = 0; i < hitCount; i++)
		{
			if (hits[i].collider == null)
			{
				return;
			}

			if (!interiorUI.placingInterior)
			{
				funnyCat = hits[i].collider.GetComponentInParent<FunnyCat>();
				if (funnyCat != null)
				{
					longClickState = LongClickState.Begin;
					longClickCheckTime = 0;
					return;
				}
			}

			var camp = hits[i].collider.GetComponentInParent<CampPoint>();
			if (camp != null)
			{
				camp.OnMouseEvent();
				return;
			}
		}
	}

	private void PointMove()
	{
		if (GameManager.inst.editState != GameManager.EditState.None)
		{
			return;
		}
		
		if (!catEvent)
		{
			if (pointDownEventType == EventType.None)  // PointDown 이벤트에 대한 처리가 없는 경우만 드래그 허용!
			{
				var ray = MeowCamera.cam.ScreenPointToRay(Input.mousePosition);
				var hitCount = Physics2D.GetRayIntersectionNonAlloc(ray, hits, 20f);
				for (int i = 0; i < hitCount; i++)
				{
					var bund = hits[i].collider.GetComponentInParent<MoneyBundle>();
					if (bund != null)
					{
						bund.OnGet();
						return;
					}
				}
			}
		}
	}

	private void PointUp()
	{
		if (GameManager.inst.editState != GameManager.EditState.None)
		{
			return;
		}
		
		// Still Begin means the button came up before the hold time passed and without dragging
		// past the threshold, so this counts as a tap on the cat.
		if (longClickState == LongClickState.Begin && funnyCat != null && funnyCat.gameObject.activeInHierarchy) // 롱터치 상태에서 터치가 종료됨
		{
			funnyCat.Touch();
		}

		// After a stray or visit cat press, funnyCat and longClickState are left as they are.
		if (catEvent == true)
		{
			catEvent = false;
			return;
		}
		
		funnyCat = null;
		longClickState = LongClickState.None;
	}

	private void TouchEffect(Vector3 pos)
	{
		var effect = ObjectPoolManager.inst.GetObjectComponent<ParticleSystem>("TouchEffect");
		effect.transform.position = pos;
	}
}
