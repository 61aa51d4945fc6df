using UnityEngine;

/// <summary>
/// Base of the views that WindowManagerV2 shows.
/// </summary>
public class WindowViewController : MonoBehaviour
{
}
