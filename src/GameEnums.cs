/// <summary>
/// Run modes. Loop is the menu's name for the endless run and GameManager reads endless: one mode,
/// two names.
/// </summary>
public enum GameMode
{
    challenge,
    endless,
    help,
    multiplay,
    subway,
    Loop = endless
}

public enum Difficulty
{
    easy,
    medium,
    hard,
    extremeHard
}

public enum themeType
{
    subway,
    road,
    sky,
    water,
    bridge
}

/// <summary>
/// Challenge items; none first, so member N is collectable N - 1 of TrainsCreator.AllCollectables.
/// </summary>
public enum CollectableEnum
{
    none,
    fuel,
    battery,
    toolkit
}

/// <summary>
/// PlayerPrefs keys.
/// </summary>
public static class GameEnums
{
    public const string helpShowed = "helpShowed";
    public const string ProfilePic = "ProfilePic";
    public const string ProfileName = "ProfileName";
    public const string bestDistance = "bestDistance";
    public const string challangesCompleted = "challangesCompleted";
    public const string totalCoins = "totalCoins";
}
