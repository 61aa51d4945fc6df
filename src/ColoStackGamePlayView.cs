/*
 * Shows or hides the revive panel when GTWorld reports a game state change. Entering GameFail
 * opens the panel if the current level allows a revive, and entering Gameplay closes it. The
 * ColorStackReviveView component is fetched from the panel on first use and then cached.
 */
using UnityEngine;

public class ColoStackGamePlayView : MonoBehaviour
{
    [SerializeField]
    private GameObject reviveView;

    private ColorStackReviveView m_Revive;

    private void Start()
    {
        GTWorld.Instance.GameStateObservers += FreshUI;
    }

    private void OnDestroy()
    {
         // Unsubscribing keeps the world from calling FreshUI on this view after it is destroyed.
         GTWorld.Instance.GameStateObservers -= FreshUI;
    }

    private void FreshUI(GameState previousState, GameState currentState)
    {
        if (currentState == GameState.GameFail)
        {
            if (m_Revive == null)
            {
                m_Revive = reviveView.GetComponent<ColorStackReviveView>();
            }

            // If the level does not allow a revive after this failure, the panel stays hidden.
            if (GTWorld.Instance.currentLevel.ShouldPopReviveAlertAfterFailure())
            {
                reviveView.SetActive(true);
                m_Revive.ReviveShowStatusChanged(true);
            }
        }

        if (currentState == GameState.Gameplay)
        {
            if (m_Revive == null)
            {
                 m_Revive = reviveView.GetComponent<ColorStackReviveView>();
            }
            // This runs on every switch to Gameplay, including the first start, so the panel ends
            // up closed whether or not it was ever shown.
            reviveView.SetActive(false);
            m_Revive.ReviveShowStatusChanged(false);
        }
    }
}
