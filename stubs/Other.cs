// Stand-in for namespaces that the game imports and never calls: XInputDotNetPure (XInput pads),
// CalveRel, and UnityEngine.SocialPlatforms.
namespace XInputDotNetPure { internal static class Unused { } }
namespace CalveRel { internal static class Unused { } }
namespace UnityEngine.SocialPlatforms { internal static class Unused { } }
