/// <summary>
/// Holds the sprite name strings for the boss dancer art, referenced by constant.
/// </summary>
public static class SpriteNames
{
    public const string BOSS_DANCER_DUNG = "boss_dung";
    public const string BOSS_DANCER_GI = "boss_gi";
    public const string BOSS_DANCER_DUCK = "boss_duct";
    public const string BOSS_DANCER_KUNG = "boss_kung";
}
