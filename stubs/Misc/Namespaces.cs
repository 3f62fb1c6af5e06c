// Stand-in for namespaces the game's files import and do not use (com.ootii.Messages from ootii's
// message dispatcher, com.cab.spinwheel, Mono's AOT, UnityEngine.Playables): a plain stand-in written
// for this project. Each is declared with a single internal placeholder type, since C# only knows a
// namespace that holds a type.
namespace com.ootii.Messages
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace com.cab.spinwheel
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace AOT
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Playables
{
    internal static class NamespacePlaceholder
    {
    }
}
