/*
 * Spinning loading indicator that opens as a pop-up through WindowManagerV2 and can close itself
 * after a set time.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class LetMeOutLoadingAlert : MonoBehaviour
{

    [SerializeField]
    private Transform m_Loading;
    private float m_DisplayTime;

    /// <summary>
    /// displayTime is written right after the view is created, before its Start runs, so Start sees
    /// it. A value of 0 or less keeps the alert open until DismissLoading is called.
    /// </summary>
    public static void ShowLoading(float displayTime = 0)
    {
        GameObject loadingAlert = WindowManagerV2.ShowPopUpView("LetMeOutLoadingAlert");
        LetMeOutLoadingAlert alert = loadingAlert.GetComponent<LetMeOutLoadingAlert>();
        alert.m_DisplayTime = displayTime;
    }

    public static void DismissLoading()
    {
        WindowManagerV2.CloseView(-1);
    }


	void Start ()
	{
	    Canvas canvas = GetComponent<Canvas>();
	    canvas.sortingOrder = 1;
        // One full turn per second, repeated forever with linear easing. FastBeyond360 makes the
        // -360 target a full spin instead of no rotation.
        m_Loading.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear).SetLoops(-1);
        if (m_DisplayTime > 0)
	        {
	            StartCoroutine(StopAnimationDelay());
        }

	}
	
    private IEnumerator StopAnimationDelay()
    {
        yield return new WaitForSeconds(m_DisplayTime);
        DismissLoading();
    }
}
