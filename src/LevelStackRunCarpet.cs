/*
 * Sets up a carpet as a trigger volume and gives its two LOD meshes a texture chosen by its
 * colour. Generate runs from the context menu: it sizes the collider, maps colorType to a sprite
 * path, and asks GetStackRunCarpetMaterialByColor for a LOD0 and a LOD1 material. Those materials
 * are clones of template materials, kept in two static dictionaries keyed by sprite path, so every
 * carpet of one colour shares them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelStackRunCarpet : MonoBehaviour
{

    public BoxCollider boxCollider;
    public LevelStackRunDataItem.ColType colorType = LevelStackRunDataItem.ColType.Cyan;

    public static Dictionary<string, Material> StackRunItemMaterials = new Dictionary<string, Material>();
    public static Dictionary<string, Material> StackRunItemMaterials_LOD = new Dictionary<string, Material>();
    [ContextMenu("生成")]
    public void Generate()
    {
        // isTrigger is set only on a newly added collider; an existing collider keeps its own
        // setting.
        if (boxCollider == null) boxCollider = transform.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
        }
        boxCollider.size = new Vector3(4.5f, 2f, 2f);
        boxCollider.center = new Vector3(0f, 1f, 0f);
        var path = string.Empty;
        switch (colorType)
        {
            case LevelStackRunDataItem.ColType.Red:
                path = "LevelStackRun/Prefabs/R";
                break;
            case LevelStackRunDataItem.ColType.Cyan:
                path = "LevelStackRun/Prefabs/B";
                break;
            case LevelStackRunDataItem.ColType.Yellow:
                path = "LevelStackRun/Prefabs/Y";
                break;
        }
        var mat = GetStackRunCarpetMaterialByColor(path, true);
        var mat1 = GetStackRunCarpetMaterialByColor(path, false);
        // Only renderers named "LOD 0" or "LOD 1" are changed; any other renderer keeps its
        // material.
        var render = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < render.Length; i++)
        {
            switch (render[i].name)
            {
                case "LOD 0":
                    render[i].material = mat;
                    break;
                case "LOD 1":
                    render[i].material = mat1;
                    break;
            }
        }
    }

    public static Material GetStackRunCarpetMaterialByColor(string path, bool lod0)
    {
        Material mat = null;
        if (lod0)
        {
            StackRunItemMaterials.TryGetValue(path, out mat);
            // Unity's == treats a destroyed material as null, so a cached entry whose material was
            // destroyed is rebuilt here as well.
            if (mat == null)
            {
                mat = GameObject.Instantiate(Resources.Load<Material>("LevelStackRun/Prefabs/LevelStackRunCarpet LOD0"));
                var sprite = Resources.Load<Sprite>(path);
                mat.SetTexture("_MainTex", sprite.texture);
                StackRunItemMaterials[path] = mat;
            }
        }
        else
        {
            StackRunItemMaterials_LOD.TryGetValue(path, out mat);
            if (mat == null)
            {
                mat = GameObject.Instantiate(Resources.Load<Material>("LevelStackRun/Prefabs/LevelStackRunCarpet LOD1"));
                var sprite = Resources.Load<Sprite>(path);
                mat.SetTexture("_MainTex", sprite.texture);
                StackRunItemMaterials_LOD[path] = mat;
            }
        }
        return mat;
    }
}
