/*
 * Start screen that begins a run either through the start button or through a touch anywhere not
 * covered by other UI. On first open it can also raise the one-time guide window and hide the
 * settings button. Both ways of starting send the world into Gameplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ColorStackStartPlayView : WindowViewController
{
    [SerializeField]
    private Button settingBtn;
    [SerializeField]
    private Button startBtn;
    [SerializeField]
    private Image coverImg;
    [SerializeField]
    private Image tabToStart;
    [SerializeField]
    private Text tabToStartText;
    private Tweener tabToStarttb;

    private void Start()
    {
        coverImg.DOFade(0, 0.15f);
        if (isShowGuideView())
        {
            settingBtn.gameObject.SetActive(false);
            WindowManagerV2.ShowView("ColorStackGuideView", 10, true, true, true);
        }

        showViewAnimation();
        settingBtn.onClick.AddListener(onClickSettingBtn);
        startBtn.onClick.AddListener(onTapToStart);
    }

    private void Update()
    {
        // This runs every frame, so a held touch requests Gameplay on each frame while this view
        // is active.
        if (Input.GetMouseButton(0) && isPointerOn())
        {
            GTWorld.Instance.GameStateChange(GameState.Gameplay, GameOverType.None);
        }
    }

    private bool isShowGuideView()
    {
        // The guide counts as unseen while the stored string is empty or missing; any non-empty
        // value turns it off.
        string isOnlyShowGuideView = PlayerPrefs.GetString("only_show_oneTime_GuideView", string.Empty);
        return 0 == isOnlyShowGuideView.Length ? true : false;
    }

    public bool isPointerOn()
    {
        int fingerCount = Input.touchCount;
        // Only the first touch is tested; with no touches this returns false even while the mouse
        // button is held.
        return fingerCount > 0 && !IsPointerOverUIObject(Input.GetTouch(0).position);
    }
    public bool IsPointerOverUIObject(Vector2 screenPosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        if (results != null)
        {
            foreach (var tt in results)
            {
                // A hit on the start button counts as not over UI, so touching it starts the run
                // through Update as well as through its click.
                if (tt.gameObject == startBtn.gameObject)
                {
                    return false;
                }
            }
        }

        // Any other raycast hit, such as the settings button, stops the touch from starting the
        // game.
        return results.Count > 0;
    }

    private void showViewAnimation()
    {
        // Kills the earlier loop before making a new one so that repeated calls do not stack
        // tweens.
        if (tabToStarttb != null)
        {
            tabToStarttb.Kill();
            tabToStarttb = null;
        }

        // With -1 loops and Yoyo, the fade goes to 0 over one second and back, forever. Only the
        // image tween is kept; the text tween is not tracked.
        tabToStarttb = tabToStart.DOFade(0, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        tabToStartText.DOFade(0, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    private void onClickSettingBtn()
    {
        WindowManagerV2.ShowView("SettingView", 10, true, true, true);
    }

    private void onTapToStart()
    {
        GTWorld.Instance.GameStateChange(GameState.Gameplay, GameOverType.None);
    }
}
