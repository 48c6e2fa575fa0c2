/*
 * Shows the sprite that matches GameOption.currLanguage on an Image or SpriteRenderer, or in each
 * slot of a sibling SpriteChanger, and refreshes it on every enable. Init records the current
 * sprite names once, and RefreshImage then looks up those same names in the atlas from
 * AtlasManager.GetLanguageAtlas. When notUseLanguageAtlas is set, the sprite comes from the
 * serialized info array instead. When mindlessness is set, nothing happens until Init is called
 * from outside.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class UIImageLocalizer : MonoBehaviour
{
    [Header("수동으로 Init하고 싶을때.. (예외상황 처리용)")]
    [Header("Init이 호출되지 않으면 관련기능이 작동하지 않는다")]
    [SerializeField]
    private bool mindlessness;
    [Header("SpriteAtlas를 사용하지 않고 직접 캐싱한걸 사용하고 싶을 때(Loading, Opening전용)")]
    [SerializeField]
    private bool notUseLanguageAtlas;
    [System.Serializable]
    public struct LocalizeImageInfo
    {
        public SystemLanguage language;
        public Sprite sprite;
    }
    [SerializeField]
    private LocalizeImageInfo[] info;

    private bool initialized;
    private string[] originSpriteName;

    /// <summary>
    /// The getter prefers an Image over a SpriteRenderer, but the setter writes to both if both are
    /// present.
    /// </summary>
    private Sprite sprite
    {
        get
        {
            var image = GetComponent<Image>();
            if (image != null)
                return image.sprite;

            var spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
                return spriteRenderer.sprite;

            return null;
        }
        set
        {
            var image = GetComponent<Image>();
            if (image != null)
                image.sprite = value;

            var spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
                spriteRenderer.sprite = value;
        }
    }

    private void OnEnable()
    {
        RefreshImage();
    }

    /// <summary>
    /// Names are captured only once, before any swap, so later refreshes always search the atlas by
    /// the original names.
    /// </summary>
    public void Init()
    {
        if (notUseLanguageAtlas == true)
        {
            initialized = true;
            return;
        }

        var speriteChanger = GetComponent<SpriteChanger>();
        if (speriteChanger != null)
        {
            originSpriteName = new string[speriteChanger.length];
            for(var i = 0; i < originSpriteName.Length; ++i)
            {
                // Empty slots leave a null name, which RefreshImage skips.
                if (speriteChanger.sprites[i] != null)
                    originSpriteName[i] = speriteChanger.sprites[i].name;
            }
        }
        else
        {
            originSpriteName = new string[] { sprite.name };
        }
        initialized = true;
    }

    public virtual void RefreshImage()
    {
        if (initialized == false)
        {
            // Without mindlessness, the first refresh runs Init itself.
            if (mindlessness)
                return;

            Init();
        }

        var spriteChanger = GetComponent<SpriteChanger>();
        if(notUseLanguageAtlas == true)
        {
            // The first entry matching the language wins; if none matches, the sprite stays as it
            // is.
            for (int i = 0; i < info.Length; i++)
            {
                if (info[i].language == GameOption.currLanguage)
                {
                    sprite = info[i].sprite;
                    break;
                }
            }
        }
        else if (GameUtils.IsLocalized(GameOption.currLanguage))
        {
            var languageAtlas = AtlasManager.GetLanguageAtlas();
            if (spriteChanger != null)
            {
                for (int i = 0; i < originSpriteName.Length; ++i)
                {
                    if( string.IsNullOrEmpty(originSpriteName[i]) == false )
                    {
                        var newSprite = languageAtlas.Find(originSpriteName[i]);
                        // A name missing from the atlas keeps the slot's current sprite.
                        if(newSprite != null)
                            spriteChanger.sprites[i] = newSprite;
                    }
                }
                // Reapplying the current index makes the displayed sprite use the updated array.
                spriteChanger.Change(spriteChanger.index);
            }
            else
            {
                var newSprite = languageAtlas.Find(originSpriteName[0]);
                if (newSprite != null)
                    sprite = newSprite;
            }
        }
        
    }

}
