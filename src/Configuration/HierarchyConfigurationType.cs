using System;

namespace SpecSync.Configuration
{
    /// <summary>
    /// Hierarchy type names as strings; compare them with HierarchyConfiguration.IsType, which
    /// ignores case.
    /// </summary>
    public static class HierarchyConfigurationType
    {
        /// <summary>
        /// 📕 Unspecified
        /// </summary>
        public const string Unspecified = nameof(Unspecified);

        /// <summary>
        /// 📁 Folders
        /// </summary>
        public const string Folders = nameof(Folders);

        /// <summary>
        /// 📁 Folders + 📄 Files
        /// </summary>
        public const string FoldersAndFiles = nameof(FoldersAndFiles);

        /// <summary>
        /// 📁 Folders + 📄 feature titles
        /// </summary>
        public const string FoldersAndDocumentNames = nameof(FoldersAndDocumentNames);

        /// <summary>
        /// 📁 custom hierarchy level folders
        /// </summary>
        public const string Custom = nameof(Custom);

        /// <summary>
        /// 🔷 single test suite
        /// </summary>
        public const string Single = nameof(Single);

        /// <summary>
        /// #️⃣ 📁 hierarchy levels
        /// </summary>
        public const string Levels = nameof(Levels);

        /// <summary>
        /// #️⃣ tag
        /// </summary>
        public const string Tag = nameof(Tag);

        /// <summary>
        /// Tag and Unspecified are left out of this list, so they are not among the types listed as
        /// supported here.
        /// </summary>
        internal static string[] AdoSupported = new[]
        {
            Folders, FoldersAndFiles, FoldersAndDocumentNames, Custom, Single, Levels
        };
    }
}
