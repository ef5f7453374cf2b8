/*
 * Mediator that creates the recommendation view and looks up the RecommandProxy from the facade
 * once it is registered. It declares interest in one notification name, whose switch case has no
 * statements.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class RecommandMediator : Mediator, IMediator
{
    public new const string NAME = "RecommandMediator";
    public RecommandMediator() : base(NAME)
    {
        ViewComponent = new RecommandView();
    }

    #region PureMVC override

    public override void OnRegister()
    {
        base.OnRegister();
        // The as-cast leaves recommandProxy null if no proxy has that name or if the proxy has
        // another type.
        recommandProxy = Facade.RetrieveProxy("RecommandProxy") as RecommandProxy;
    }

    private RecommandView RecommandView
    {
        get { return viewComponent as RecommandView; }
    }
    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = new List<string>();
        // This name must match the sent notification exactly, including the double c.
        interests.Add("ReccommandView");
        return interests;
    }

    public override void HandleNotification(INotification note)
    {
        switch (note.Name)
        {
            case "ReccommandView":
                break;
        }
    }

    #endregion

    #region Data

    private RecommandProxy recommandProxy;

    #endregion
}
