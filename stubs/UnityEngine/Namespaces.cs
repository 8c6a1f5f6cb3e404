// Stand-in for engine namespaces that the game imports but uses nothing from (scene management,
// social platforms, scripting attributes, tilemaps, 2D sprite tools): one placeholder each.
namespace UnityEngine.SceneManagement { internal class Placeholder { } }
namespace UnityEngine.SocialPlatforms { internal class Placeholder { } }
namespace UnityEngine.Scripting { internal class Placeholder { } }
namespace UnityEngine.Tilemaps { internal class Placeholder { } }
namespace UnityEngine.U2D { internal class Placeholder { } }
