/*
 * Chooses whether a tooltip follows the mouse or snaps to a point.
 */
namespace Selbera.DynamicDataDisplay.Controls.ToolTips
{
    public enum ToolTipHoverMode
    {
        FollowMouse = 0,
        SnapToNearestPoint = 1,
    }
}
