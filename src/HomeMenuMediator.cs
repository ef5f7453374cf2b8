/*
 * Mediator that creates the home menu view and exposes it typed. It lists no notification
 * interests, and its handler has no body.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer.View.Internal;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class HomeMenuMediator : Mediator, IMediator
{
    public new const string NAME = "HomeMenuMediator";
    public HomeMenuMediator() : base(NAME)
    {
        ViewComponent = new HomeMenuView();
    }

    private HomeMenuView HomeMenuView
    {
        // The as-cast yields null if viewComponent holds some other type.
        get { return viewComponent as HomeMenuView; }
    }

    #region PureMVC override

    public override void OnRegister()
    {
        base.OnRegister();
    }

    public override IList<string> ListNotificationInterests()
    {
        // An empty list registers this mediator for no notifications.
        IList<string> interests = new List<string>();
        return interests;
    }

    public override void HandleNotification(INotification note)
    {
        
    }

    #endregion
}
