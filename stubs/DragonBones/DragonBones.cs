// Stand-ins for namespaces that the code names only in using lines (DragonBones, UnityEngine.SceneManagement).
namespace DragonBones { internal static class Namespace { } }
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
