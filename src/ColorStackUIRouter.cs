/*
 * Chooses the view shown in window slot 10 for each game state change, and closes whatever
 * occupies slot 10 first so only the new view is there. GameFail and GameSuccess leave the screen
 * unchanged. GameFinished shows the success or failed view depending on GTWorld's gameOverType.
 * previousState is not consulted.
 */
using DG.Tweening;
using MMO.Framework;
using UnityEngine;
using UnityEngine.UI;

public class ColorStackUIRouter{
  public static void RouteUIUponGameStateChanged(GameState previousState, GameState currentState)
  {
    switch(currentState)
    {
      case GameState.GameReady:
      {
        WindowManagerV2.CloseView(10);
        WindowManagerV2.ShowView("ColorStackStartPlayView", 10, true, true, true, 0);
        break;
      }
      case GameState.Gameplay:
      {
        WindowManagerV2.CloseView(10);
        WindowManagerV2.ShowView("ColorStackGamePlayView", 10, true, true, true, 0);
        break;
      }
      case GameState.GameFail:
      {
        break;
      }
      
      case GameState.GameSuccess:
      {
        break;
      }
      case GameState.GameFinished:
      {
        WindowManagerV2.CloseView(10);
        if(GTWorld.Instance.gameOverType == GameOverType.Success){
          WindowManagerV2.ShowView("ColorStackGameSuccessView", 10, true, true, true, 0);
        }else{
          WindowManagerV2.ShowView("ColorStackGamefailedView", 10, true, true, true, 0);
        }
        
        break;
      }
    }
  }
}
