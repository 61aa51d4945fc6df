/*
 * Lays out a length-by-length grid of instantiated cubes as a backdrop city centred on the origin,
 * plus a large flat floor. Generate runs from the context menu and clears the children first.
 * Awake locks the children against editing and combines them for static batching. Each cube's
 * height is a random value scaled by heightCurve, evaluated at the cell's normalised distance from
 * the grid centre.
 */
using UnityEngine;

public class LevelStackRunCityGenerate : MonoBehaviour
{
    public int length = 40;
    public float maxHeight = 200;
    public float minHeight = 20;
    public float maxWidth = 20;
    public float minWidth = 5;
    public float interval = 20;
    public AnimationCurve heightCurve = AnimationCurve.Constant(0, 1, 1);
    void Awake()
    {
        foreach (var item in GetComponentsInChildren<MeshRenderer>())
        {
            item.gameObject.hideFlags = HideFlags.NotEditable;
        }
        StaticBatchingUtility.Combine(gameObject);
    }

    [ContextMenu("生成")]
    public void Generate()
    {
        MMO.Framework.GTTools.DestroyChildren(transform);

        var prefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/LevelStackRunCityCube");

        // Normaliser for cell distance: with length 40 and interval 20 it is sqrt(400) = 20, so
        // the grid centre maps to 0 and a corner to about 1.41 (28.28 / 20).
        var maxDis = Mathf.Sqrt((length * interval * 0.5f));
        for (int z = 0; z < length; z++)
        {
            for (int x = 0; x < length; x++)
            {
                var dis_x = length * 0.5f - z;
                var dis_z = length * 0.5f - x;
                var dis = Mathf.Sqrt(dis_x * dis_x + dis_z * dis_z) / maxDis;
                // Border cells get wider blocks near full height: maxWidth to maxWidth + 5 wide
                // and 90–100% of maxHeight. Inner cells draw from the full random ranges.
                if (z == 0 || x == 0 || z == length - 1 || x == length - 1)
                {
                    var height_value = heightCurve.Evaluate(dis);

                    var go = Instantiate(prefab);
                    go.transform.parent = transform;
                    var width = Random.Range(maxWidth, maxWidth + 5);
                    var depth = Random.Range(maxWidth, maxWidth + 5);
                    var height = Random.Range(maxHeight * 0.9f, maxHeight) * height_value;
                    go.hideFlags = HideFlags.NotEditable;
                    go.transform.localScale = new Vector3(width, height, depth);
                    // Cells are spaced interval apart and centred on the origin: with length 40
                    // and interval 20, index 0 sits at -390 and index 39 at 390.
                    go.transform.localPosition = new Vector3(interval * z - (length - 1) * 0.5f * interval, (height) * 0.5f, interval * x - (length - 1) * 0.5f * interval);
                }
                else
                {
                    var height_value = heightCurve.Evaluate(dis);

                    var go = Instantiate(prefab);
                    go.transform.parent = transform;

                    var width = Random.Range(minWidth, maxWidth);
                    var depth = Random.Range(minWidth, maxWidth);
                    var height = Random.Range(minHeight, maxHeight) * height_value;
                    go.hideFlags = HideFlags.NotEditable;
                    go.transform.localScale = new Vector3(width, height, depth);
                    go.transform.localPosition = new Vector3(interval * z - (length - 1) * 0.5f * interval, (height) * 0.5f, interval * x - (length - 1) * 0.5f * interval);
                }
            }
        }

        var floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
        floor.hideFlags = HideFlags.NotEditable;
        floor.transform.parent = transform;
        floor.transform.localScale = new Vector3(10000, 1, 10000);
        floor.transform.localPosition = new Vector3(0, 0, 0);
        // The floor's collider is removed at once, so the floor is purely visual.
        DestroyImmediate(floor.GetComponent<BoxCollider>());
    }

    [ContextMenu("清除")]
    public void Clear()
    {
        MMO.Framework.GTTools.DestroyChildren(transform);
    }
}
