/*
 * Plays every frame of the body's sprite set in order, each for frameTime, and repeats. Before
 * each wait, any listeners added through AddChangeFrameListener are called with the new frame
 * index, so other code can react to specific frames. Disabling clears the listeners.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PlayingAnimation : CatAnimation
{
    [SerializeField] protected SpriteChanger body = null;
    [SerializeField] private float frameTime = 0.2f;

    UnityAction<int> onChangeFrame = null;

    protected override void OnDisable()
    {
        base.OnDisable();

        // A re-enabled, reused instance starts with no listeners from its earlier use.
        onChangeFrame = null;
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Playing_body").sprites;

        body.Change(0);
    }

    public void AddChangeFrameListener(UnityAction<int> onChangeFrame)
    {
        // Listeners are chained, so each one added since the last disable is called every frame.
        if (this.onChangeFrame == null)
            this.onChangeFrame = onChangeFrame;
        else
            this.onChangeFrame += onChangeFrame;
    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            // The loop length comes from the assigned sprite set, so sets with any number of
            // frames play in full.
            for (int i = 0; i < body.length; i++)
            {
                body.Change(i);
                if (onChangeFrame != null)
                    onChangeFrame(i);
                yield return new WaitForAnimationTime(this, frameTime);
            }
        }
    }
}
