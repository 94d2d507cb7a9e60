// The obfuscator's module initializers. They had nothing of the program's own to do (decrypting the
// assembly and its strings), so they stand here empty; the strings come from Resources/strings.txt.
namespace UBAmjXVw3IpB7VrXEZ
{
    internal static class LSBoiGhTsd3MHTXDcu
    {
        public static void anex3bszshUww() { }
    }
}

namespace CADDraw
{
    internal static class RuntimeGuard
    {
        public static void Initialize() { }
    }

    internal static class RuntimeInitializer
    {
        public static void Initialize() { }
    }
}
