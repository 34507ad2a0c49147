using System;

/// <summary>
/// Settings of this build: server address, platform, version and the configuration name. The
/// server address comes from the PROJECTRPG_SERVER setting ("host:port") and falls back to the
/// local server.
/// </summary>
public class BuildConfig
{
    public const string ServerAddressSettingName = "PROJECTRPG_SERVER";
    public const string DefaultServerAddress = "127.0.0.1:5100";

    private static BuildConfig s_inst;

    public static BuildConfig inst
    {
        get
        {
            if (s_inst == null)
            {
                s_inst = new BuildConfig();
            }
            return s_inst;
        }
    }

    /// <summary>
    /// Game server address without the scheme, for example "127.0.0.1:5100".
    /// </summary>
    public string ipConfig;
    public PLATFORM_TYPE platformType = PLATFORM_TYPE.GOOGLE;
    public string appVersion = "1.0.0";
    public int versioncode = 1;

    /// <summary>
    /// A name holding "Dev" keeps requests on http and shows the FPS and memory displays.
    /// </summary>
    public string BuildConfigName { get; private set; }

    public string BuildStamp { get { return string.Format("{0}({1})", appVersion, versioncode); } }

    private BuildConfig()
    {
        BuildConfigName = "Dev";

        // A scheme given with the address is dropped, because requests add their own.
        string address = Environment.GetEnvironmentVariable(ServerAddressSettingName);
        if (string.IsNullOrEmpty(address))
        {
            address = DefaultServerAddress;
        }
        int schemeEnd = address.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd >= 0)
        {
            address = address.Substring(schemeEnd + 3);
        }
        ipConfig = address.TrimEnd('/');
    }
}
