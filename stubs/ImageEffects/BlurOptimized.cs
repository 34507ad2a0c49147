// Stand-in for Unity Standard Assets' BlurOptimized image effect (UnityStandardAssets.ImageEffects):
// only its blur kinds are used. This is a stand-in, not the real library.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public enum BlurType
        {
            StandardGauss = 0,
            SgxGauss = 1,
        }
    }
}
