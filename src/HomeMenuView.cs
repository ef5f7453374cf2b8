/*
 * Home menu with a big and a small toggle row, each selecting the same six content categories. The
 * handler of each toggle writes Type when that toggle turns on. ChangeState swaps which row is
 * visible and turns on the toggle at index (int)Type in that row, so the selection carries over
 * between sizes.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer.View.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HomeMenuView : BaseView
{
    public SelectedType Type { get; private set; }
    public ViewState State { get; private set; }

    public HomeMenuView() : base("HomeMenuView", ViewType.WorldRoot, ViewMode.None)
    {
        // FindToggle and FindSmallToggle search these groups, so both must be set before the
        // registrations below.
        btnGroup = viewObject.transform.FindChild("BtnGroup");
        smallBtnGroup = viewObject.transform.FindChild("SmallBtnGroup");
        //1
        FindToggle("BtnRecommand", OnRecommandChanged);
        FindToggle("BtnPanorama", OnPanoramaChanged);
        FindToggle("BtnMovie3D", OnMovie3DChanged);
        FindToggle("BtnBrand", OnBrandChanged);
        FindToggle("BtnSubject", OnSubjectChanged);
        FindToggle("BtnLocal", OnLocalChanged);
        //2
        FindSmallToggle("BtnSmallRecommand", OnSmallRecommandChanged);
        FindSmallToggle("BtnSmallPanorama", OnSmallPanoramaChanged);
        FindSmallToggle("BtnSmall3D", OnSmall3DChanged);
        FindSmallToggle("BtnSmallBrand", OnSmallBrandChanged);
        FindSmallToggle("BtnSmallSubject", OnSmallSubjectChanged);
        FindSmallToggle("BtnSmallLocal", OnSmallLocalChanged);

        // Selects the first big toggle. If that changes its value, its listener sets Type to
        // Recommand.
        normalToggles[0].isOn = true;
    }

    public void ChangeState(ViewState state)
    {
        // Calls with the current state return early, so they do not re-select toggles.
        if (State == state)
        {
            return;
        }
        State = state;
        if (state == ViewState.Big)
        {
            btnGroup.ActiveObj(true);
            smallBtnGroup.ActiveObj(false);
            // Indexing by (int)Type relies on SelectedType values matching the order of adding:
            // Recommand, Panorama, Movie3D, Brand, Subject, Local. Setting isOn raises that
            // toggle's handler, which writes the same Type back.
            normalToggles[(int)Type].isOn = true;
        }
        else
        {
            btnGroup.ActiveObj(false);
            smallBtnGroup.ActiveObj(true);
            smallToggles[(int)Type].isOn = true;
        }
    }

    private void FindToggle(string name, UnityAction<bool> OnToggleChanged)
    {
        // This throws if the named child or its Toggle component is missing. Each toggle's list
        // position is the order in which it was added.
        Toggle toggle = btnGroup.FindChild(name).GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleChanged);
        normalToggles.Add(toggle);
    }

    private void FindSmallToggle(string name, UnityAction<bool> OnToggleChanged)
    {
        Toggle toggle = smallBtnGroup.FindChild(name).GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleChanged);
        smallToggles.Add(toggle);
    }

    private void OnRecommandChanged(bool value)
    {
        // Only the toggle turning on updates Type; the off event of the toggle that was selected
        // before is ignored.
        if (!value)
            return;
        Type = SelectedType.Recommand;
    }

    private void OnPanoramaChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Panorama;
    }

    private void OnMovie3DChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Movie3D;
    }

    private void OnBrandChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Brand;
    }

    private void OnSubjectChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Subject;
    }

    private void OnLocalChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Local;
    }

    private void OnSmallRecommandChanged(bool value)
    {
        // The small handlers mirror the big ones, so either row sets the same Type.
        if (!value)
            return;
        Type = SelectedType.Recommand;
    }

    private void OnSmallPanoramaChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Panorama;
    }

    private void OnSmall3DChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Movie3D;
    }

    private void OnSmallBrandChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Brand;
    }

    private void OnSmallSubjectChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Subject;
    }

    private void OnSmallLocalChanged(bool value)
    {
        if (!value)
            return;
        Type = SelectedType.Local;
    }

    private Transform btnGroup;
    private Transform smallBtnGroup;
    private List<Toggle> normalToggles = new List<Toggle>();
    private List<Toggle> smallToggles = new List<Toggle>();
}
