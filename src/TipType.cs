/// <summary>
/// Kind of a tip dialog (TipInfo.tipType).
/// </summary>
public enum TipType
{
    Normal
}
