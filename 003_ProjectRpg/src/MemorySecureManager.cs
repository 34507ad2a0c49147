/*
 * Keeps a static list of SecureInteger values and calls CheckSecure on each one every frame.
 * Detections are passed to subscribers through the static InvalidMemoryDetectHandlerList event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MemorySecureManager : MonoBehaviour
{
    public static event Action<SecureID> InvalidMemoryDetectHandlerList = null;

    private static List<SecureInteger> m_SecureIntegers = new List<SecureInteger>();

    private void Awake()
    {
        // Keeps the per-frame checker alive across scene loads, because the list is static and
        // checks run only while an instance updates.
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        foreach (SecureInteger integer in m_SecureIntegers)
        {
            if (integer != null)
            {
                integer.CheckSecure();
            }
        }
    }

    public static void Register(SecureInteger value)
    {
        m_SecureIntegers.Add(value);
    }

    public static void Unregister(SecureInteger value)
    {
        // List.Remove drops only the first match, so a value registered twice needs two Unregister
        // calls.
        m_SecureIntegers.Remove(value);
    }

    public static void CallInvalidMemoryDetectHandler(SecureID index)
    {
        if (InvalidMemoryDetectHandlerList != null)
        {
            InvalidMemoryDetectHandlerList(index);
        }
    }
}
