// Stand-in for PureMVC's Facade (PureMVC.Patterns): one shared instance that keeps mediators by
// name.
using System.Collections.Generic;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
    public class Facade : IFacade
    {
        static IFacade instance;

        readonly Dictionary<string, IMediator> mediators = new Dictionary<string, IMediator>();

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

        // Keeps the mediator under its name, then calls its OnRegister. A second mediator under a
        // name already taken is ignored.
        public virtual void RegisterMediator(IMediator mediator)
        {
            if (mediators.ContainsKey(mediator.MediatorName))
            {
                return;
            }
            mediators[mediator.MediatorName] = mediator;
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
    }
}
