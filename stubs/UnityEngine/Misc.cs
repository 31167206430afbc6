// Stand-in for Unity: Handheld and the namespaces that src only names in a using directive (Cinemachine, UnityEngine.Serialization); nothing happens.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}

namespace UnityEngine.Serialization
{
    internal sealed class SerializationPlaceholder { }
}

namespace Cinemachine
{
    internal sealed class CinemachinePlaceholder { }
}
