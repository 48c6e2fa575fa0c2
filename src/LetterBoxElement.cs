/*
 * Shows one letter in the box, with its message, quantity, creation date and item icon. Tapping
 * the row sends it to LetterBox.GetReward, which reads its id, its letter and its icon position
 * for the reward animation.
 */
using UnityEngine;
using UnityEngine.UI;
using VelvoMex.UGUI;
using System;

public class LetterBoxElement : MonoBehaviour {
    [SerializeField] Image _image;
    public Image image => _image;
    public Sprite sprite => image.sprite;
    [SerializeField] Text count;
    [SerializeField] Text title;
    [SerializeField] Text date;

    LetterBox letterBox;
    public Vector3 iconStartPos => image.rectTransform.position;
    public UserRecord.Letter letter;
    /// <summary>
    /// The row's index from the last Refresh, not an identifier stored in the letter; GetReward
    /// claims by this index.
    /// </summary>
    public int id;

    public void Init(int id, LetterBox letterBox, UserRecord.Letter letter) {
        this.id = id;
        this.letterBox = letterBox;
        this.letter = letter;
        title.text = this.letter.message;
        count.text = GameUtils.NumberToUnitString(this.letter.quantity);
        // createdAt is in Unix epoch milliseconds. The unspecified-kind epoch is treated as UTC by
        // ToLocalTime before the date is formatted.
        date.text = new DateTime(1970, 1, 1).AddMilliseconds(this.letter.createdAt).ToLocalTime().ToString("yyyy.MM.dd");
        // The item kind selects the icon atlas, and any kind not listed uses the general item
        // atlas.
        switch(letter.kind) {
            case ItemKind.Money:
                image.sprite = AtlasManager.Get("MoneyAtlas").Find(letter.key);
                break;
            case ItemKind.Interior:
                image.sprite = AtlasManager.Get("InteriorIconAtlas").Find(letter.key);
                break;
            case ItemKind.Snack:
                image.sprite = AtlasManager.Get("BuffIconAtlas").Find(letter.key);
                break;
            default:
                image.sprite = AtlasManager.Get("ItemIconAtlas").Find(letter.key);
                break;
        }
    }

    public void OnClick() {
        letterBox.GetReward(this);
    }
}
