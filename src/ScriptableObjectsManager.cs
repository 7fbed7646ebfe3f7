/*
 * Static access to the game's ScriptableObject assets, set once by Main.
 */
public static class ScriptableObjectsManager
{
    /// <summary>
    /// Static reference properties start null and stay null until something assigns them. Reads
    /// that happen earlier, such as the SavedDeck constructor's use of Settings and
    /// PatternPackLibrary, would throw NullReferenceException.
    /// </summary>
    public static SettingsSO Settings { get; set; }
    public static MaterialLibrarySO MaterialLibrary { get; set; }
    public static PrefabLibrarySO PrefabLibrary { get; set; }
    public static SpriteLibrarySO SpriteLibrary { get; set; }
    public static AudioSO Audio { get; set; }
    public static PatternPackLibrarySO PatternPackLibrary { get; set; }
    public static ThemeLibrarySO ThemeLibrary { get; set; }
    public static InAppPurchaseLibrarySO InAppPurchaseLibrary { get; set; }
    public static GameConfigSO GameConfig { get; set; }
    public static VirtualMoneyPurchaseLibrarySO VirtualMoneyPurchaseLibrary { get; set; }
    public static AchievementsSO Achievements { get; set; }
}
