/*
 * On the first Awake of any instance, installs the Android message forwarder and points
 * UnityDependency's scene events and delegates at SceneManager, so code using UnityDependency sees
 * scenes only as SceneCompat values built by Wrap.
 */
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace TapjoyUnity.Internal
{
	public sealed class TapjoyUnityInit : MonoBehaviour
	{
        private static bool initialized = false;

        private void Awake()
        {
            // The flag is static and shared by all instances, so a second TapjoyUnityInit object,
            // for example one in a reloaded scene, adds no duplicate scene handlers.
            if (initialized) return;

            initialized = true;

            // Set up message forwarder singleton.
            ApiBindingAndroid.Install();

            // Wire up compatibility wrapper.
            SceneManager.activeSceneChanged += (oldScene, newScene) => UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
            SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
            SceneManager.sceneUnloaded += (scene) => UnityDependency.OnSceneUnloaded(Wrap(scene));
            UnityDependency.sceneCount = () => SceneManager.sceneCount;
            UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
            UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));
            UnityDependency.ToJson = JsonUtility.ToJson;
        }

        private static SceneCompat Wrap(Scene scene)
        {
            return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
	}
}
