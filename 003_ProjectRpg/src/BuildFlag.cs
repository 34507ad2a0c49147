/*
 * Collects build-wide settings: compile-time constants, a few mutable static switches, and helpers
 * that read runtime values from BuildConfig.inst, from the config map held by
 * Singleton<PlatformManager>, and from PlayerPrefs. The debug helpers depend on the member number
 * that SetMemberNo stores in PlayerPrefs, which IsDebugModeMember hands to PlatformManager.
 * GetBuildInfo uses most of the other members to build a multi-line diagnostic text, but only for
 * users allowed to see developer info. OnSetFlagsFromStoveGameConfigs resets the logging switches
 * that DalnoTix and AssetBundleManager read on each call.
 */
using System;
using UnityEngine;
using ProjectRpg;
using AssetBundles;


/// ------------------------------------------------------------------------------------------------
public static class BuildFlag
{
    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 이 build를 만든 Unity 버전
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string UnityVersion = "5.6.1";

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 로그웹 식별을 위한 빌드구분 텍스트
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string BuildIdentifier = String.Empty;

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 서버와의 타임아웃 시간
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static float GameServerTimeOut = 20f;

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 블랙 버전 유무
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public const bool IsBlack = false;

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// TMLog 출력 여부
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static bool IsShowTMLog;

