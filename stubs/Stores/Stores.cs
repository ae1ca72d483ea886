// Stand-in for the namespace Stores, which Booster.cs names in a `using` line without using anything
// from it; a type in it keeps the namespace present in this separate assembly.
namespace Stores
{
	internal static class NamespaceMarker { }
}
