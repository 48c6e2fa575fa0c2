/*
 * Shows a sleeping cat of a random kind with a crown that follows its animation frames. Awake
 * hides both objects until Init runs, and OnEnable calls Init when autoInit is set. Init picks a
 * key from the shared cat list, loads that cat's atlas group into the sleep animation and anchors
 * its sprite at bottom center. It then moves the crown to the framePos entry for each sprite
 * change.
 */
using System.Collections.Generic;
using UnityEngine;

public class King : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and filled only once, on the first Init, from the common and
    /// uncommon cat lists.
    /// </summary>
    private static List<string> catKeys;

    [SerializeField]
    private RectTransform crown;
    [SerializeField]
    private SleepAnimation sleepAni;

    [SerializeField]
    private Vector2[]
        framePos;

    [SerializeField]
    private bool autoInit = true;

    private void Awake()
    {
        sleepAni.PropertyInitialize();
        crown.gameObject.SetActive(false);
        sleepAni.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (autoInit) Init();
    }

    public void Init()
    {
        crown.gameObject.SetActive(true);
        sleepAni.gameObject.SetActive(true);

        if (catKeys == null)
        {
            catKeys = new List<string>();
            catKeys.AddRange(IDatabase<CatDatabase>.inst.commonCats);
            catKeys.AddRange(IDatabase<CatDatabase>.inst.uncommonCats);
        }

        // Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can come
        // up; a key "X" loads the group "Cat/XAtlasGroup".
        var key = catKeys[Random.Range(0, catKeys.Count)] + "AtlasGroup";
        var sg = AtlasManager.GetGroup("Cat/" + key, false);

        sleepAni.Init(sg, null, null, 0);

        var sc = sleepAni.GetComponentInChildren<SpriteChanger>(true);
        // framePos needs an entry for every frame index the sprite changer reports, starting with
        // frame 0 here.
        crown.anchoredPosition = framePos[0];

        var sctr = sc.transform as RectTransform;
        sctr.anchorMin = new Vector2(0.5f, 0);
        sctr.anchorMax = new Vector2(0.5f, 0);
        sctr.pivot = new Vector2(0.5f, 0);

        // On each sprite change the crown moves to the position stored for that frame index.
        sc.AddSpriteChangeListener(
            (int index) => { crown.anchoredPosition = framePos[index]; }
        );
    }
}
