using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on/off switch: the handle sits at +m_Offset when on and -m_Offset when off; a click toggles
/// it and raises StatusUpdateEvent.
/// </summary>
public class SwitchButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Transform m_Handle;
    [SerializeField]
    private float m_Offset = 30f;

    private bool m_IsOn;

    public event Action<bool> StatusUpdateEvent;

    public void SwitchStatus(bool isOn, bool animated)
    {
        m_IsOn = isOn;
        var x = isOn ? m_Offset : -m_Offset;
        if (animated)
        {
            m_Handle.DOLocalMoveX(x, 0.2f);
        }
        else
        {
            m_Handle.localPosition = new Vector3(x, m_Handle.localPosition.y, m_Handle.localPosition.z);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SwitchStatus(!m_IsOn, true);
        if (StatusUpdateEvent != null)
        {
            StatusUpdateEvent(m_IsOn);
        }
    }
}
