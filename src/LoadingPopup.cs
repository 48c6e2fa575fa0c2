/*
 * Spins the loading icon clockwise at 120 degrees per second of game time, and starts from upright
 * each time it is enabled.
 */
using UnityEngine;

public class LoadingPopup : MonoBehaviour {
    [SerializeField] RectTransform target;
    const float SPEED = 120;

    void OnEnable() {
        target.rotation = Quaternion.identity;
    }

    void Update () {
        target.rotation = Quaternion.Euler(0, 0, target.rotation.eulerAngles.z - SPEED * TimeManager.inst.deltaTime);
    }
}
