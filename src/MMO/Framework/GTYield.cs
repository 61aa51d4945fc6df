/*
 * Shared yield instructions for coroutines that wait for end of frame, fixed update, or one, two
 * or three seconds, reused instead of allocated on each wait.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MMO.Framework
{
    public class GTYield
    {
        public static readonly WaitForEndOfFrame EndOfFrame = new WaitForEndOfFrame();
        public static readonly WaitForSeconds Second1 = new WaitForSeconds(1);
        public static readonly WaitForSeconds Second2 = new WaitForSeconds(2);
        public static readonly WaitForSeconds Second3 = new WaitForSeconds(3);
        public static readonly WaitForFixedUpdate FixedUpdate = new WaitForFixedUpdate();

    }

}
