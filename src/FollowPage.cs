/*
 * A follow-mode page with a recenter button and a first-use guide in three steps. Refresh places
 * the recenter button for the active scene and, in MainUI, shows the guide while the FirstUseFlag
 * preference is missing, hooking Back so that it loads the Start scene. Recentering during the
 * guide moves from Guide to Guide1, Guide1's play button moves on to Guide2, and Guide2's button
 * stores the flag, clears the escape handlers and shows the home menu.
 */
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FollowPage : UIPage
{
    private Button btnRecenter;
    private GameObject Guide;
    private GameObject Guide1;
    private GameObject Guide2;
    private Button btnPlay;
    private Button btnGuide2;
    public FollowPage() : base(UIType.Follow3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/FollowPage";
    }
    public override void Awake(GameObject go)
    {
        // The children BtnRecenter, Guide, Guide1 and Guide2, and a BtnPlay under each later guide
        // step, must exist, or these lookups throw.
        btnRecenter = go.transform.Find("BtnRecenter").GetComponent<Button>();
        btnRecenter.onClick.AddListener(OnClickBtnRecenter);

        Guide = go.transform.Find("Guide").gameObject;
        Guide1 = go.transform.Find("Guide1").gameObject;
        btnPlay = Guide1.transform.FindChild("BtnPlay").GetComponent<Button>();
        btnPlay.onClick.AddListener(GuidePlay);

        Guide2 = go.transform.Find("Guide2").gameObject;
        btnGuide2 = Guide2.transform.FindChild("BtnPlay").GetComponent<Button>();
        btnGuide2.onClick.AddListener(GuideTwo);
    }
    public override void Refresh()
    {
        UIRoot.MaxYaw = 0f;
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Equals("MainUI"))
        {
            // The button sits at height 350 in MainUI and 618 in Cinema; in any other scene its
            // position and the guide are left as they were.
            btnRecenter.transform.localPosition = new Vector3(0f, 350f, 1.5f);
            // Once the flag is stored, the guide stays hidden on every later Refresh.
            Guide.SetActive(!PlayerPrefs.HasKey("FirstUseFlag"));
            if (!PlayerPrefs.HasKey("FirstUseFlag"))
            {
                // Before the guide is finished, Back returns to the Start scene. Hide removes
                // the handler again.
                InputManager.OnEscapeClick += OnClickBack;
            }
        }
        else if (sceneName.Equals("Cinema"))
        {
            btnRecenter.transform.localPosition = new Vector3(0f, 618f, 1.5f);
            Guide.SetActive(false);
        }
    }
    private void GuidePlay()
    {
        // Each guide button hides its own step and shows the next one.
        Guide1.SetActive(false);
        Guide2.SetActive(true);
    }
    private void GuideTwo()
    {
        Guide2.SetActive(false);
        PlayerPrefs.SetInt("FirstUseFlag", 1);
        // Assigning null drops every subscriber of OnEscapeClick, not only OnClickBack.
        InputManager.OnEscapeClick = null;
        UIManager.ShowPage<HomeMenuPage>();
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }
    private void OnClickBtnRecenter()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // Only a recenter in MainUI before the flag exists advances the guide; the head is
        // recentered in every case.
        if (!PlayerPrefs.HasKey("FirstUseFlag") && sceneName.Equals("MainUI"))
        {
            Guide.SetActive(false);
            Guide1.SetActive(true);
        }
        GvrViewer.Instance.Recenter();
        LogUtil.Log("Head Recenter!");
    }

    private void OnClickBack()
    {
        SceneController.LoadScene("Start");
    }
}
