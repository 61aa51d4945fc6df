/*
 * Shows a one-time guide. On start it slides the guide image in, fades in the go button and stores
 * a PlayerPrefs marker that the guide was shown. Tapping go plays the reverse animation and closes
 * view 10.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColorStackGuideView : WindowViewController
{
    [SerializeField]
    Image guideImg;
    [SerializeField]
    Button goBtn;
    [SerializeField]
    Text goBtnText;

    RectTransform guideImgRec;

    #region Life Cycle
    private void Start()
    {
        var sequence = DOTween.Sequence();
        guideImgRec = guideImg.GetComponent<RectTransform>();

        // The text fade is inserted at 0.2 s, so it runs alongside the button image fade after the
        // 0.2 s slide.
        sequence.Append(guideImgRec.DOLocalMoveY(0f, 0.2f))
            .Append(goBtn.GetComponent<Image>().DOFade(1,0.1f)).Insert(0.2f,goBtnText.DOFade(1,0.1f));

        goBtn.onClick.AddListener(OnClickGoBtn);
        PlayerPrefs.SetString("only_show_oneTime_GuideView", "showGuideView");
        PlayerPrefs.Save();
    }

    private void Update()
    {
        
    }
    #endregion

    #region onclick
    void OnClickGoBtn()
    {
        var sequence = DOTween.Sequence();

        sequence.Append(guideImgRec.DOLocalMoveY(1772f, 0.2f))
            .Append(goBtn.GetComponent<Image>().DOFade(0, 0.1f)).Insert(0.2f, goBtnText.DOFade(0, 0.1f));
        // CloseView runs right away, not after the sequence ends.
        WindowManagerV2.CloseView(10);
    }
    #endregion
}
