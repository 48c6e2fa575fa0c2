/*
 * Callback for a timer running out, with an optional tag defaulting to zero.
 */
namespace VelvoMex
{
    public interface ITimer
    {
        void OnTimeOver(int tagNum = 0);
    }
}
