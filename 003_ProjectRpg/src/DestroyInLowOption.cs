/*
 * Removes its GameObject as soon as it wakes when the high graphics option is off, or, if the flag
 * is set, when the device reports under 550 MB of system memory.
 */
using UnityEngine;

[AddComponentMenu("DA/Destroy In Low Option")]
public class DestroyInLowOption : MonoBehaviour
{
    [SerializeField]
    bool AutoDestroyInLowSystemMemory;

    void Awake()
    {
        bool bDestroy = !GlobalShaderParameter.IsHighGraphicOption;

        if (AutoDestroyInLowSystemMemory && SystemInfo.systemMemorySize < 550)
        {
            bDestroy = true;
        }

		if (bDestroy)
		{
			DestroyImmediate(gameObject);
		}
    }
}
