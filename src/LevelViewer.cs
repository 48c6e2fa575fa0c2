/*
 * Shows the level number, an experience bar that eases toward the real experience total, a fading
 * popup for each gain, and a percentage. A displayed total and a tracked level move forward every
 * frame, and the bar rolls over at each level threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelViewer : MonoBehaviour {
    [SerializeField] Text levelLabel;
    [SerializeField] Text incExpLabel;
    [SerializeField] Text expRatioLabel;
    [SerializeField] Slider slider;
    
    /// <summary>
    /// refLv's demand value is the bar's lower bound and starts one below the user level. curr is
    /// the smoothed total that the bar displays.
    /// </summary>
    int refLv;
    double curr;

    void Awake() {
        // Starts fully transparent so the gain popup stays hidden until the first gain.
        incExpLabel.color = new Color(incExpLabel.color.r, incExpLabel.color.g, incExpLabel.color.b, 0);
    }

    void Start () {
        RefreshLevel();
        refLv = IDatabase<UserDatabase>.inst.GetUserLevel() - 1;
        curr = IDatabase<UserDatabase>.inst.record.exp;
        expRatioLabel.text = string.Format("{0:0.##}%",IDatabase<UserDatabase>.inst.GetCurrentExp()/IDatabase<UserDatabase>.inst.GetCurrentDemandExp()*100);
        IDatabase<UserDatabase>.inst.AddExpChangeListener(OnChangeExp);
        IDatabase<UserDatabase>.inst.onChangeLv += (int lv) => {
            RefreshLevel();
        };
    }

    void LateUpdate() {
        double exp = IDatabase<UserDatabase>.inst.record.exp;
        double demandExp = Calculator.DemandExp(refLv);
        double currLvMaxExp = Calculator.DemandExp(refLv+1);

        // Closes 2×deltaTime of the remaining gap each frame. With a gap of 100 and a delta of
        // 0.016, it moves 3.2.
        curr += (exp - curr)*TimeManager.inst.deltaTime*2;
        // A loop rather than a single check, so a large gain can pass several level thresholds in
        // one frame.
        while(curr >= currLvMaxExp) {
            ++refLv;
            demandExp = Calculator.DemandExp(refLv);
            currLvMaxExp = Calculator.DemandExp(refLv+1);
        }

        // With bounds of 100 and 200 and curr at 150, the bar is 0.5. A zero numerator gives 0.
        slider.normalizedValue = Mathf.Clamp01((float)(curr - demandExp == 0 ? 0 : (curr - demandExp) / (currLvMaxExp-demandExp)));
    }

    void OnChangeExp(double accum) {
        // The gain is rounded, shown in solid black, and faded out over one second.
        incExpLabel.text = string.Format("+ {0}",GameUtils.NumberToUnitString(System.Math.Round(accum)));
        incExpLabel.color = Color.black;
        incExpLabel.CrossFadeAlpha(0, 1, false);
        expRatioLabel.text = string.Format("{0:0.##}%", IDatabase<UserDatabase>.inst.GetCurrentExp() / IDatabase<UserDatabase>.inst.GetCurrentDemandExp() * 100);
    }

    void RefreshLevel() {
        levelLabel.text = string.Format("Lv {0}", IDatabase<UserDatabase>.inst.GetUserLevel());
    }
}
