/// <summary>
/// Log levels in ascending order (LogUtil.logLvl): each level above LVL_0 silences one more kind of message.
/// </summary>
public enum LogLvl
{
    LVL_0,
    LVL_1,
    LVL_2
}
