using UnityEngine;

/// <summary>
/// Media player for panorama.
/// </summary>
public class PanoramaPlayer : BaseMediaPlayer
{
    public PanoramaPlayer() : base(VideoType.Panorama) { }

    /// <summary>
    /// Sphere is mirrored on x so the image reads correctly from inside it.
    /// </summary>
    protected override void LoadProjection()
    {
        //panorama request default scale.
        MediaObject = OctahedronSphereCreator.Create("PanoramaPlayer", "Media360Mat", 0);
        MediaObject.transform.SetParent(MediaPlayerParent.transform);
        playerMat = MediaObject.GetComponent<MeshRenderer>().material;
        DefaultTex = playerMat.mainTexture;
        scale = MediaObject.transform.localScale;
        scale.x *= -1;
        MediaObject.transform.localScale = scale;
    }

    /// <summary>
    /// The sign of scale.y follows the flip: it changes only when the flip asked differs from the
    /// one shown, so it never toggles on later frames.
    /// </summary>
    public override void UpdateTexture(Texture tex, bool flip)
    {
        if (flip != (scale.y < 0))
        {
            scale.y *= -1;
            MediaObject.transform.localScale = scale;
        }
        playerMat.mainTexture = tex;
    }

    protected override void SetDefaultTex()
    {
        UpdateTexture(DefaultTex, false);
    }

    private Material playerMat;
    private Vector3 scale;
}
