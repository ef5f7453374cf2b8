/*
 * Drives an eight-slot download cache page. Awake finds CacheItem0 to CacheItem7 under
 * Page/GridGroup and stores each item's cover, percent and speed texts, buttons and EventTrigger
 * in parallel lists indexed by slot. A native message reaches NativeRequst, which splits it into
 * url, state, percent and speed, finds every index in the static url list holding that url, and
 * passes each index to SetState to switch that slot's visible controls. Slot i in every list goes
 * with url[i], so url must be ordered like the on-screen items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;    //Image作用域  
using UnityEngine.EventSystems;            //EventTrigger作用域


public class CachePageRequest : MonoBehaviour
{
    private string messageUrl;
    /// <summary>
    /// Shared across instances; only indexes 0 to 7 map to a slot, because every per-slot list
    /// holds eight entries.
    /// </summary>
    public static List<string> url = new List<string>();
    public static List<string> title = new List<string>();
    public static int pageNumber = 1;
    private int slotIndex;
    private string state;
    private string percent;
    private string speed;

    private List<GameObject> cacheItemList = new List<GameObject>();
    private List<Transform> ImgCover = new List<Transform>();
    private List<Text> txtPercent = new List<Text>();
    private List<Text> txtSpeed = new List<Text>();
    private List<Transform> btnDownload = new List<Transform>();
    private List<Transform> btnPause = new List<Transform>();
    private List<Transform> btnPlay = new List<Transform>();
    private List<RawImage> btnGroup = new List<RawImage>();
    private List<EventTrigger> groupSystem = new List<EventTrigger>(); 
    //初始化第一个缓存列表   
    private void Awake()
    {
        // Order matters: cacheItemList[i] must be CacheItem i so slot numbers line up with url
        // indexes. A missing child makes Find return null, and reading gameObject from it then
        // throws.
        for (int i = 0; i < 8; i++)
        {

            GameObject item = base.transform.Find("Page/GridGroup/CacheItem" + i).gameObject;
            cacheItemList.Add(item);
        }

        for (int i = 0; i < 8; i++)
        {
            // The parts are stored without null checks, so SetState relies on every item having an
            // EventTrigger and all of these BtnGroup children.
            groupSystem.Add(cacheItemList[i].GetComponent<EventTrigger>());
            ImgCover.Add(cacheItemList[i].transform.FindChild("BtnGroup/ImgCover"));
            txtPercent.Add(cacheItemList[i].transform.FindChild("BtnGroup/TxtPercent").gameObject.GetComponent<Text>());
            txtSpeed.Add(cacheItemList[i].transform.FindChild("BtnGroup/TxtSpeed").gameObject.GetComponent<Text>());
            btnDownload.Add(cacheItemList[i].transform.FindChild("BtnGroup/BtnDownload"));
            btnPause.Add(cacheItemList[i].transform.FindChild("BtnGroup/BtnPause"));
            btnPlay.Add(cacheItemList[i].transform.FindChild("BtnGroup/BtnPlay"));
            btnGroup.Add(cacheItemList[i].transform.FindChild("BtnGroup").gameObject.GetComponent<RawImage>());
        }


    }
    private static Dictionary<string, int> hz; 
    /*** 这个原生过来的 代码决定当前地址url，为哪一个ui item赋值 */
    public void NativeRequst(string message)
    {

        // The count reaches 8 only after Awake has filled the lists, so a message that arrives
        // earlier is dropped.
        if (btnGroup.Count == 8)
        {

            // The message needs at least four parts. For example,
            // "videoAH_U_3D1H_U_3D45H_U_3D1.2MB/s" gives url "videoA", state "1", percent "45" and
            // speed "1.2MB/s". The separator is matched in any letter case, and extra parts are
            // ignored.
            string[] parts = Regex.Split(message, "H_U_3D", RegexOptions.IgnoreCase);

            messageUrl = parts[0];
            state = parts[1];
            percent = parts[2];
            speed = parts[3];
            LogUtil.Log("++++++++++++++++++++url.Count" + url.Count);
            // The loop has no break, so if the same url sits at several indexes, every matching
            // slot is updated.
            for (int i = 0; i < url.Count; i++)
            {
                if (url[i] == messageUrl)
                {
                    LogUtil.Log("+++++++++++++++++++++++++url[i]" + url[i]);
                    slotIndex = i;
                    LogUtil.Log("weizhi:" + slotIndex);
                    SetState(slotIndex, state, percent, speed);
                    LogUtil.Log(parts.Length);
                }
            }
        }

    }

    public void SetState(int slotIndex, string state, string percent, string speed)
    {
        // While AppConst.isPause is true, updates are discarded rather than queued, so a slot
        // keeps its last look until a later message arrives.
        if (AppConst.isPause == true)
        {
            return;
        }
        // A state string other than "0" to "4" leaves the slot unchanged.
        switch (state)
        {
            // Waiting: the cover shows a waiting label and every button is hidden.
            case "0":
                {

                    LogUtil.Log("+++++++++++++pan1");
                    ImgCover[slotIndex].gameObject.SetActive(true);
                    txtPercent[slotIndex].text = "等待下载...";
                    txtSpeed[slotIndex].text = string.Empty;
                    LogUtil.Log("++++++++++++++++++++++++txtPercent" + txtPercent[slotIndex].text);
                    btnPlay[slotIndex].gameObject.SetActive(false);
                    btnDownload[slotIndex].gameObject.SetActive(false);
                    btnPause[slotIndex].gameObject.SetActive(false);
                }
                break;
            // States 1 and 2 set the same UI: live percent and speed with the download button
            // shown. With the example above, the label reads 45%.
            case "1":
                {
                    LogUtil.Log("+++++++++++++pan1");
                    ImgCover[slotIndex].gameObject.SetActive(true);
                    txtPercent[slotIndex].text = percent + "%";
                    txtSpeed[slotIndex].text = speed;
                    LogUtil.Log("++++++++++++++++++++++++txtPercent" + txtPercent[slotIndex].text);
                    btnPlay[slotIndex].gameObject.SetActive(false);
                    btnDownload[slotIndex].gameObject.SetActive(true);
                    btnPause[slotIndex].gameObject.SetActive(false);
                }
                break;
            case "2":
                {
                    LogUtil.Log("+++++++++++++++++++++++pan2");
                    ImgCover[slotIndex].gameObject.SetActive(true);
                    txtPercent[slotIndex].text = percent + "%";
                    txtSpeed[slotIndex].text = speed;
                    btnPlay[slotIndex].gameObject.SetActive(false);
                    btnDownload[slotIndex].gameObject.SetActive(true);
                    btnPause[slotIndex].gameObject.SetActive(false);
                }
                break;
            case "3":
                {
                    LogUtil.Log("下载完成!");
                    // Finished is the only case that enables the item's EventTrigger and the play
                    // Button component, and the only one that hides the cover. No other case
                    // disables them again.
                    groupSystem[slotIndex].enabled = true;
                    btnPlay[slotIndex].GetComponent<Button>().enabled = true;
                    ImgCover[slotIndex].gameObject.SetActive(false);
                    txtPercent[slotIndex].text = string.Empty;
                    txtSpeed[slotIndex].text = string.Empty;
                    btnPlay[slotIndex].gameObject.SetActive(true);
                    btnDownload[slotIndex].gameObject.SetActive(false);
                    btnPause[slotIndex].gameObject.SetActive(false);
                }
                break;
            case "4":
                {
                    // Paused: the percent gets a downloaded prefix, the speed becomes a pause
                    // label, and the pause button replaces the download button.
                    LogUtil.Log("暂停下载!");
                    ImgCover[slotIndex].gameObject.SetActive(true);
                    txtPercent[slotIndex].text = "已下载：" + percent + "%";
                    txtSpeed[slotIndex].text = "暂停";
                    btnDownload[slotIndex].gameObject.SetActive(false);
                    btnPause[slotIndex].gameObject.SetActive(true);
                    btnPlay[slotIndex].gameObject.SetActive(false);
                }
                break;

        }
    }
}
