/*
 * A popup message box. Init sets the message and builds one button per entry of values from the
 * prefab under the container. If the option gives a deactivation time, it starts a countdown that
 * keeps those buttons non-interactable until the time runs out. A button click calls Complete with
 * that button's index, and OnHideLayer calls it with CANCEL_MESSAGE. Complete invokes onComplete
 * and, while isCompleteAfterDestroy is true (Awake sets it), destroys the box. OnDestroy then
 * reports to onDestroy, which UIEventHandler uses to reveal the next queued dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 팝업 메세지 창을 나타낼때 쓰는 클래스.
/// 데이터로 UI.DialogBox 검색해서 쓰자.
/// </summary>
public class DialogBox : MonoBehaviour, ILayerUI
{
    /// <summary>
    /// Button indices start at 0, so -1 never collides with a real button.
    /// </summary>
    public const int CANCEL_MESSAGE = -1;

	[SerializeField]
	protected Button    _prefab;
	[SerializeField]
	protected RectTransform _dialog;
	[SerializeField]
	protected Text      _text;
	[SerializeField]
	protected RectTransform _container;
    
	/// <summary>
	/// Seconds left before the buttons become interactable. WaitButtonActive counts it down in
	/// place, so it ends at 0 or below and a later OnEnable won't restart the wait.
	/// </summary>
	private float buttonDeactivationTime;

	public float width
	{
		get{ return _dialog.sizeDelta.x; }
		set{ _dialog.sizeDelta = new Vector2( value, _dialog.sizeDelta.y ); }
	}
	public float height
	{
		get{ return _dialog.sizeDelta.y; }
		set{ _dialog.sizeDelta = new Vector2( _dialog.sizeDelta.x, value ); }
	}
	public Vector2 size
	{
		get{ return _dialog.sizeDelta; }
		set{ _dialog.sizeDelta = value; }
	}

	public Text	textComponent
	{
		get{ return _text; }
	}
	public string text
	{
		get{ return _text.text; }
		set{ _text.text = value; }
	}

	public HorizontalLayoutGroup container
	{
		get { return _container.GetComponent<HorizontalLayoutGroup>(); }
	}
	public Button[] buttons
	{
		// Looked up on every access, so it includes the buttons Init adds. Inactive children are
		// skipped.
		get { return _container.GetComponentsInChildren<Button>(); }
	}

	protected virtual void Awake()
	{
        isCompleteAfterDestroy = true;
	}
	protected virtual void Update()
	{
		if(onUpdate != null)
			onUpdate();
	}
	protected virtual void OnDestroy()
	{
		if(onDestroy != null)
			onDestroy(this);
	}
	protected virtual void OnEnable()
	{
		// Unity stops coroutines when an object is disabled, so an interrupted wait resumes here
		// with the time that was left.
		if(buttonDeactivationTime > 0f && waitButtonActive == null)
			waitButtonActive = StartCoroutine(WaitButtonActive());
	}
	protected virtual void OnDisable()
	{
		// The coroutine is already stopped by Unity; clearing the handle lets OnEnable start a new
		// one.
		waitButtonActive = null;
	}

	public void OnHideLayer()
	{
        Complete(CANCEL_MESSAGE);
	}

	/// <summary>
	/// 메세지박스 초기화
	/// </summary>
	/// <param name="onComplete"> Complete 컴포넌트가 호출됬을때 Action. </param>
	/// <param name="text"> 메세지박스에 표시할 text. </param>
	/// <param name="values"> 버튼에 표시할 text배열. 버튼개수. </param>
	public virtual void Init(UnityEngine.Events.UnityAction<int> onComplete, UIEventHandler.AlertOption option, string text, string[] values)
	{
		this.onComplete    = onComplete;
		this.text       = text;
		// A null option keeps the current time, zero by default, so the buttons are usable at
		// once.
		if (option != null)
			this.buttonDeactivationTime = option.buttonDeactivationTime;

		for(int i = 0; i < values.Length; ++i)
		{
			Button button = Instantiate(_prefab);
			button.transform.SetParent(_container, false);
			// The index is stored in the name and parsed back on click, so renaming a button
			// changes the number sent. For example, values {"Yes","No"} creates buttons named "0"
			// and "1", and clicking "No" completes with 1.
			button.name = i.ToString();
			button.GetComponentInChildren<Text>().text = values[i];
			button.onClick.AddListener(() =>
			{
				Complete(int.Parse(button.gameObject.name));
			});
		}

		// When UIEventHandler deactivates a queued box right after Init, OnDisable drops this
		// coroutine and OnEnable restarts it once the box is shown.
		if(buttonDeactivationTime > 0f && waitButtonActive == null)
			waitButtonActive = StartCoroutine(WaitButtonActive());
	}

	/// <summary>
	/// 입력받은 값을 이벤트에 보내고 해당 게임 오브젝트를 파괴합니다.
	/// </summary>
	public virtual void Complete(int number)
	{
        if(onComplete != null)
			onComplete(number);

        // onComplete runs before Destroy, so its handler still sees a live box.
        if(isCompleteAfterDestroy)
			Destroy(gameObject);
	}

	private IEnumerator WaitButtonActive()
	{
		foreach(var button in buttons)
		{
			button.interactable = false;
		}

		while(buttonDeactivationTime > 0f)
		{
			yield return null;
			// Counts down by TimeManager's delta. A 1.5 s wait at 0.5 per frame ends after the
			// third frame.
			buttonDeactivationTime -= TimeManager.inst.deltaTime;
		}

		foreach(var button in buttons)
		{
			button.interactable = true;
		}

		waitButtonActive = null;
	}

    /// <summary>
    /// 창이 닫힐 때가 아니라 Complete를 호출할 때 파괴되는지 여부.
    /// </summary>  
    public bool isCompleteAfterDestroy
    {
        get;
        set;
    }

    public UnityAction<int>     onComplete;
	public UnityAction<DialogBox>	onDestroy;
	public UnityAction	    onUpdate;
	/// <summary>
	/// Null when no countdown runs; guards against starting a second one.
	/// </summary>
	private Coroutine		waitButtonActive;
}
