// Stand-in for Paint in 3D (PaintIn3D.P3dPaintable, P3dMaterialCloner): markers that an object can be painted.
using UnityEngine;

namespace PaintIn3D
{
    /// <summary>
    /// Marks an object as paintable; its P3dPaintableTexture components receive the paint.
    /// </summary>
    public class P3dPaintable : MonoBehaviour
    {
    }

    /// <summary>
    /// Marks that the object's material is copied before painting, so the shared one stays clean.
    /// </summary>
    public class P3dMaterialCloner : MonoBehaviour
    {
    }
}
