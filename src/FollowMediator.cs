/// <summary>
/// PureMVC mediator that builds a FollowView as its view component and answers its Recenter event
/// by recentering the VR module, then starting the guide when no HasGuide preference exists.
/// </summary>
public class FollowMediator : PureMVC.Patterns.Mediator
{
	public new const string NAME = "FollowMediator";

	public FollowMediator() : base (NAME)
	{
		var view = new FollowView();
        ViewComponent = view;
        view.Recenter += OnRecenterClick;
    }

    private FollowView FollowView
    {
        get 
        {
            return (FollowView)ViewComponent;
        }
    }

    private void OnRecenterClick() 
    {
        var vrModule = BaseVRModule.SetupVRModule();
        vrModule.Recenter();
        // The guide starts only while the HasGuide key is absent; this method does not store that
        // key itself.
        if(!UnityEngine.PlayerPrefs.HasKey("HasGuide"))
        {
            var guideMediator = Facade.RetrieveMediator(GuideMediator.NAME) as GuideMediator;
            guideMediator.StartGuide();
        }
    }
}
