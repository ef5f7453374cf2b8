/*
 * Drives the home menu's tab bar, which the prefab holds twice: a big grid and a small grid, each
 * with the same seven tabs. Awake looks up both sets, keeps them in fields and lists, and wires
 * each pair of matching tabs to one shared handler. A handler acts only when its tab turns on. It
 * marks that tab on in both grids, shows the big grid, clears shared selection ids in AppConst,
 * records the tab in AppConst.homeToggleIndex and opens the tab's page. Refresh reads that index
 * back to reopen the last tab, and the static MenuSwitch, MenuBig and MenuSmall let other pages
 * choose which grid is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System;

public class HomeMenuPage : UIPage
{
    /// <summary>
    /// These static toggles and the two static group objects are assigned in Awake and read by the
    /// static methods, so those methods need an instance to have run Awake first; a second
    /// instance's Awake would overwrite them.
    /// </summary>
    public static Toggle toggleHot = null;
    public static Toggle toggleThreeD = null;
    public static Toggle toggleSpe = null;
    private Toggle toggleChannel = null;
    private Toggle toggleMy = null;
    private Toggle toggleSub = null;
    private Toggle toggleHall = null;

    public static Toggle toggleHotSmall = null;
    public static Toggle toggleThreeDSmall = null;
    public static Toggle toggleSpeSmall = null;
    private Toggle toggleChannelSmall = null;
    private Toggle toggleMySmall = null;
    private Toggle toggleSubSmall = null;
    private Toggle toggleHallSmall = null;

    /// <summary>
    /// Each list holds its grid's seven tabs in the same order (hot, latest, special, channel, my,
    /// subject, hall), and TurnOffHiddenToggles walks them.
    /// </summary>
    public List<Toggle> toggleListBig = new List<Toggle>();
    public List<Toggle> toggleListSmall = new List<Toggle>();
    public static GameObject toggleGroupBig;
    public static GameObject toggleGroupSmall;

    public HomeMenuPage()
            : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/HomeMenu";
    }

    public override void Awake(GameObject go)
    {
        // Both grids and every tab below must exist under the page root with these child names; a
        // missing one makes Find return null and the following member access throws.
        toggleGroupBig = transform.Find("GridGroup").gameObject;
        toggleGroupSmall = transform.Find("GridGroupSmall").gameObject;

        toggleHot = transform.Find("GridGroup/HotBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleHot);
        toggleThreeD = transform.Find("GridGroup/LatestBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleThreeD);
        toggleSpe = transform.Find("GridGroup/SpecialBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleSpe);
        toggleChannel = transform.Find("GridGroup/ChannelBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleChannel);
        toggleMy = transform.Find("GridGroup/MyBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleMy);
        toggleSub = transform.Find("GridGroup/SubjectBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleSub);
        toggleHall = transform.Find("GridGroup/HallBtn").GetComponent<Toggle>();
        toggleListBig.Add(toggleHall);

        toggleHotSmall = transform.Find("GridGroupSmall/HotBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleHotSmall);
        toggleThreeDSmall = transform.Find("GridGroupSmall/LatestBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleThreeDSmall);
        toggleSpeSmall = transform.Find("GridGroupSmall/SpecialBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleSpeSmall);
        toggleChannelSmall = transform.Find("GridGroupSmall/ChannelBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleChannelSmall);
        toggleMySmall = transform.Find("GridGroupSmall/MyBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleMySmall);
        toggleSubSmall = transform.Find("GridGroupSmall/SubjectBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleSubSmall);
        toggleHallSmall = transform.Find("GridGroupSmall/HallBtn").GetComponent<Toggle>();
        toggleListSmall.Add(toggleHallSmall);

        // Each handler is shared by the big and the small tab of the same kind, so clicking either
        // grid runs the same code.
        toggleHot.onValueChanged.AddListener(OnClickHotBtn);
        toggleThreeD.onValueChanged.AddListener(OnClickThreeDBtn);
        toggleSpe.onValueChanged.AddListener(OnClickSpeBtn);
        toggleChannel.onValueChanged.AddListener(OnClickChannelBtn);
        toggleSub.onValueChanged.AddListener(OnClickSub);
        toggleMy.onValueChanged.AddListener(OnClickMyBtn);
        toggleHall.onValueChanged.AddListener(OnClickHallBtn);

        transform.Find("GridGroupSmall/HotBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickHotBtn);
        transform.Find("GridGroupSmall/LatestBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickThreeDBtn);
        transform.Find("GridGroupSmall/SpecialBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickSpeBtn);
        transform.Find("GridGroupSmall/ChannelBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickChannelBtn);
        transform.Find("GridGroupSmall/SubjectBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickSub);
        transform.Find("GridGroupSmall/HallBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickHallBtn);
        transform.Find("GridGroupSmall/MyBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickMyBtn);
        // Applies the CurvedUI effect through the settings on UIRoot/WorldRoot; the null check
        // covers only a missing component, since a missing WorldRoot object already throws on
        // GetComponent.
        CurvedUI.CurvedUISettings curvedUI = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curvedUI != null)
        {
            curvedUI.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        // Without the FirstUseFlag key in PlayerPrefs the menu closes itself and returns, so no
        // grid is switched and no tab is restored.
        if (PlayerPrefs.HasKey("FirstUseFlag") == false)
        {
            UIManager.ClosePage<HomeMenuPage>();
            return;
        }
        // Shows the big grid and hides the small one before any tab is switched on below.
        MenuBig();
        // Restores the last chosen tab from homeToggleIndex: 0 hot, 1 channel, 2 latest 3D, 3
        // specials, 4 subjects, 5 personal, 6 cinema hall. Setting isOn fires the matching
        // handler, which opens that page; the tabs are turned off first so a tab still on from
        // an earlier showing fires too. Any other value selects nothing.
        toggleGroupBig.GetComponent<ToggleGroup>().SetAllTogglesOff();
        switch (AppConst.homeToggleIndex)
        {
            case 0:
                toggleHot.isOn = true;
                break;
            case 1:
                MenuBig();
                toggleChannel.isOn = true;
                break;
            case 2:
                MenuBig();
                toggleThreeD.isOn = true;
                break;
            case 3:
                toggleSpe.isOn = true;
                break;
            case 4:
                toggleSub.isOn = true;
                break;
            case 5:
                MenuBig();
                toggleMy.isOn = true;
                break;
            case 6:
                MenuBig();
                toggleHall.isOn = true;
                break;
            default:
                break;
        }

    }

    public override void Hide()
    {
        base.Hide();
    }

    
    /// <summary>
    /// Handler for both hot tabs; off events, sent when another tab in the group takes over, are
    /// ignored. Both grids are activated before isOn is set so each grid's ToggleGroup, which only
    /// reacts to active toggles, switches off that grid's other tabs; MenuBig then hides the small
    /// grid again. The pano, pano child and three ids are cleared and PanoramaPage.isFirst reset
    /// before HotPage opens, and index 0 is saved for Refresh.
    /// </summary>
    private void OnClickHotBtn(bool toggle)
    {
        if (!toggle)
            return;
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleHot.isOn = true;
        toggleHotSmall.isOn = true;

        MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        AppConst.homeToggleIndex = 0;
        UIManager.ShowPage<HotPage>();

        
    }
    /// <summary>
    /// Follows the same steps as the hot handler, saving index 3 and opening BrandPage.
    /// </summary>
    private void OnClickSpeBtn(bool toggle)
    {
        if (!toggle)
            return;
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleSpe.isOn = true;
        toggleSpeSmall.isOn = true;

        MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        AppConst.homeToggleIndex = 3;
        UIManager.ShowPage<BrandPage>();
    }
    /// <summary>
    /// Does nothing while an active ThreeDPage object exists under the world root, so selecting the
    /// tab again does not reopen it. Unlike most handlers it keeps AppConst.threeID and clears only
    /// the pano ids; it saves index 2 and opens ThreeDPage.
    /// </summary>
    private void OnClickThreeDBtn(bool toggle)
    {
        if (!toggle)
            return;
        var threeDPage = GameObject.Find("UIRoot/WorldRoot/ThreeDPage");
        if (threeDPage != null)
        {
            if (threeDPage.activeSelf == true)
                return;
        }
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleThreeD.isOn = true;
        toggleThreeDSmall.isOn = true;

        AppConst.panoID = null;
        AppConst.panoChildID = null;
        PanoramaPage.isFirst = false;
        MenuBig();
        AppConst.homeToggleIndex = 2;
        UIManager.ShowPage<ThreeDPage>();
    }
    /// <summary>
    /// Saves index 4 and opens SubjectPage after the same grid, id and flag resets as the hot
    /// handler.
    /// </summary>
    private void OnClickSub(bool toggle)
    {
        if (!toggle)
            return;
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleSub.isOn = true;
        toggleSubSmall.isOn = true;

        MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        AppConst.homeToggleIndex = 4;
        UIManager.ShowPage<SubjectPage>();
    }

    /// <summary>
    /// Returns early while the object named PanormaPage is active. Only threeID is cleared here:
    /// panoID, panoChildID and PanoramaPage.isFirst keep their values, then index 1 is saved and
    /// PanoramaPage opened.
    /// </summary>
    private void OnClickChannelBtn(bool toggle)
    {
        if (!toggle)
            return;
        var panoramaPage = GameObject.Find("UIRoot/WorldRoot/PanormaPage");
        if (panoramaPage != null)
        {
            if (panoramaPage.activeSelf == true)
                return;
        }
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleChannel.isOn = true;
        toggleChannelSmall.isOn = true;
        AppConst.threeID = null;
        MenuBig();
        AppConst.homeToggleIndex = 1;
        UIManager.ShowPage<PanoramaPage>();
    }

    /// <summary>
    /// Saves index 5 and opens MyPage after the same resets as the hot handler.
    /// </summary>
    private void OnClickMyBtn(bool toggle)
    {
        if (!toggle)
            return;
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleMy.isOn = true;
        toggleMySmall.isOn = true;

        MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        AppConst.homeToggleIndex = 5;
        UIManager.ShowPage<MyPage>();
    }
    /// <summary>
    /// Saves index 6 and opens CinemaHallPage after the same resets as the hot handler.
    /// </summary>
    private void OnClickHallBtn(bool toggle)
    {
        if (!toggle)
            return;
        toggleGroupBig.SetActive(true);
        toggleGroupSmall.SetActive(true);
        toggleHall.isOn = true;
        toggleHallSmall.isOn = true;
        MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        AppConst.homeToggleIndex = 6;
        UIManager.ShowPage<CinemaHallPage>();
    }

    /// <summary>
    /// Forces a garbage collection and then loads the Start scene.
    /// </summary>
    private void OnClickBack()
    {
        GC.Collect();
        SceneController.LoadScene("Start");
    }

    /// <summary>
    /// Switches off every tab in whichever grid is currently inactive; an active grid keeps its tab
    /// states.
    /// </summary>
    void TurnOffHiddenToggles()
    {
        if (toggleGroupBig.activeSelf == false)
        {
            for (int i = 0; i < toggleListBig.Count; i++)
            {
                toggleListBig[i].isOn = false;
            }
        }
        if (toggleGroupSmall.activeSelf == false)
        {
            for (int i = 0; i < toggleListSmall.Count; i++)
            {
                toggleListSmall[i].isOn = false;
            }
        }
    }
    /// <summary>
    /// Shows the big grid only while an active DetailsPage(Clone) object exists under the world
    /// root; when that object is missing or inactive the small grid is shown.
    /// </summary>
    public static void MenuSwitch()
    {
        var detailsPage = GameObject.Find("UIRoot/WorldRoot/DetailsPage(Clone)");
        if (detailsPage == null)
        {
            MenuSmall();
            return;
        }
        if (detailsPage.activeSelf == false)
        {
            MenuSmall();
        }
        else
        {
            MenuBig();
        }
    }
    /// <summary>
    /// MenuBig and MenuSmall each leave exactly one of the two grids active.
    /// </summary>
    public static void MenuBig()
    {
        toggleGroupSmall.SetActive(false);
        toggleGroupBig.SetActive(true);
      
    }
    public static void MenuSmall()
    {
        toggleGroupSmall.SetActive(true);
        toggleGroupBig.SetActive(false);
      
    }
}
