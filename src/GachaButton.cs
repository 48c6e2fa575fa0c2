/*
 * Ties one button to a draw kind, and its price is read from PalaceDatabase on every access. For
 * the ad kind, every frame it sets whether the button can be pressed from ad availability. While
 * the button is disabled, it shows a countdown to RemoteRecordManager.nextFreeFortune. Other kinds
 * return at once from both per-frame steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaButton : MonoBehaviour {
    public PalaceDatabase.GachaKind kind;

    /// <summary>
    /// Looks up the Button component on every access, not once.
    /// </summary>
    Button uiBtn => GetComponent<Button>();
    Text adGachaText { get; set; }
    public double price { get { return IDatabase<PalaceDatabase>.inst.GetGachaInfo(this.kind).price; } }

    private void Awake()
    {
        if (this.kind == PalaceDatabase.GachaKind.Adgacha)
        {
            // Only the ad button caches its text. The text steps run for that kind alone.
            this.adGachaText = this.GetComponentInChildren<Text>();
        }
    }

    private void OnEnable()
    {
        this.SetInteractable();
        this.SetAdGachaText();
    }

    private void Update()
    {
        this.SetInteractable();
        this.SetAdGachaText();
    }

    private void SetInteractable()
    {
        if (this.kind != PalaceDatabase.GachaKind.Adgacha)
        {
            return;
        }

        this.uiBtn.interactable = ADManager.inst.IsShowAds(AdKind.Fortune);
    }

    private void SetAdGachaText()
    {
        if (this.kind != PalaceDatabase.GachaKind.Adgacha)
        {
            return;
        }

        if (this.uiBtn.interactable)
        {
            this.adGachaText.text = string.Empty;
        }
        else
        {
            // Remaining ticks are clamped at zero and read as a DateTime counted from tick zero.
            // Hour, Minute and Second therefore give the remaining span. The extra second rounds
            // up, so 59 min 30 s left reads 59:31 and shows 59 minutes.
            long nextFreeTicks = RemoteRecordManager.inst.nextFreeFortune - TimeManager.inst.utcNow.Ticks;
            if (nextFreeTicks < 0)
            {
                nextFreeTicks = 0;
            }

            System.DateTime nextFreeTime = new System.DateTime(nextFreeTicks, System.DateTimeKind.Utc);
            nextFreeTime = nextFreeTime.AddSeconds(1.0);

            string nextFreeText = string.Empty;
            // Only the largest nonzero unit is shown. Because Hour wraps at 24, this reads
            // correctly only for spans under a day.
            if (nextFreeTime.Hour > 0)
            {
                nextFreeText = nextFreeTime.Hour.ToString() + UIStringKey.game_utils_hour2;
            }
            else if (nextFreeTime.Minute > 0)
            {
                nextFreeText = nextFreeTime.Minute.ToString() + UIStringKey.game_utils_minute;
            }
            else
            {
                nextFreeText = nextFreeTime.Second.ToString() + UIStringKey.game_utils_second;
            }


            this.adGachaText.text = string.Format(UIStringKey.gacha_time, nextFreeText);
        }
    }
}
