/*
 * Selects a gradient's direction and whether it spans globally or locally.
 */
namespace UnityEngine.UI.Extensions
{
	public enum GradientDir
    {
        Vertical = 0,
        Horizontal = 1,
        DiagonalLeftToRight = 2,
        DiagonalRightToLeft = 3
    }

    public enum GradientMode
    {
        Global = 0,
        Local = 1
    }
}
