/// <summary>
/// The game variant given to GTLauncher; the example scene picks Game1.
/// </summary>
public enum GameMode
{
    Game1,
    Game2
}
