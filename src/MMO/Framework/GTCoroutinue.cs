/*
 * Memberless singleton component; only inherited Instance and SetRoot apply.
 */
using UnityEngine;

namespace MMO.Framework
{
    public class GTCoroutinue : GTMonoSingleton<GTCoroutinue>
    {



    }
}
