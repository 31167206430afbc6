// Stand-in for the outside namespaces that src names only in a `using` (a traffic asset, a people asset, a minigames kit, a state-machine kit): each holds one internal placeholder type so the namespace exists.
namespace BlackBoX.Traffic.Simple
{
	internal static class NamespacePlaceholder { }
}

namespace CharacterPeople
{
	internal static class NamespacePlaceholder { }
}

namespace RensazoMinigames
{
	internal static class NamespacePlaceholder { }
}

namespace FiniteStateMachine
{
	internal static class NamespacePlaceholder { }
}
