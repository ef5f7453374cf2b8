// Stand-in for PureMVC's interfaces (PureMVC.Interfaces): the facade, mediator, notification and
// proxy contracts, with only the members the program's mediators use.

namespace PureMVC.Interfaces
{
    public interface IFacade
    {
        void RegisterMediator(IMediator mediator);

        IMediator RetrieveMediator(string mediatorName);

        IProxy RetrieveProxy(string proxyName);
    }

    public interface IMediator
    {
        string MediatorName { get; }

        void OnRegister();
    }

    public interface INotification
    {
        string Name { get; }
    }

    // A data holder a mediator looks up by name. Nothing in the program registers one, so it
    // carries no members.
    public interface IProxy
    {
    }
}
