using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LumenLiquid.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// Copies the shipped Data/ of the build output into a fresh folder and makes it the working
    /// directory, where SessionFactory opens the databases. The shipped files are never written.
    /// </summary>
    internal static class DataCopy
    {
        public static void Make()
        {
            var root = Directory.CreateTempSubdirectory("lumenliquid").FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data"), "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(root, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Environment.CurrentDirectory = root;
        }
    }
}
