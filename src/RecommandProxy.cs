using PureMVC.Interfaces;

/// <summary>
/// The recommendation data RecommandMediator looks up by name on registration. It holds no data.
/// </summary>
public class RecommandProxy : IProxy
{
}
