/*
 * Shows a totem sprite from the TotemAtlas for the given key, or clears the sprite when the key is
 * empty. Its id is its sibling index.
 */
using UnityEngine;

public class CampTotem : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    public string totemKey { get; private set; }

    public int id => transform.GetSiblingIndex();

    public bool isEmpty => string.IsNullOrEmpty(totemKey);


    #region 장식하기

    public void Refresh(string totemKey)
    {
        this.totemKey = totemKey;

        if (isEmpty)
        {
            spriteRenderer.sprite = null;
            return;
        }

        spriteRenderer.sprite = AtlasManager.Get("TotemAtlas", true).Find(totemKey);
        // Each filled refresh gets a random tilt; the int overload yields -10 to 9 degrees.
        transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(-10, 10));
    }

    #endregion 장식하기
}
