// 001 names these namespaces as parts of Utilities; a namespace is seen in a referenced
// assembly only through a type in it, so each holds one empty internal marker.
namespace Utilities.Extensions { internal static class NamespaceMarker { } }
namespace Utilities.FormattedFileIO { internal static class NamespaceMarker { } }
namespace Utilities.GlobalDefs { internal static class NamespaceMarker { } }
namespace TaldarixUtilities { internal static class NamespaceMarker { } }
