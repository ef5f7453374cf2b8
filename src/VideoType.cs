/// <summary>
/// Projection of a video. The order is the order of the choices in SelectTypePage's ToggleGrid.
/// </summary>
public enum VideoType
{
    Panorama,
    LeftRight360,
    TopBottom360,
    LeftRight180,
    TopBottom180,
    LeftRight3D,
    TopBottom3D,
    Common2D,
    Cinema2D
}
