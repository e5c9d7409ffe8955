// Stand-in for names that the scripts use only in using lines. A namespace reaches another
// assembly only through a type, so each holds an empty internal one.
namespace DG.Tweening { internal static class Namespace { } }
namespace UnityEngine.UI.Extensions { internal static class Namespace { } }
namespace UnityEngine.XR.WSA { internal static class Namespace { } }
namespace KM2 { internal static class Namespace { } }
namespace DORDEVEL { internal static class Namespace { } }
namespace TCVR { internal static class Namespace { } }
namespace TCVR.Presets { internal static class Namespace { } }
namespace TCVR.VirtualHand { internal static class Namespace { } }
