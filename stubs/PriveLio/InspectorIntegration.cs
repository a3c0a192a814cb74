// Stand-in for the maker's PriveLio.InspectorIntegration namespace: Director imports it but uses
// nothing in it, and a namespace exists only while it holds a type.
namespace PriveLio.InspectorIntegration
{
	static class NamespaceAnchor
	{
	}
}
