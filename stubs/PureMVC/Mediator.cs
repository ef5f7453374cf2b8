// Stand-in for PureMVC's Mediator base (PureMVC.Patterns): a name, the view it looks after, the
// shared facade, the registration hook the facade calls, and the notification hooks the program's
// mediators override (nothing sends a notification).
using System.Collections.Generic;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
    public class Mediator : IMediator
    {
        public const string NAME = "Mediator";

        protected string mediatorName;
        protected object viewComponent;

        // A null name falls back to NAME.
        public Mediator(string mediatorName, object viewComponent = null)
        {
            this.mediatorName = mediatorName ?? NAME;
            this.viewComponent = viewComponent;
        }

        public string MediatorName
        {
            get { return mediatorName; }
        }

        public object ViewComponent
        {
            get { return viewComponent; }
            set { viewComponent = value; }
        }

        public IFacade Facade
        {
            get { return Patterns.Facade.Instance; }
        }

        // The names of the notifications this mediator handles; none by default.
        public virtual IList<string> ListNotificationInterests()
        {
            return new List<string>();
        }

        public virtual void HandleNotification(INotification notification)
        {
        }

        // Called by the facade once the mediator is registered.
        public virtual void OnRegister()
        {
        }
    }
}
