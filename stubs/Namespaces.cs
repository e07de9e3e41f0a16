// Stand-in for namespaces that src/ only names in a `using` and never uses a member of:
// Centrifuge.Distance.Data (DebugConsole.cs), EventTracking (LabyrinthLayoutController.cs),
// UnityEngineInternal (PokeCaptureAwards.cs), P31RestKit (Prime31's REST kit, LabyrinthLevelManager.cs).
namespace Centrifuge.Distance.Data { internal static class NamespaceMarker { } }
namespace EventTracking { internal static class NamespaceMarker { } }
namespace UnityEngineInternal { internal static class NamespaceMarker { } }
namespace P31RestKit { internal static class NamespaceMarker { } }
