namespace LumenLiquid.Path
{
    public static class Databases
    {
        /// <summary>
        /// Relative paths, resolved against the working directory. The slash works on every system.
        /// </summary>
        public const string DbSettings = "Data/settings.lldb";
        public const string DbLanguage = "Data/language.lldb";
        /// <summary>
        /// Trailing slash expects a world file name to be appended.
        /// </summary>
        public const string DbWorldPath = "Data/Worlds/";
    }
}
