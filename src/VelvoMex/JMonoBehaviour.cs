using UnityEngine;
using UnityEngine.Events;

namespace VelvoMex
{
    /// <summary>
    /// Custom MonoBehaviour
    /// </summary>
    public abstract class JMonoBehaviour : MonoBehaviour
    {
        #region Framework_Lifecycle
        /// <summary>
        /// MonoBehaviour Awake()
        /// 
        /// Message sended when scene is loaded
        /// 
        /// Order of call :
        /// Awake()  ▶  OnEnable()  ▶  Start()  ▶  Update()
        /// </summary>
        protected virtual void Awake() { }

        /// <summary>
        /// MonoBehaviour Start()
        /// 
        /// It is called just before Update()
        /// only 1st time when enabled this object.
        /// 
        /// Order of call :
        /// Awake()  ▶  OnEnable()  ▶  Start()  ▶  Update()
        /// </summary>
        protected virtual void Start() { }

        /// <summary>
        /// MonoBehaviour OnEnable()
        /// 
        /// It is called when enabled the object.
        /// It is called when instentiate object first too.
        /// 
        /// Order of call :
        /// Awake()  ▶  OnEnable()  ▶  Start()  ▶  Update()
        /// </summary>
        protected virtual void OnEnable() { }

        /// <summary>
        /// MonoBehaviour OnDisable()
        /// 
        /// It is called when disabled the object.
        /// </summary>
        protected virtual void OnDisable() { }

        /// <summary>
        /// MonoBehaviour OnDestroy()
        /// 
        /// It is called when the MonoBehaviour will be destroyed.
        /// </summary>
        protected virtual void OnDestroy() { }

        /// <summary>
        /// MonoBehaviour Update()
        /// 
        /// Message sended once every Frame.
        /// </summary>
        protected virtual void Update() { }

        /// <summary>
        /// MonoBehaviour LateUpdate()
        /// 
        /// Message sended once every Frame.
        /// Always called after Update().
        /// </summary>
        protected virtual void LateUpdate() { }

        /// <summary>
        /// MonoBehaviour FixedUpdate()
        /// 
        /// Message sended once every Fixed Frame.
        /// </summary>
        protected virtual void FixedUpdate() { }

        /// <summary>
        /// MonoBehaviour OnApplicationQuit()
        /// 
        /// It is called when exits the Application.
        /// </summary>
        protected virtual void OnApplicationQuit() { }

        /// <summary>
        /// MonoBehaviour Reset()
        /// 
        /// Reset to default values.
        /// </summary>
        protected virtual void Reset() { }
        #endregion
    }
}
