// Stand-in for Paint in 3D (PaintIn3D.P3dPaintSphere): paints a sphere of Radius onto the paintable textures it reaches.
using UnityEngine;

namespace PaintIn3D
{
    public class P3dPaintSphere : MonoBehaviour
    {
        [SerializeField]
        private float radius = 1f;

        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// Records the hit on every activated P3dPaintableTexture whose object lies within Radius
        /// of the point: its BoxCollider's world box when it has one, else its position. A preview
        /// hit paints nothing.
        /// </summary>
        public void HandleHit(Vector3 position, Vector3 normal, bool preview, float pressure)
        {
            if (preview)
            {
                return;
            }
            var textures = P3dPaintableTexture.Live();
            for (int i = 0; i < textures.Count; i++)
            {
                if (DistanceTo(textures[i], position) <= radius)
                {
                    textures[i].RecordHit(position);
                }
            }
        }

        private static float DistanceTo(P3dPaintableTexture texture, Vector3 point)
        {
            var box = texture.GetComponent<BoxCollider>();
            if (box == null)
            {
                return Vector3.Distance(texture.transform.position, point);
            }
            // The box as the physics stand-in sees it: centre and size scaled, rotation ignored.
            var centre = texture.transform.TransformPoint(box.center);
            var scale = texture.transform.lossyScale;
            var half = new Vector3(Mathf.Abs(box.size.x * scale.x), Mathf.Abs(box.size.y * scale.y), Mathf.Abs(box.size.z * scale.z)) * 0.5f;
            var d = point - centre;
            var outside = new Vector3(Mathf.Max(0f, Mathf.Abs(d.x) - half.x), Mathf.Max(0f, Mathf.Abs(d.y) - half.y), Mathf.Max(0f, Mathf.Abs(d.z) - half.z));
            return outside.magnitude;
        }
    }
}
