// Stand-in for Unity's UnityEngine.Purchasing, UnityEngine.Purchasing.Security and UnityEngine.Playables namespaces:
// src only imports them (no member is used), so each holds an internal placeholder.
namespace UnityEngine.Purchasing { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Purchasing.Security { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Playables { internal static class NamespacePlaceholder { } }
