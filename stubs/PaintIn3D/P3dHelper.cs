// Stand-in for Paint in 3D (PaintIn3D.P3dHelper): helper lookups.
using UnityEngine;

namespace PaintIn3D
{
    public static class P3dHelper
    {
        /// <summary>
        /// The given camera, or Camera.main when none is given.
        /// </summary>
        public static Camera GetCamera(Camera camera = null)
        {
            return camera != null ? camera : Camera.main;
        }
    }
}
