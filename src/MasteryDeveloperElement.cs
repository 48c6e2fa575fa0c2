/*
 * One row of the mastery list: shows the current level's name and short text, plus the next
 * level's price unless the mastery is at max level, and opens the detail view on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MasteryDeveloperElement : MonoBehaviour
{
	[SerializeField]
	Image image;

	[SerializeField]
	Text title;

	[SerializeField]
	Text explain;

	[SerializeField]
	Button costButton;

	[SerializeField]
	Text costLabel;

	[SerializeField]
	Image costImage;


	MasteryDeveloperUI developerUI;

	public MasteryKind key { get; private set; }


	public void Init(MasteryDeveloperUI masteryUI, MasteryKind key, Sprite sprite)
	{
		developerUI = masteryUI;

		this.key = key;
		image.sprite = sprite;
		Refresh();
	}

	public void OnClick()
	{
		// Tapping a maxed mastery does nothing, so the detail view never opens for a level that
		// has no next level.
		if (!developerUI.IsMaxLevel(key, IDatabase<MasteryDatabase>.inst.GetCurrentLevel(key)))
		{
			developerUI.ViewDetail(key, image.sprite);
		}
    }

	public void Refresh()
	{
		int level = IDatabase<MasteryDatabase>.inst.GetCurrentLevel(key);
        var masteryInfo = IDatabase<MasteryDatabase>.inst.GetMasteryInfo(key, level);

        title.text = string.Format("{0} Lv {1}", masteryInfo.Name, level);
		// The list row uses Explain2, while the detail view uses Explain.
		explain.text = masteryInfo.Explain2;

		if (!developerUI.IsMaxLevel(key, IDatabase<MasteryDatabase>.inst.GetCurrentLevel(key)))
		{
			costLabel.text = Calculator.MasteryLevelUpPrice(key, level + 1).ToString();
			// White when the player has enough medals for the next level, otherwise the false
			// color.
			costLabel.color = developerUI.IsUpgradable(key, level) ? GameProperty.TRUE_COLOR_WHITE : GameProperty.FALSE_COLOR;

			costButton.enabled = true;
			costLabel.enabled = true;
			costImage.enabled = true;
		}
		else
		{
			// At max level the price, button and currency icon are hidden.
			costButton.enabled = false;
			costLabel.enabled = false;
			costImage.enabled = false;
		}
	}
}
