/*
 * Three-panel onboarding view. Construction shows only the step1 panel and Step1() switches to
 * step2. The play button then shows step3, and the entry button destroys the view and raises
 * CompleteGuide.
 */
using System;
using Galrinex.VrPlayer.View.Internal;
using UnityEngine;
using UnityEngine.UI;

public class GuideView : BaseView
{
    public Action CompleteGuide;

    public GuideView() : base("GuideView", ViewType.FollowRoot, ViewMode.None)
    {
        Transform btnPlay = viewObject.transform.Find("Step2/BtnPlay");
        btnPlay.GetComponent<Button>().onClick.AddListener(Step2);
        Transform btnEntry = viewObject.transform.Find("Step3/BtnEntry");
        btnEntry.GetComponent<Button>().onClick.AddListener(Step3);
        step1 = viewObject.transform.Find("Step1").gameObject;
        step2 = viewObject.transform.Find("Step2").gameObject;
        step3 = viewObject.transform.Find("Step3").gameObject;

        step1.SetActive(true);
        step2.SetActive(false);
        step3.SetActive(false);
    }

    private GameObject step1, step2, step3;

    /// <summary>
    /// Hides step1 and shows step2. Each StepN method activates panel N+1, and Step3 ends the guide
    /// instead.
    /// </summary>
    public void Step1()
    {
        step1.SetActive(false);
        step2.SetActive(true);
        step3.SetActive(false);
    }

    private void Step2()
    {
        step1.SetActive(false);
        step2.SetActive(false);
        step3.SetActive(true);
    }

    private void Step3()
    {
        // The view is destroyed before CompleteGuide is raised, so handlers must not use it.
        Destroy();
        if (CompleteGuide != null)
        {
            CompleteGuide();
        }
    }
}
