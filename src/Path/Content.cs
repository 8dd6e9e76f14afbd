/*
 * Path fragments joined by concatenation. MapModels has a leading backslash because it follows a
 * world name: Worlds\ + forest + \Models\ + tree.
 */
namespace LumenLiquid.Path
{
    public static class Content
    {
        public const string ContentRoot = "Data";

        // Model path
        public const string Textures = @"Textures\";
        public const string Models = @"Models\";

        // World paths
        public const string WorldFolder = @"Worlds\";
        public const string MapModels = @"\Models\";
        public const string MapTextures = @"\Textures\";
    }
}
