// Stand-in for the RenneLin utility library: two files import its namespaces and use nothing in them.
// A namespace shows through an assembly reference only when it holds a public type, hence the markers.
namespace RenneLin
{
	public static class NamespaceMarker { }
}

namespace RenneLin.Geometry
{
	public static class NamespaceMarker { }
}
