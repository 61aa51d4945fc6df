using UnityEngine;

/// <summary>
/// Marker for a level's data asset.
/// </summary>
public interface ILevelData
{
}

/// <summary>
/// What GTWorld asks of the level it is running.
/// </summary>
public interface ILevel
{
    void GameStateChange(GameState state, GameOverType gameOverType = GameOverType.None);
    void Release();
    bool ShouldBeUnbeatable();
    bool ShouldPopReviveAlertAfterFailure();
    void ReviveByVideo();
}

/// <summary>
/// Base of a level component: GTWorld adds it to the level prefab's instance and calls SetLevel.
/// </summary>
public abstract class Level<T> : MonoBehaviour, ILevel where T : ILevelData
{
    public static Level<T> CurrentLevel;

    public T data;
    public int level;

    public abstract void SetLevel(int level);
    public abstract string GetDataPath(int level);
    public abstract void Initial();
    public abstract void Release();
    public abstract void GameStateChange(GameState state, GameOverType gameOverType = GameOverType.None);
    public abstract bool ShouldPopReviveAlertAfterFailure();
    public abstract void ReviveByVideo();
    public abstract bool ShouldBeUnbeatable();
}
