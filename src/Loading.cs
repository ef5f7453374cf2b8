/*
 * Animates a loading panel by spinning an image and cycling a tip text through four dot counts,
 * one step every half second.
 */
using UnityEngine;
using UnityEngine.UI;
public class Loading : MonoBehaviour
{
    /// <summary>
    /// 加载图片
    /// </summary>
    public Image imgLoading;
    /// <summary>
    /// 加载状态
    /// </summary>
    public Text txtTips;
    public string[] tips;
    private float timer = 0;//计时器
    int index = 0;

    private void Start()
    {
        imgLoading = gameObject.transform.Find("Panel/ImageLoading").GetComponent<Image>();
        txtTips = gameObject.transform.Find("Panel/TxtLoadingTip").GetComponent<Text>();

        tips = new string[] {
            "玩命加载中，请稍后",
            "玩命加载中，请稍后.",
            "玩命加载中，请稍后..",
            "玩命加载中，请稍后..." };
    }
    void Update()
    {
        // Skips the whole frame if either reference is missing.
        if (!imgLoading | !txtTips)
        {
            return;
        }
        // Turns five degrees per frame, so the spin speed follows the frame rate.
        imgLoading.transform.Rotate(Vector3.back, 5);

        timer += Time.deltaTime;
        if (timer >= 0.5f)//0.5秒改变一次文字
        {
            timer = 0;
            index++;
        }
        // The index keeps growing and the modulo wraps it, so index 5 shows tips[1].
        txtTips.text = tips[index % tips.Length];
    }
}
