// Stand-in for UIEffect's VideoTexture (Mobcast.Coffee.FX): a UI graphic holding the video texture it is given; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace Mobcast.Coffee.FX
{
    public class VideoTexture : MaskableGraphic
    {
        public bool _setNativeSize;
        public bool _keepAspectRatio;
        Texture target;

        // The texture last set, null before any.
        public Texture mainTexture
        {
            get { return target; }
        }

        public void SetTargetTexture(Texture texture, bool flip)
        {
            target = texture;
        }
    }
}
