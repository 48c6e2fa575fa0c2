/*
 * Holds references to one flowerpot's UI pieces and records the plant image's rect transform the
 * first time any instance wakes, so every pot can later put its plant back into that shared pose.
 * Init hides the tick label, both need markers and both animator objects. ResetPlantTransform
 * copies the stored pose onto this pot's plant.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlowerpotInfo : MonoBehaviour {
    [SerializeField] private Text _remainTick;
    [SerializeField] private Image _plant;
    [SerializeField] private GameObject _soil;
    [SerializeField] private GameObject _needWater;
    [SerializeField] private GameObject _needFertilizer;
    [SerializeField] private Text _fertilizer;
    [SerializeField] private Animator _waterAnime;
    [SerializeField] private Animator _fertilizerAnime;

    /// <summary>
    /// Static and nullable, so one pose is shared by all instances and is filled only once;
    /// ResetPlantTransform reads .Value, which throws if no instance has woken yet.
    /// </summary>
    public static RectTransformData? orgData { get; private set; }
    public Text remainTick { get { return _remainTick; } set { _remainTick = value; } }
    public Image plant { get { return _plant; } set { _plant = value; } }
    public GameObject soil { get { return _soil; } set { _soil = value; } }
    public GameObject needWater { get { return _needWater; } set { _needWater = value; } }
    public GameObject needFertilizer { get { return _needFertilizer; } set { _needFertilizer = value; } }
    public Text fertilizer { get { return _fertilizer; } set { _fertilizer = value; } }
    public Animator waterAnime { get { return _waterAnime; } set { _waterAnime = value; } }
    public Animator fertilizerAnime { get { return _fertilizerAnime; } set { _fertilizerAnime = value; } }

    /// <summary>
    /// Snapshot of four rect transform values; anchoredPosition is held as a Vector3 built from the
    /// Vector2, so z is zero and is dropped again when Reset writes it back.
    /// </summary>
    public struct RectTransformData {
        public Vector3 anchoredPosition;
        public Vector2 pivot;
        public Quaternion localRotation;
        public Vector3 localScale;

        public RectTransformData(RectTransform rt) {
            this.anchoredPosition = rt.anchoredPosition;
            this.pivot = rt.pivot;
            this.localRotation = rt.localRotation;
            this.localScale = rt.localScale;
        }

        public void Reset(RectTransform rt) {
            rt.anchoredPosition = this.anchoredPosition;
            rt.pivot = this.pivot;
            rt.localRotation = this.localRotation;
            rt.localScale = this.localScale;
        }
    }

    private void Awake()
    {
        // Only the first instance to wake records its plant, so the pose every pot resets to comes
        // from whichever pot woke first.
        if (FlowerpotInfo.orgData.HasValue == false)
            FlowerpotInfo.orgData = new RectTransformData(this.plant.rectTransform);
    }

    public void Init()
    {
        this.remainTick.gameObject.SetActive(false);
        this.needWater.SetActive(false);
        this.needFertilizer.SetActive(false);
        this.waterAnime.gameObject.SetActive(false);
        this.fertilizerAnime.gameObject.SetActive(false);
    }

    public void ResetPlantTransform()
    {
        FlowerpotInfo.orgData.Value.Reset(this.plant.rectTransform);
    }
}
