// Stand-in for Paint in 3D (PaintIn3D.P3dPaintableTexture): a paint target that records the hits it receives.
using System.Collections.Generic;
using UnityEngine;

namespace PaintIn3D
{
    /// <summary>
    /// Set Width and Height, then Activate; from then on paint spheres that reach this object
    /// record their hit points in Hits.
    /// </summary>
    public class P3dPaintableTexture : MonoBehaviour
    {
        private static readonly List<P3dPaintableTexture> s_Activated = new List<P3dPaintableTexture>();

        [SerializeField]
        private int width = 512;
        [SerializeField]
        private int height = 512;
        public bool useInstantiateMaterial;

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public bool Activated { get; private set; }

        /// <summary>
        /// The world points of the paint hits received, in order.
        /// </summary>
        public List<Vector3> Hits { get; } = new List<Vector3>();

        public void Activate()
        {
            if (Activated)
            {
                return;
            }
            Activated = true;
            s_Activated.Add(this);
        }

        internal void RecordHit(Vector3 position)
        {
            Hits.Add(position);
        }

        /// <summary>
        /// The activated textures that still exist, on active objects.
        /// </summary>
        internal static List<P3dPaintableTexture> Live()
        {
            s_Activated.RemoveAll(t => t == null);
            var live = new List<P3dPaintableTexture>();
            for (int i = 0; i < s_Activated.Count; i++)
            {
                if (s_Activated[i].enabled && s_Activated[i].gameObject.activeInHierarchy)
                {
                    live.Add(s_Activated[i]);
                }
            }
            return live;
        }

        private void OnDestroy()
        {
            s_Activated.Remove(this);
        }
    }
}
