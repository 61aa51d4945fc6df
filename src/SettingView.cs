/*
 * Settings window with a back button, a vibration switch, a feedback mail link and a hidden debug
 * trigger. The vibration switch starts from the saved status, and only real changes are written
 * back. Ten quick taps on the debug button enable debug logging; once logging is enabled, a tap
 * opens the debug view. Feedback opens a mail draft whose subject and body are URL-escaped, with
 * spaces as %20.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SollaRo;

public class SettingView : MonoBehaviour
{
    [SerializeField]
    private Button m_BackBtn;
    [SerializeField]
    private Button m_DebugButton;
    [SerializeField]
    private SwitchButton m_VibrationSwitch;
    [SerializeField]
    private Button m_VibrationButton;
    [SerializeField]
    private Button m_FeedbackBtn;

    private bool m_VibrationStatus;

    /// <summary>
    /// Taps counted toward enabling debug logging; reset to zero after a half-second pause.
    /// </summary>
    private int m_DebugClickCount;
    private int m_DebugViewDisplayCount;
    private Coroutine m_DebugClickCoroutine;

    // Use this for initialization
	void Start ()
    {
        m_BackBtn.onClick.AddListener(OnClickBack);
        m_DebugButton.onClick.AddListener(OnClickDebugButton);

        m_VibrationStatus = VibrationControl.GetVibrationStatus();
        m_VibrationSwitch.SwitchStatus(m_VibrationStatus, false);
        m_VibrationSwitch.StatusUpdateEvent += SwitchButtonStatusUpdate;
        m_VibrationButton.onClick.AddListener(OnClickVibration);
        m_FeedbackBtn.onClick.AddListener(OnClickFeedback);
    }

    private void OnDestroy()
    {
        m_BackBtn.onClick.RemoveListener(OnClickBack);
        m_VibrationSwitch.StatusUpdateEvent -= SwitchButtonStatusUpdate;
        m_FeedbackBtn.onClick.RemoveListener(OnClickFeedback);
    }

    private void OnClickBack()
    {
        WindowManagerV2.CloseView(10);
    }

    private void OnClickDebugButton()
    {
        if (GiftUnityAdsHelper.DebugEventLogManager.isDebugLogEnabled())
        {
            OpenDebugView();
            m_DebugViewDisplayCount++;
        }
        else
        {
            // Each tap restarts the coroutine and cancels the pending half-second reset, so the
            // count grows only while taps come less than 0.5 seconds apart.
            if (m_DebugClickCoroutine != null)
            {
                StopCoroutine(m_DebugClickCoroutine);
            }
            m_DebugClickCoroutine = StartCoroutine(CheckDebugModeWhenClick());
        }
    }

    private IEnumerator CheckDebugModeWhenClick()
    {
        m_DebugClickCount++;

        // For example, taps at 0, 0.3, 0.6 seconds and so on reach 10 and enable logging. Any gap
        // of 0.5 seconds or more lets the reset below zero the count first.
        if (m_DebugClickCount >= 10)
        {
            GiftUnityAdsHelper.DebugEventLogManager.EnableDebugLog();
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        m_DebugClickCount = 0;
    }

    private void OpenDebugView()
    {
        GiftUnityAdsHelper.DebugEventLogController.ShowDebugView();
    }

    private void OnClickVibration()
    {
        // Forwards the tap to the switch as if the switch itself were clicked, with no event data.
        m_VibrationSwitch.OnPointerClick(null);
    }

    private void SwitchButtonStatusUpdate(bool isOn)
    {
        // Only an actual change is saved, so repeated events with the same value do not write the
        // stored status.
        if (m_VibrationStatus != isOn)
        {
            m_VibrationStatus = isOn;
            VibrationControl.SaveVibrationStatus(m_VibrationStatus);
        }
    }

    private void OnClickFeedback()
    {
        EmailFeedback();
    }

    private static void EmailFeedback()
    {
        string email = "feedback@studio.example";
		string subject = MyEscapeURL("Feedback");
		string body = EmailBody(); 
		// Subject and body are escaped before they are joined, so only the ?, = and & separators
		// stay raw in the mailto link.
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	private static string EmailBody()
    {
        // An empty or missing user id is shown as Anonymous.
        string userID = !string.IsNullOrEmpty(Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id) ? Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id : "Anonymous";
        string deviceModel = SystemInfo.deviceModel;
		string osVersion = SystemInfo.operatingSystem;

        var resolutionWidth = Screen.currentResolution.width;
        var resolutionHeight = Screen.currentResolution.height;

		// The five leading newlines place the device details below the space where the user types.
		string exampleString = "\n\n\n\n\nUser ID: " + userID
			+ "\nOs version: " + osVersion
			+ "\nDevice Model: " + deviceModel
            + "\nDevice Resolution: " + resolutionWidth + "*" + resolutionHeight;
		return MyEscapeURL(exampleString);
	}

	private static string MyEscapeURL (string url)
	{
		// Spaces come out as %20 instead of the + that EscapeURL produces; for example, User ID
		// becomes User%20ID.
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
