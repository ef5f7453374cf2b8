/// <summary>
/// Video quality; the int value is what the device is given for a download.
/// </summary>
public enum Definition
{
    SD,
    HD,
    UHD,
    Auto
}
