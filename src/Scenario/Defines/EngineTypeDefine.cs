namespace Scenario.Defines
{
    /// <summary>
    /// 사운드의 종류
    /// </summary>
    public enum SoundType
    {
        /// <summary>
        /// The first member of each enum here (normal, center, add, none) is its default value.
        /// </summary>
        normal,
        bgm,
        dialog
    }

    /// <summary>
    /// 음악의 재생 위치
    /// </summary>
    public enum SoundPosition
    {
        center,
        left,
        right
    }

    /// <summary>
    /// 가감(증가, 차감)
    /// </summary>
    public enum AddOrSub
    {
        add,
        sub
    }

    /// <summary>
    /// 씬 이동 연출
    /// </summary>
    public enum SceneTransition
    {
        none,
        fade,
        light
    }
}
