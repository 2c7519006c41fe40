/*
 * Declares touch-camera options: scroll damping, movement plane, perspective zoom mode and snap
 * angle.
 */
namespace BitBenderGames
{
    public enum AutoScrollDampMode
    {
        DEFAULT,
        SLOW_FADE_OUT,
        CUSTOM
    }

    public enum CameraPlaneAxes
    {
        XY_2D_SIDESCROLL,
        XZ_TOP_DOWN
    }

    public enum PerspectiveZoomMode
    {
        FIELD_OF_VIEW,
        TRANSLATION
    }

    public enum SnapAngle
    {
        Straight_0_Degrees,
        Diagonal_45_Degrees
    }
}
