/*
 * Context-menu setup that gives the finish line a 4.5 by 2 by 2 box collider raised 1 unit; a
 * newly added collider is solid, not a trigger.
 */
using UnityEngine;

public class LevelStackRunFinishLine : MonoBehaviour
{

    public BoxCollider boxCollider;

    [ContextMenu("生成")]
    public void Generate()
    {
        if (boxCollider == null) boxCollider = transform.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = false;
        }
        boxCollider.size = new Vector3(4.5f, 2f, 2f);
        boxCollider.center = new Vector3(0f, 1f, 0f);
    }

}
