/*
 * Swaps a scene sprite between its original and an event version found by name in an area-specific
 * atlas. Every instance shares one statically cached atlas, which is reloaded whenever the default
 * area key changes. The original sprite is captured once, so turning the event off restores it.
 */
using UnityEngine;
using JUtils;

public class EventCampObject : MonoBehaviour {
    private static string lastAreaKey;
    private static SpriteAtlas _atlas;

    public static SpriteAtlas atlas {
        get {
            // The cache is rebuilt on first use or after an area switch; for example, area key A
            // loads the atlas at "Event/A_Event".
            if (_atlas == null || lastAreaKey != AreaManager.inst.DEFAULT_AREA_KEY) {
                lastAreaKey = AreaManager.inst.DEFAULT_AREA_KEY;
                _atlas = AtlasManager.Get("Event/" + lastAreaKey + "_Event");
            }
            return _atlas;
        }
    }

    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] string spriteName;
    
    bool initiailized;
    Sprite originSprite;
    
    void Awake() {
        if (!initiailized)
            Init();
    }

    void Init() {
        originSprite = spriteRenderer.sprite;
        initiailized = true;        
    }

    /// <summary>
    /// Init runs here as well as in Awake, so the original sprite is captured before any swap even
    /// if this is called first.
    /// </summary>
    public void SetActiveEventObject(bool active) {
        if (!initiailized)
            Init();

        if (active) {
            var sprite = atlas.Find(spriteName);
            if (sprite != null)
                spriteRenderer.sprite = sprite;
            else {
                Logger.LogError("스프라이트 없어요");
                spriteRenderer.sprite = originSprite;
            }
        } else {
            spriteRenderer.sprite = originSprite;
        }
    }
}
