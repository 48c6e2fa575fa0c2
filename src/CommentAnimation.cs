/*
 * Animates the comment-office figure. InitSprite loads the arm, body, ear and tail frames.
 * AnimationUpdate switches the interior's body and monitor pieces to their second frame, then
 * cycles through eight poses.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 도도리 댓글 관리 사무소 연출
/// </summary>
public class CommentAnimation : CatAnimation
{
    [SerializeField] private SpriteChanger body;
    [SerializeField] private SpriteChanger arm;
    [SerializeField] private SpriteChanger ear;
    [SerializeField] private SpriteChanger tail;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        arm.sprites = group.Find("Comment_arm").sprites;
        body.sprites = group.Find("Comment_body").sprites;
        ear.sprites = group.Find("Comment_ear").sprites;
        tail.sprites = group.Find("Comment_tail").sprites;

        // Only on a UI canvas: shows frame 0 and sizes each Image to its sprite's native size so
        // the parts line up.
        if (rectTransform != null)
        {
            arm.Change(0);
            body.Change(0);
            ear.Change(0);
            tail.Change(0);
            arm.image.SetNativeSize();
            body.image.SetNativeSize();
            ear.image.SetNativeSize();
            tail.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        // Pieces are looked up by name, so the interior needs pieces called body and monitor.
        interior.FindPiece("body").Change(1);
        interior.FindPiece("monitor").Change(1);
        body.Change(0);

        // Each of the eight poses holds for 0.2 s, so one loop lasts 1.6 s; the ear moves back and
        // forth only on poses two and six, while the tail steps through fold, shake and three
        // shake speeds.
        const float time = 0.2f;
        while (true)
        {
            arm.Change((int)Arm.Default);
            ear.Change((int)Ear.Default);
            tail.Change((int)Tail.Fold);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.Point);
            ear.Change((int)Ear.BackAndForward);
            tail.Change((int)Tail.Shake);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.ModeChange);
            ear.Change((int)Ear.Default);
            tail.Change((int)Tail.SlowShake);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.Point);
            ear.Change((int)Ear.Default);
            tail.Change((int)Tail.MiddleShake);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.Default);
            ear.Change((int)Ear.Default);
            tail.Change((int)Tail.FastShake);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.Point);
            ear.Change((int)Ear.BackAndForward);
            tail.Change((int)Tail.MiddleShake);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.ModeChange);
            ear.Change((int)Ear.Default);
            tail.Change((int)Tail.SlowShake);
            yield return new WaitForAnimationTime(this, time);

            arm.Change((int)Arm.Point);
            ear.Change((int)Ear.Default);
            tail.Change((int)Tail.Shake);
            yield return new WaitForAnimationTime(this, time);
        }
    }
}
