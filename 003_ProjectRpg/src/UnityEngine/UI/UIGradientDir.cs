/*
 * Gradient direction for UI: vertical (0) or horizontal.
 */
namespace UnityEngine.UI
{
    public enum UIGradientDir
    {
        Vertical = 0,
        Horizontal,
    }
}
