// Stand-in for the CurvedUI asset's settings component: nothing is drawn here, so curving the
// children of a canvas changes nothing.
using UnityEngine;

namespace CurvedUI
{
    public class CurvedUISettings : MonoBehaviour
    {
        public void AddEffectToChildren()
        {
        }
    }
}
