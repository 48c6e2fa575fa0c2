namespace VelvoMex {
	using UnityEngine;
	using UnityEngine.SceneManagement;

	/// <summary> MonoBehaviour singleton class (has not to be alone on a game object). </summary>
	[DisallowMultipleComponent]
	public abstract class MonobehaviourSingleton<T> : JMonoBehaviour where T : MonobehaviourSingleton<T> {
		public static readonly Color LOG_COLOR_NAME   = JLogger.pink;
		public static readonly Color LOG_COLOR_FORMAT = JLogger.green;

		static T _inst = null;
		static public T inst {
			get {
				if(_inst == null) {
					// 이미 생성되어 있는 인스턴스가 있는가
					_inst = FindObjectOfType<T>();
					// 생성되어 있는 인스턴스가 없다면
					if( _inst == null ) {
						// 타입 이름과 동일한 게임오브젝트 생성
						GameObject go = new GameObject(typeof(T).Name);
						// Kept inactive so Awake does not run before CreationInitialize;
						// activating it afterwards runs Awake, which then sees this instance as
						// inst.
						go.SetActive(false);
						_inst = go.AddComponent<T>();
						_inst.CreationInitialize();
						go.SetActive(true);
					}
				}
				return _inst;
			}
		}

		/// <summary> hasInstance is not null. </summary>
		static public bool hasInst { get { return _inst != null; } }
		
		/// <summary>
		/// Sealed so subclasses cannot skip the duplicate check; they hook in through
		/// RuntimeInitialize instead.
		/// </summary>
		protected sealed override void Awake() {
			// trans 컴포넌트가 이 객체라면 (한번만 실행된다고 보장합니다.)
			if(inst == this) {
				// Only a root object can be marked DontDestroyOnLoad, so a child singleton stays
				// tied to its parent's lifetime.
				if(transform.parent == false) {
					DontDestroyOnLoad(gameObject);
				}
				RuntimeInitialize();
			}
			else {
				// 이미 해당 타입의 객체가 존재하므로 해당 객체를 파괴한다.
				Log(LogType.Log, "Destroying multiple singleton instance...");
				// Destroys the whole game object, not just this component, so other components
				// sharing it go too.
				Destroy(gameObject);
			}
		}

		/// <summary> Called by 'inst' property on very first instance creation time. </summary>
		protected virtual void CreationInitialize() {
			Log(LogType.Log, "Created.");
		}

		/// <summary> Called by 'Awake()'. </summary>
		protected virtual void RuntimeInitialize() {
			Log(LogType.Log, "Initializing...");
		}

		/// <summary> Called when scene loaded. </summary>
		protected virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		}

		protected override void OnDestroy () {
			// Clears the static only if this is the registered instance, so a destroyed duplicate
			// leaves the live one in place.
			if(_inst == this) {
				_inst = null;
			}
			base.OnDestroy();
		}

		protected virtual void OnSceneUnloaded(Scene scene) {
		}

		public void EmptyFunction() { }
		public virtual void Log(LogType type, string logFormat, params string[] args) {
			JLogger.Log(type, this, GetFormatedLogString(logFormat, args));
		}
		public virtual void Log(LogType type, Color color, string logFormat, params string[] args) {
			Log(type, logFormat, args);
		}
		public virtual string GetFormatedLogString(string logFormat, params string[] args) {
			return string.Format(logFormat, args);
		}
	}
}