    public const string DevelopmentKeystorPath = "./user.keystore";
    public const string DevelopmentKeyAlias = "YOUR_KEY_ALIAS";
    /// <summary>
    /// These flags are const, so the compiler folds branches on them and bakes the values into
    /// every assembly that reads them; changing one means rebuilding those assemblies, unlike
    /// static fields such as IsShowTMLog, which can change at run time.
    /// </summary>
    public const bool GuildDungeonTestBuild = false;
    public const string BundleIdentifier = "com.example.onceh.gp";
    public const bool IsLogWriteFile = false;
    public const int LowMemoryModeInMB = 550;
    public const int LowGraphicModeInAndroid = 2000;
    public const int LowGraphicModeInIOS = 900;
    public static bool IsStripEquipmentFree;
    public const bool IsOnlyEnglish = false;
    public const bool IsJenkinAssetBundle = false;
    public const bool IsStatistics = false;
    public const bool IsUseStoveServerAddress = false;
    public const string GoogleplusClientID = "YOUR_GOOGLEPLUS_CLIENT_ID";
    public const string GoogleplusReversedClientID = "YOUR_GOOGLEPLUS_REVERSED_CLIENT_ID";
    public const string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
    public const string AppleAppID = "YOUR_APPLE_APP_ID";
    public const string BaseAssetBundlesUrl = "https://cdn.example/OnceHero/AssetBundle/";
    public const string FacebookAppLink = "https://fb.me/YOUR_FACEBOOK_APP_LINK";
    public const string FacebookID = "YOUR_FACEBOOK_APP_ID";
    /// <summary>
    /// Appears as the Mode or Build mode field in both LogBuildInfoForJenkins and GetBuildInfo.
    /// </summary>
    public const string BuildMode = "Live";

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// FPS 출력 여부
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static bool IsShowFPS { get { return BuildConfig.inst.BuildConfigName.Contains("Dev") ? true : false; } }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// Mem 출력 여부
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static bool IsShowMem { get { return BuildConfig.inst.BuildConfigName.Contains("Dev") ? true : false; } }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// ipConfig.txt에 따라 서버넘버 설정함
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string GetServerAddress()
    {
        // Returns the ipConfig value that BuildConfig.inst already holds; nothing in this method
        // reads or parses a file.
        return BuildConfig.inst.ipConfig;
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 개발자 정보 표시 여부
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static bool IsShowDevInfo()
    {
        // The comparison is exact and case-sensitive, so only the lowercase string "true" enables
        // developer info; "True", "1" or any other value gives false.
        var isShowDevInfoString = Singleton<PlatformManager>.Instance.GetConfigInfo("IsShowDevInfo");
        return (isShowDevInfoString == "true");
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 스토브 설정값으로 preprocessor 플래그값을 결정
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static void OnSetFlagsFromStoveGameConfigs()
    {
        // Both switches get fixed values here rather than values read from the platform config
        // map: TM logging is turned off and asset bundle logging is cut to errors only, so later
        // DalnoTix calls that gate on IsShowTMLog and have no must-show argument return early.
        IsShowTMLog = false;
        AssetBundleManager.logMode = AssetBundleManager.LogMode.JustErrors;
        DalnoTix.Log("Log setting: TM= " + IsShowTMLog + ", AB= " + AssetBundleManager.logMode);
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 디버그 모드 유저인지
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static bool IsDebugModeMember()
    {
        // The member number comes from PlayerPrefs through GetMemberNo, so on a device where
        // SetMemberNo was never called an empty string is passed to PlatformManager.
        return Singleton<PlatformManager>.Instance.IsDebugModeMember(GetMemberNo());
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 디버그모드에서 사용할 어셋번들 위치
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string GetDebugModeAssetBundleUrl()
    {
        // Returns the raw config value for this key; no default URL is substituted here.
        return Singleton<PlatformManager>.Instance.GetConfigInfo("DebugModeAssetBundleUrl");
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 디버그모드에서 사용할 서버 주소
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string GetDebugModeServerAddress()
    {
        // Same lookup as the asset bundle URL, on its own key, with no fallback address.
        return Singleton<PlatformManager>.Instance.GetConfigInfo("DebugModeServerAddress");
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 테스트용 - 스토브 멤버넘버 설정
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static void SetMemberNo(string no)
    {
        // Save writes PlayerPrefs to storage at once, so the number survives a crash or forced
        // quit instead of waiting for the normal save on exit.
        PlayerPrefs.SetString("MemberNo", no);
        PlayerPrefs.Save();
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 테스트용 - 스토브 멤버넘버 가져오기
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string GetMemberNo()
    {
        // A key that was never set gives an empty string, which both GetBuildInfo and
        // IsDebugModeMember then use as the member number.
        if (PlayerPrefs.HasKey("MemberNo"))
            return PlayerPrefs.GetString("MemberNo");
        else
            return string.Empty;
    }

    /// <summary>
    /// 젠킨스 로그웹 확인을 위해 로그 메시지로 출력
    /// 메시지 포맷은 HTML string으로 작성하고 사이에 br 확인소문자로 개행합니다.
    /// </summary>
    public static void LogBuildInfoForJenkins()
    {
        // Version and Code come from BuildConfig.inst at run time, and the Unity version is
        // Application.unityVersion from the running player rather than the UnityVersion field
        // above, so the two can differ.
        var message = $"Mode: {BuildMode}" +
                       $", Version: {BuildConfig.inst.BuildStamp}" +
                       $", Code: {BuildConfig.inst.versioncode}" +
                       $"<br>Bundle ID: {BundleIdentifier}" +
                       $"<br>Unity version: {Application.unityVersion}";
        Debug.Log(message);
    }

    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 개발자 정보 끝에서 이 이후에 출력하면 안됨.(force 명령어는 예외적)
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public static string GetBuildInfo()
    {
        // Either permission is enough: developer info enabled in the config, or the stored member
        // number accepted by PlatformManager as debug-mode. With neither, callers get an empty
        // string and nothing below runs.
        if (IsShowDevInfo() == false && IsDebugModeMember() == false)
            return string.Empty;

        var info = $"Build mode: {BuildMode}" +
                    $", Unity version: {Application.unityVersion}" +
                    $", System language: {Application.systemLanguage}";

        // Application.identifier is the identifier of the running app, read here instead of the
        // BundleIdentifier constant used in the build log line.
        info += $"\nBundle ID: {Application.identifier}" +
                $", App version: {BuildConfig.inst.BuildStamp}";

        info += $"\nShow TM log: {IsShowTMLog}";
        info += $"\nServerAddress: {GetServerAddress()}";
        info += $"\nStoveMemberNo: {GetMemberNo()}";
        info += $"\nDebugMode: {IsDebugModeMember()}";
        // BuildIdentifier starts empty and this line has no label, so until something assigns it
        // the text carries a blank line here.
        info += $"\n{BuildIdentifier}";


        info += $"\nAssetBundle url: {AssetBundleManager.BaseDownloadingURL}";
        info += $"\nLoadedAssetBundleCount: {AssetBundleManager.LoadedAssetBundleCount}";

        // The platform config map is dumped in full: a header with the entry count, then one key:
        // value line per entry. For example, two entries give a header ending in (2) followed by
        // two lines.
        if (Singleton<PlatformManager>.Instance.ConfigInfos.Count > 0)
        {
            info += $"\nStove Config info ({Singleton<PlatformManager>.Instance.ConfigInfos.Count})";
            foreach (var kv in Singleton<PlatformManager>.Instance.ConfigInfos)
                info += $"\n{kv.Key}: {kv.Value}";
        }
        else
        {
            info += "\nStove Config info: empty";
        }
        return info;
    }
}
