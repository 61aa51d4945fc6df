/*
 * Keeps the in-level progress slider in step with the player's position along the spline and
 * colors it from the player's materials. Start reads the colors and subscribes to color changes,
 * and OnDestroy unsubscribes. Each frame, Update sets the slider and colors the speed markers once
 * they are passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorStackProgressView : MonoBehaviour
{
    [SerializeField]
    Image fillImg;
    [SerializeField]
    Image outsideHandleImg;
    [SerializeField]
    Image insideHandleImg;
    [SerializeField]
    Image slideBg;
    [SerializeField]
    Image speedChangePoint1;
    [SerializeField]
    Image speedChangePoint2;
    [SerializeField]
    Slider slideProgress;
    [SerializeField]
    Text levelText;

    float progress;
    int currentLevel;
    #region Cycle life
    void Start()
    {
        currentLevel = GTData.Prefs.Level;
        levelText.text = "LEVEL " + currentLevel.ToString();

        fillImg.color = LevelStackRun.current.player.ProgressMat.color;
        insideHandleImg.color = fillImg.color;
        outsideHandleImg.color = LevelStackRun.current.player.HandlerMat.color;

        LevelStackRun.current.PlayerColorDidChangedEvent += updatePregressColor;
    }

    void Update()
    {
        // Fraction of the path covered: position 37 on a length of 100 gives 0.37.
        progress = LevelStackRun.splineController.Position / LevelStackRun.splineController.Length;
        slideProgress.value = progress;
        speedPointChangeColor();
    }

    #endregion

    #region update progress color
    void updatePregressColor(Color progressColor, Color handlerColor)
    {
        fillImg.color = progressColor;
        insideHandleImg.color = progressColor;
        outsideHandleImg.color = handlerColor;
    }
    #endregion

    void OnDestroy()
    {
        // Unsubscribing stops the level's event from calling into this view after it is destroyed.
        LevelStackRun.current.PlayerColorDidChangedEvent -= updatePregressColor;
    }

    void speedPointChangeColor()
    {
        // The markers take the fill color once progress reaches 0.37 and 0.65; nothing here resets
        // them.
        if (progress >= 0.37f)
        {
            speedChangePoint1.color = fillImg.color;
        }
        if (progress >= 0.65f)
        {
            speedChangePoint2.color = fillImg.color;
        }
    }
}
