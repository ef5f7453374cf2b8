/*
 * Base for media players. The constructor puts every player under one shared scene object, has the
 * subclass build its projection, and hooks the subclass's texture reset to the close-video event.
 * Show and Hide toggle the media object and keep IsShow in step, and CalculateRatio gives
 * subclasses a per-axis scale that fits video to a screen.
 */
using UnityEngine;

public abstract class BaseMediaPlayer
{
    public VideoType Type { get; private set; }
    public bool IsShow { get; private set; }

    protected GameObject MediaPlayerParent { get; private set; }
    protected GameObject MediaObject { get; set; }
    protected Texture DefaultTex { get; set; }

    protected abstract void LoadProjection();

    public abstract void UpdateTexture(Texture tex, bool flip);

    protected abstract void SetDefaultTex();

    public BaseMediaPlayer(VideoType type)
    {
        Type = type;
        MediaPlayerParent = GameObject.Find("MediaPlayers");
        if (null == MediaPlayerParent)
        {
            MediaPlayerParent = new GameObject("MediaPlayers");
        }

        // This runs inside the base constructor, before any subclass constructor body. Overrides
        // can rely only on Type, MediaPlayerParent and field initializers.
        LoadProjection();

        MediaPlayerManager.OnCloseVideo += SetDefaultTex;
    }

    public virtual void Show()
    {
        IsShow = true;
        MediaObject.ActiveObj(true);
    }

    public virtual void Hide()
    {
        IsShow = false;
        MediaObject.ActiveObj(false);
    }

    /// <summary>
    /// 计算当前输出视频放到屏幕上最合适的大小比例
    /// </summary>
    protected Vector2 CalculateRatio(Vector2 textureSize, Vector2 screenSize)
    {
        Vector2 scaleRatio = Vector2.one;

        int textureWidth = Mathf.RoundToInt(textureSize.x);
        int textureHeight = Mathf.RoundToInt(textureSize.y);

        if (textureSize.sqrMagnitude > 0)
        {
            float textureRatio = textureSize.x / textureSize.y;
            float screenRatio = screenSize.x / screenSize.y;

            // A wider texture shrinks Y, otherwise X shrinks. For example, 1920x1080 on a
            // 1000x1000 screen gives 1.78 > 1, so y becomes 562.5 and the result is (1, 0.5625).
            if (textureRatio > screenRatio)
            {
                float screenSizeY = screenSize.y;
                screenSize.y = screenSize.x * (1 / textureRatio);
                scaleRatio.y = screenSize.y / screenSizeY;
            }
            else
            {
                float screenSizeX = screenSize.x;
                screenSize.x = screenSize.y * textureRatio;
                scaleRatio.x = screenSize.x / screenSizeX;
            }
        }
        return scaleRatio;
    }
}
