/*
 * Mediator that owns the guide view. When the view reports completion, it stores HasGuide as 1 in
 * PlayerPrefs and registers the home menu mediator.
 */
using UnityEngine;

public class GuideMediator : PureMVC.Patterns.Mediator, PureMVC.Interfaces.IMediator
{
    public new const string NAME = "GuideMediator";
    public GuideMediator() : base(NAME)
    {
        GuideView view = new GuideView();
        ViewComponent = view;
        view.CompleteGuide += OnGuideComplete;
    }

    private GuideView GuideView
    {
        get { return viewComponent as GuideView; }
    }

    private void OnGuideComplete()
    {
        PlayerPrefs.SetInt("HasGuide", 1);
        Facade.RegisterMediator(new HomeMenuMediator());
    }

    public void StartGuide()
    {
        // Advances the view past its first panel.
        GuideView.Step1();
    }
}
