using UnityEngine;
using RenderHeads.Media.AVProVideo;

/// <summary>
/// 2d player in android device.
/// </summary>
public class Common2DPlayer : BaseMediaPlayer
{
    public Common2DPlayer() : base(VideoType.Common2D) { }

    /// <summary>
    /// Flat quad parented under the shared player root; no default texture is kept, so
    /// SetDefaultTex does nothing.
    /// </summary>
    protected override void LoadProjection()
    {
        MediaObject = Common2DCreator.Create("Common2DPlayer", "Media2DMat");
        MediaObject.transform.SetParent(MediaPlayerParent.transform);
    }

    /// <summary>
    /// Scale is multiplied on every frame, so the height correction and any flip stack up from the
    /// current local scale each call.
    /// </summary>
    public override void UpdateTexture(Texture tex, bool flip)
    {
        if (null == tex)
            return;
        var screen = MediaObject.GetComponent<MeshRenderer>();
        if (null == screen)
            return;

        {
            //convert ratio value to vedio match ratio
            var meshBounds = MediaObject.GetComponent<MeshFilter>()
                .mesh.bounds.size;
            var newscale = MediaObject.transform.localScale;
            var ratio = CalculateRatio(new Vector2(tex.width, tex.height), meshBounds);
            newscale.y *= ratio.y;
            if (flip)
                newscale.y *= -1;
            MediaObject.transform.localScale = newscale;
        }
        screen.material.mainTexture = tex;
    }

    protected override void SetDefaultTex()
    {
    }
}
