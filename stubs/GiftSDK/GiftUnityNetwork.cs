// Stand-in for the Gift SDK's GiftUnityNetwork: the base classes of the game's API request classes
// (an operation with its HTTP method and route, an input, an output). It is a stand-in: nothing in
// the game sends a request, so these only hold what the request classes set.
namespace GiftUnityNetwork
{
    public class GiftAPIOperation
    {
        public string method;
        public string route;
    }

    public class GiftAPIInput
    {
    }

    public class GiftAPIOutput
    {
    }
}
