/*
 * Moves a content transform down while it is pressed and back on release or exit, so buttons look
 * pushed in. The resting position is captured in Start or whenever Content is set, and both tweens
 * move only the local Y relative to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Empty base type; it adds no members.
/// </summary>
public class CommonPressedEffect : MonoBehaviour
{
    
}

public class LetMeOutPressedEffect : CommonPressedEffect , IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    [SerializeField]
    private Transform m_Content;
    [SerializeField]
    private float m_PressedOffset;

    private Vector3 m_OriginPosition;

    public Transform Content
    {
        get { return m_Content; }
        set
        {
            m_Content = value;
            // Setting Content resets the resting position to the new transform's current place, so
            // assign it while the content is at rest.
            m_OriginPosition = m_Content.localPosition;
        }
    }
    
    public float PressedOffset
    {
        get { return m_PressedOffset; }
        set { m_PressedOffset = value; }
    }

	// Use this for initialization
	void Start () 
	{
	    if (m_Content != null)
	    {
	        m_OriginPosition = m_Content.localPosition;
        }
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        // With no content or a zero offset there is nothing to move, so all three handlers return
        // early.
        if (m_Content == null || m_PressedOffset == 0f)
        {
            return;
        }

        PlayPressedAnimation();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_Content == null || m_PressedOffset == 0f)
        {
            return;
        }

        PlayUnPressedAnimation();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_Content == null || m_PressedOffset == 0f)
        {
            return;
        }

        // Exit also restores the position, so dragging off a pressed button does not leave it
        // pushed in.
        PlayUnPressedAnimation();
    }

    private void PlayPressedAnimation()
    {
        // For example, a resting y of 10 with an offset of 4 moves the content to 6 in 0.05
        // seconds; a negative offset moves it up instead.
        m_Content.DOLocalMoveY(m_OriginPosition.y - m_PressedOffset, 0.05f).SetAutoKill();
    }

    private void PlayUnPressedAnimation()
    {
        m_Content.DOLocalMoveY(m_OriginPosition.y, 0.05f).SetAutoKill();
    }
}
