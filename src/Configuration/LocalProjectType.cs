/*
 * Holds three string constants whose values equal their own names through nameof; for example,
 * Folder is the text Folder.
 */
namespace SpecSync.Configuration
{
    public static class LocalProjectType
    {
        public const string AutoDetect = nameof(AutoDetect);
        public const string ProjectFile = nameof(ProjectFile);
        public const string Folder = nameof(Folder);
    }
}
