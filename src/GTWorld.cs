/*
 * Acts as the game state machine and level loader. GameStateChange ignores repeats, routes the UI,
 * notifies observers and then acts on the new state. Loading builds the level, success saves the
 * next level and moves straight on to GameFinished, and finish logs the outcome. The gameOverType
 * field, set on fail or success, is what GameFinished reads. InitLevel picks a level prefab path
 * from the mode, the snow flag and the level number, and hands it to the generic loader.
 */
using UnityEngine;
using MMO.Framework;
using DG.Tweening;
using GiftInterstitialAds;

public delegate void GameStateChangeDelegate(GameState oldState, GameState curState);

public class GTWorld : MonoBehaviour
{
	public ILevel currentLevel;

	public event GameStateChangeDelegate GameStateObservers;

	public GameState gameState;

	public CameraController gameCamera;

	public GameOverType gameOverType;

	public static GTWorld Instance;

	public void GameStateChange(GameState state, GameOverType gameOverType=GameOverType.None)
	{
		// Setting the same state again does nothing, so no UI routing, observer call or level
		// action repeats.
		if (gameState == state)
		{
			return;
		}
		var oldState = gameState;

		gameState = state;

        // UI routing and observers run before the state's own action below.
        ColorStackUIRouter.RouteUIUponGameStateChanged(oldState, state);

		// Global event
		if (GameStateObservers != null)
		{
			GameStateObservers(oldState, gameState);
		}

		// GameState Observer
		switch (gameState)
		{
			case GameState.GameLoading:
                {
				    InitLevel();
				    if (currentLevel != null)
				    {
					    // The parameter, not the field, is passed on. The parameter shadows the
					    // field, which is read through this.
					    currentLevel.GameStateChange(state, gameOverType);
				    }
				    break;
                }
			case GameState.GameReady:
				{
					break;
				}
			case GameState.Gameplay:
				{
                    Singleton<EventLogger>.Instance.OnStartGameLevel(string.Format("stack_run_level_{0}", GTData.Prefs.Level));
					if (currentLevel != null)
					{
						currentLevel.GameStateChange(state, gameOverType);
					}
					break;
				}
			case GameState.GameFail:
				{
					this.gameOverType = GameOverType.Fail;
					if (currentLevel != null)
					{
						currentLevel.GameStateChange(state, gameOverType);
					}
					break;
				}
			case GameState.GameSuccess:
				{
					// Stored in the field so the GameFinished step, reached through the nested
					// call below, knows the result.
					this.gameOverType = GameOverType.Success;
					if (currentLevel != null)
					{
						currentLevel.GameStateChange(state, gameOverType);
					}
                    Singleton<EventLogger>.Instance.LogEvent("play_game", "result", "level_" + GTData.Prefs.Level, null);
                    
                    // The level is advanced and saved before GameFinished runs, so the finish
                    // event below takes one off to report the level just cleared.
                    GTData.Prefs.Level++;
                    GTData.Prefs.Save();
                    // In this nested call, routing and observers run again for GameFinished before
                    // this case returns.
                    GameStateChange(GameState.GameFinished, GameOverType.Success);
					break;
				}
			case GameState.GameFinished:
				{
					if (this.gameOverType == GameOverType.Success)
					{
						Singleton<EventLogger>.Instance.OnFinishGameLevel(string.Format("stack_run_level_{0}", GTData.Prefs.Level - 1));

					}else if (this.gameOverType == GameOverType.Fail)
                    {
						// A failure logs the unchanged level, since only success advances it.
						Singleton<EventLogger>.Instance.OnFailGameLevel(string.Format("stack_run_level_{0}", GTData.Prefs.Level));
                    }
					break;
				}
		}
	}

	private void Awake()
	{
		Instance = this;
	}
	

	private void InitLevel()
	{
		if (currentLevel != null)
		{
			currentLevel.Release();
		}
		// A stored level of 0 is treated as level 1.
		if (GTData.Prefs.Level == 0)
		{
			GTData.Prefs.Level = 1;
		}

		switch (GTData.Mode)
		{
			case GameMode.Game1:
				if (GTData.Snow)
				{
					// Snow mode always uses snow layout 0, whatever the level.
					InitLevel<LevelStackRunData,LevelStackRun>(string.Format("LevelStackRun/Levels/LevelStackRun_Snow_{0} Standard", 0), true);
                }
                else
                {
					// Every fifth level loads layout 1, and other levels alternate: level 10 loads
					// 1, level 4 loads 0, level 7 loads 2.
					if (GTData.Prefs.Level % 5 == 0)
					{
						InitLevel<LevelStackRunData,LevelStackRun>(string.Format("LevelStackRun/Levels/LevelStackRun_{0} Standard", 1), true);
					}else
                    {
						var levelResult = GTData.Prefs.Level % 2 == 0 ? 0 : 2;
						InitLevel<LevelStackRunData, LevelStackRun>(string.Format("LevelStackRun/Levels/LevelStackRun_{0} Standard", levelResult), true);
                    }
                }
					break;
			case GameMode.Game2:
				{

					break;

				}
					
		}

	}

	private void InitLevel<T,V>(string levelPath,bool reload = false) where V : Level<T>, ILevel where T : ILevelData
	{
		if (currentLevel != null)
		{
			currentLevel.Release();
		}
		// Loads only when asked to reload or when no level exists. A missing resource returns
		// early and leaves currentLevel unchanged.
		if (reload || currentLevel == null)
		{
			var levelRes = GTResourceManager.Instance.Load<GameObject>(levelPath);
			if (levelRes == null)
			{
				return;
			}
			// The level component is added to the loaded object and also stored in the static
			// Level<T>.CurrentLevel.
			currentLevel = levelRes.AddComponent<V>();
			Level<T>.CurrentLevel = currentLevel as V;
		}
		(currentLevel as V).SetLevel(GTData.Prefs.Level);
	}

}
