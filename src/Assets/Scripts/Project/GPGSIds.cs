/// <summary>
/// Const values are compiled into callers, so edits need every using assembly rebuilt.
/// </summary>
public static class GPGSIds {
    public const string achievement_iv = "ACHIEVEMENT_IV_ID";
    public const string achievement_v = "ACHIEVEMENT_V_ID";
    public const string achievement_vi = "ACHIEVEMENT_VI_ID";
    public const string achievement_vii = "ACHIEVEMENT_VII_ID";
    public const string achievement_i = "ACHIEVEMENT_I_ID";
    public const string achievement_iii = "ACHIEVEMENT_III_ID";
    public const string achievement_ii = "ACHIEVEMENT_II_ID";
}
