/*
 * Copies sortingOrder onto the first Renderer found on this object or its children, at Start,
 * which also runs in edit mode, or from the context menu.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MaterialSorterOrder : MonoBehaviour
{

    private Renderer meshRenderer;
    public int sortingOrder = 0;

    private void Start()
    {
        meshRenderer = this.GetComponentInChildren<Renderer>();
        meshRenderer.sortingOrder = sortingOrder;
    }

    [ContextMenu("sortingOrder")]
    private void Calc()
    {
        meshRenderer = this.GetComponentInChildren<Renderer>();
        meshRenderer.sortingOrder = sortingOrder;

    }
}
