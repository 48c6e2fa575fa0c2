namespace Framework
{
    /// <summary>
    /// tagNum defaults to 0. Default values are compiled into each call site, so changing the
    /// default needs callers recompiled.
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// timernumber tag num 혹은 별도로 정해지진 않앗지만 태그를 이용할수 있다.
        /// </summary>
        void ProcessTimeOver(int tagNum = 0);
    }
}
