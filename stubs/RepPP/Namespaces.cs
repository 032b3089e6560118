// Stand-in for the Rep++ framework (RepPP.dll): namespaces the project imports but takes nothing from.
namespace RepPP.Toolkit.Window.Ext.V1B { /// <summary>Marks the namespace.</summary>
	public static class V1BNamespace { } }
namespace RepPP.Debug { /// <summary>Marks the namespace.</summary>
	public static class DebugNamespace { } }
namespace RepPPInternal { /// <summary>Marks the namespace.</summary>
	public static class InternalNamespace { } }
