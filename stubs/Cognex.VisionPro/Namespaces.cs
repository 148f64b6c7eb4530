// Stand-in for the outside vision library: namespaces that the callers import but use nothing
// from; each needs one (internal) type to exist.
namespace Cognex.VisionPro.ToolGroup.Controls { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Controls { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Core { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.CorePlus { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Util { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.ToolLicenses { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.FGGage { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.OCRMax { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Sorting { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Matcher { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.ColorMatcher { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Symbolic { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.ChangeBased { internal static class NamespaceMarker { } }
namespace Cognex.VisionPro.Implementation.Internal.ROISerializers { internal static class NamespaceMarker { } }
