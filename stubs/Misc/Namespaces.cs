// Stand-ins for plug-ins the game imports but does not use (Prime31, MelbeRia, NameB,
// FullSerializer): each namespace only has to exist.
namespace Prime31 { internal static class Imported { } }
namespace MelbeRia { internal static class Imported { } }
namespace NameB { internal static class Imported { } }
namespace FullSerializer { internal static class Imported { } }
