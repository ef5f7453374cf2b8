// Stand-in for PureMVC's Facade (PureMVC.Patterns): one shared instance that keeps mediators by
// name and hands each notification to the mediators that listed its name.
using System.Collections.Generic;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
    public class Facade : IFacade
    {
        static IFacade instance;

        readonly Dictionary<string, IMediator> mediators = new Dictionary<string, IMediator>();
        readonly Dictionary<string, List<IMediator>> interests = new Dictionary<string, List<IMediator>>();

        protected Facade()
        {
        }

        public static IFacade Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Facade();
                }
                return instance;
            }
        }

        // Keeps the mediator under its name, records the notifications it listens for, then calls
        // its OnRegister. A second mediator under a name already taken is ignored.
        public virtual void RegisterMediator(IMediator mediator)
        {
            if (mediators.ContainsKey(mediator.MediatorName))
            {
                return;
            }
            mediators[mediator.MediatorName] = mediator;
            IList<string> names = mediator.ListNotificationInterests();
            if (names != null)
            {
                foreach (string name in names)
                {
                    if (!interests.TryGetValue(name, out List<IMediator> listeners))
                    {
                        listeners = new List<IMediator>();
                        interests[name] = listeners;
                    }
                    listeners.Add(mediator);
                }
            }
            mediator.OnRegister();
        }

        // The mediator registered under the name, or null.
        public virtual IMediator RetrieveMediator(string mediatorName)
        {
            IMediator mediator;
            mediators.TryGetValue(mediatorName, out mediator);
            return mediator;
        }

        // Proxies are never registered here (nothing in the program registers one), so every name
        // answers null.
        public virtual IProxy RetrieveProxy(string proxyName)
        {
            return null;
        }

        // Calls HandleNotification on each mediator that listed this name, in registration order.
        public virtual void SendNotification(string notificationName, object body = null, string type = null)
        {
            List<IMediator> listeners;
            if (!interests.TryGetValue(notificationName, out listeners))
            {
                return;
            }
            INotification note = new Notification(notificationName, body, type);
            foreach (IMediator mediator in listeners.ToArray())
            {
                mediator.HandleNotification(note);
            }
        }
    }
}
