/*
 * Plays a looping scratching-cat animation built from four sprite parts. The first OnEnable loads
 * the body, tail and hand frames from one atlas group. Each OnEnable starts a coroutine that steps
 * the parts to new frames every 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatTimebar : MonoBehaviour {
    [SerializeField]
    private SpriteChanger body;
    [SerializeField]
    private SpriteChanger tail;
    [SerializeField]
    private SpriteChanger leftHand;
    [SerializeField]
    private SpriteChanger rightHand;

    /// <summary>
    /// Limits the atlas lookup to the first enable; later enables reuse the frames already
    /// assigned.
    /// </summary>
    private bool initialized;


    private void Init() {
        SpriteAtlasGroup atlas = AtlasManager.GetGroup("Cat/Common_Solid_YellowAtlasGroup", false);
        body.sprites = atlas.Find("Scratching_body").sprites;
        tail.sprites = atlas.Find("Scratching_tail").sprites;
        leftHand.sprites = atlas.Find("Scratching_left_hand").sprites;
        rightHand.sprites = atlas.Find("Scratching_right_hand").sprites;
        initialized = true;
    }

    private void OnEnable() {
        if (!initialized) {
            Init();
        }
        StartCoroutine(AnimationUpdate());
    }

    private IEnumerator AnimationUpdate() {
        // The body stays on frame 0; only the tail and hands animate.
        body.Change(0);
        // One cycle is ten steps of 0.2 seconds, 2 seconds in all. The tail runs frames 0 to 4 and
        // back, holding 4 for two steps. The hands run frames 0 to 4 twice.
        while (true) {
            tail.Change(0);
            leftHand.Change(0);
            rightHand.Change(0);
            yield return new WaitForSeconds(0.2f);
            tail.Change(1);
            leftHand.Change(1);
            rightHand.Change(1);
            yield return new WaitForSeconds(0.2f);
            tail.Change(2);
            leftHand.Change(2);
            // In each half-cycle the right hand is hidden from the third step until the fifth,
            // where it is shown again.
            rightHand.visible = false;
            rightHand.Change(2);
            yield return new WaitForSeconds(0.2f);
            tail.Change(3);
            leftHand.Change(3);
            rightHand.Change(3);
            yield return new WaitForSeconds(0.2f);
            tail.Change(4);
            leftHand.Change(4);
            rightHand.visible = true;
            rightHand.Change(4);
            yield return new WaitForSeconds(0.2f);
            tail.Change(4);
            leftHand.Change(0);
            rightHand.Change(0);
            yield return new WaitForSeconds(0.2f);
            tail.Change(3);
            leftHand.Change(1);
            rightHand.Change(1);
            yield return new WaitForSeconds(0.2f);
            tail.Change(2);
            leftHand.Change(2);
            rightHand.Change(2);
            rightHand.visible = false;
            yield return new WaitForSeconds(0.2f);
            tail.Change(1);
            leftHand.Change(3);
            rightHand.Change(3);
            yield return new WaitForSeconds(0.2f);
            tail.Change(0);
            leftHand.Change(4);
            rightHand.Change(4);
            rightHand.visible = true;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
