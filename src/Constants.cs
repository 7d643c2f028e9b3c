/// <summary>
/// Holds the selected game mode in one shared static field, starting as NORMAL.
/// </summary>
public static class Constants
{
    public enum GAME_MODE
    {
        NORMAL,
        FUN,
        FREE,
        KIDS,
        INVINIBLE_MODE
    }

    public static GAME_MODE GameMode = GAME_MODE.NORMAL;
}
