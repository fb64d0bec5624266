using System;
using System.IO;
using System.Runtime.CompilerServices;
using SpecSync.Configuration;

namespace SpecSync.Tests
{
    /// <summary>
    /// Fresh temporary folders for the files a test writes; the per-user configuration file is
    /// pointed at a path that does not exist, so no file of the machine's user takes part.
    /// </summary>
    internal static class TestFiles
    {
        [ModuleInitializer]
        internal static void IgnoreUserConfiguration() =>
            SpecSyncConfigurationLoader.UserConfigFilePath = Path.Combine(NewFolder(), "specsync.json");

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "specsync-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Write(string folder, string relativePath, string content)
        {
            var path = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }
    }
}
