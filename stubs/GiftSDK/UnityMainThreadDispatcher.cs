// Stand-in for UnityMainThreadDispatcher (global namespace), the MonoBehaviour that runs work handed
// to it from other threads in its Update. It is a stand-in: the game only adds it to an object and
// hands it no work, so it has no members.
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
}
