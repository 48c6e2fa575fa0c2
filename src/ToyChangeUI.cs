/*
 * The toy inventory panel. Awake creates one pooled ToyElement per toy under the layout and then
 * sets initialize. Refresh reads the current toy key and marks the matching element Use and all
 * others None. Close plays a sound, clears UI.inst.OpenMenu and hides the panel. OnClose and
 * OnHideLayer both route to Close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 장난감의 창을 관리하는 스크립트(인벤토리)
/// </summary>
public class ToyChangeUI : MonoBehaviour, ILayerUI
{
    [SerializeField] private RectTransform layout;

    private bool initialize;

    private ItemDatabase.ToyInfo[] toys;
    private ToyElement[] elements;
    private string useToy;

    private UserDatabase userDB { get { return UserDatabase.inst; } }

    private void Awake()
    {
        var atlas = AtlasManager.Get("ToyAtlas", false);

        toys = ItemDatabase.inst.toy;
        elements = new ToyElement[toys.Length];
        for (int i = 0; i < toys.Length; i++)
        {
            elements[i] = ObjectPoolManager.inst.GetObjectComponent<ToyElement>("ToyElement");
            elements[i].transform.SetParent(layout, false);
            elements[i].Init(this, toys[i], atlas.Find(toys[i].key), ToyElement.State.None);
        }

        useToy = userDB.GetCurrentToyKey();

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // Unity calls OnEnable after Awake, so with initialize already set the first activation
        // runs Refresh and applies the real states.
        initialize = true;
    }

    private void OnEnable()
    {
        if (!initialize)
        {
            return;
        }
        Refresh();
    }

    public void OnClose()
    {
        Close();
    }

    public void OnHideLayer()
    {
        Close();
    }

    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        UI.inst.OpenMenu = false;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 새로고침 (초기화됐을때만.)
    /// </summary>
    public void Refresh()
    {
        if (!initialize)
        {
            return;
        }

        useToy = userDB.GetCurrentToyKey();
        for (int i = 0; i < elements.Length; i++)
        {
            // Keys are compared as strings. If the current key matches no toy, every element gets
            // None.
            if (useToy == elements[i].info.key)
            {
                elements[i].Refresh(ToyElement.State.Use);
            }
            else
            {
                elements[i].Refresh(ToyElement.State.None);
            }
        }
    }
}
