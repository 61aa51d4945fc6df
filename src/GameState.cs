/// <summary>
/// States of a round. GTWorld starts at the default, None, so its first change to GameLoading is
/// not ignored as a repeat.
/// </summary>
public enum GameState
{
    None,
    GameLoading,
    GameReady,
    Gameplay,
    GameFail,
    GameSuccess,
    GameFinished
}
