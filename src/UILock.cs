/*
 * Photo mode: OnClick hides the other UI and swaps the button for a background and camera image.
 * While the background shows, a tap plays a shutter sound, hides the camera image, shares and
 * counts one PICTURE quest step.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UILock : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] NativeShare nativeShare;
    [SerializeField] Image background, button, cameraImage;

    public void OnClick(bool value)
    {
        UI.inst.hidableUI.ToggleNothing();

        button.enabled = !value;
        background.enabled = value;
        cameraImage.enabled = value;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (background.enabled)
        {
            SoundManager.inst.Play2DSE("Sound/Camera Shutter");
            cameraImage.enabled = false;
            nativeShare.Share();

            QuestManager.inst.CheckQuestTarget("PICTURE", 1);
        }
    }
}
