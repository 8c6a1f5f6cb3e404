// Stand-in for plug-in namespaces that the game imports but uses nothing from (tweening,
// localisation, animation, text mesh, promises): one placeholder each.
namespace DG.Tweening { internal class Placeholder { } }
namespace I2.Loc { internal class Placeholder { } }
namespace Animancer { internal class Placeholder { } }
namespace TMPro { internal class Placeholder { } }
namespace RSG { internal class Placeholder { } }
