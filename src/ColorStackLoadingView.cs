/*
 * Boots shared systems and drives the loading bar. Awake starts a coroutine that sets roots and
 * initializes the window manager, waits one frame, then opens the log tag and sets the audio
 * manager root. Start slides the bar for 2.5 s, then switches GTWorld to GameLoading and finishes
 * the bar.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MMO.Framework;

public class ColorStackLoadingView : MonoBehaviour
{
    [SerializeField]
    Image progressImg;

    private bool progressAnimationDone = false;
    private bool levelLoadingDone = false;

    Tweener progressTween;

    #region Cycle life
    private void Awake()
    {
        StartCoroutine(StartGame());
    }

    private void Start()
    {
        progressImg.GetComponent<RectTransform>().DOLocalMoveX(-200, 2.5f).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            // Game loading begins only after the 2.5 s bar animation; the bar then moves its last
            // stretch to x = -22 in 0.5 s.
            GTWorld.Instance.GameStateChange(GameState.GameLoading);
            progressImg.GetComponent<RectTransform>().DOLocalMoveX(-22, 0.5f).SetEase(Ease.InOutCubic);
        });

    }

    private IEnumerator StartGame()
    {
        GTMonoSingleton<GTAsync>.Instance.SetRoot(transform);
        GTMonoSingleton<GTCoroutinue>.Instance.SetRoot(transform);
        GTSingleton<GTWindowManager>.Instance.Init();
        GTSingleton<GTWindowManager>.Instance.AddRoot();
        // Defers tag and audio setup to the next frame, after the roots and window manager are
        // set.
        yield return null;
        InitTag();
        InitManager();
    }

    private void InitTag()
    {
        GTLog.Open("TAG_ACTOR");
    }

    private void InitManager()
    {
        GTMonoSingleton<GTAudioManager>.Instance.SetRoot(this.transform);
    }
    #endregion
}
