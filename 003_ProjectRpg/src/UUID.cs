using UnityEngine;

/// <summary>
/// The device's identifier, sent with the player info request and written into error reports.
/// </summary>
public static class UUID
{
    public static string Get()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
