using System;

/// <summary>
/// Settings of this version that builds keep outside the code. AdminPassword is the sequence of
/// the hidden system dialog buttons (A, B, C, D) that UIManager compares the typed string with;
/// it comes from the PROJECTRPG_ADMIN_PASSWORD setting.
/// </summary>
public class VersionConfig
{
    public const string AdminPasswordSettingName = "PROJECTRPG_ADMIN_PASSWORD";
    public const string DefaultAdminPassword = "ABCDDCBA";

    private static VersionConfig s_inst;

    public static VersionConfig inst
    {
        get
        {
            if (s_inst == null)
            {
                s_inst = new VersionConfig();
            }
            return s_inst;
        }
    }

    public string AdminPassword { get; private set; }

    private VersionConfig()
    {
        // An empty password would match every string, so the default stands in for it.
        string password = Environment.GetEnvironmentVariable(AdminPasswordSettingName);
        AdminPassword = string.IsNullOrEmpty(password) ? DefaultAdminPassword : password;
    }
}
