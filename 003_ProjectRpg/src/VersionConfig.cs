using System;

/// <summary>
/// Settings of this version that builds keep outside the code. AdminPassword is the sequence of
/// the hidden system dialog buttons (A, B, C, D) that UIManager compares the typed string with;
/// it comes from the PROJECTRPG_ADMIN_PASSWORD setting alone: this version ships none.
/// </summary>
public class VersionConfig
{
    public const string AdminPasswordSettingName = "PROJECTRPG_ADMIN_PASSWORD";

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
        AdminPassword = Environment.GetEnvironmentVariable(AdminPasswordSettingName);
    }
}
