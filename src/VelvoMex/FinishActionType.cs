/*
 * Chooses what happens when something finishes: nothing, deactivate, destroy or restart.
 */
namespace VelvoMex
{
    public enum FinishActionType
    {
        None,
        ActiveFalse,
        Destroy,
        Restart
    }
}
