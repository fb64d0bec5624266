/*
 * Builds one layered configuration by deserializing several JSON files, one after another, into a
 * shared SpecSyncConfiguration object. Load starts from the per-user file and then overlays every
 * specsync.json found in ancestor folders, from the farthest to the nearest, before loading the
 * requested file. After each file, a set ignoreParentConfig rebuilds the stack from only the user
 * file and that file. A set parentConfig rebuilds the stack under the named parent and tracks the
 * chain of files so that cycles are rejected. Each single-file load resolves relative paths
 * against that file's own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace SpecSync.Configuration
{
    public class SpecSyncConfigurationLoader : ISpecSyncConfigurationLoader
    {
        private readonly IConfigDeserializer _configDeserializer;

        public const string DefaultConfigFileName = "specsync.json";

        /// <summary>
        /// Default location of the per-user file, under local application data. Each instance
        /// copies this value in its constructor, so a later change to it does not affect loaders
        /// that already exist.
        /// </summary>
        public static string UserConfigFilePath { get; internal set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "SpecSync",
                "specsync.json");

        public string ActualUserConfigFilePath { get; internal set; }

        public SpecSyncConfigurationLoader()
            : this(new JsonNetConfigDeserializer())
        {
        }

        internal SpecSyncConfigurationLoader(IConfigDeserializer configDeserializer)
        {
            _configDeserializer = configDeserializer;
            ActualUserConfigFilePath = UserConfigFilePath;
        }

        /// <summary>
        /// Creates a fresh configuration that carries the given options. When the per-user file
        /// exists, it is loaded and flagged; otherwise only the built-in defaults remain. This is
        /// the bottom layer of every stack, including each parent that is loaded recursively.
        /// </summary>
        private SpecSyncConfiguration LoadUserSpecificBase(SpecSyncConfigurationLoadingOptions loadingOptions)
        {
            var config = new SpecSyncConfiguration
            {
                LoadingOptions = loadingOptions
            };
            if (File.Exists(ActualUserConfigFilePath))
            {
                LoadSingle(ActualUserConfigFilePath, config);
                config.LoadingOptions |= SpecSyncConfigurationLoadingOptions.UserSpecificConfigurationLoaded;
            }
            return config;
        }

        public SpecSyncConfiguration Load(string configFilePath, SpecSyncConfigurationLoadingOptions loadingOptions = SpecSyncConfigurationLoadingOptions.UnknownSource)
        {
            return LoadInternal(configFilePath, loadingOptions, new string[0]);
        }

        /// <summary>
        /// knownChildConfigFiles lists the files that named this one as their parent, directly or
        /// through a chain. It is used only for cycle detection.
        /// </summary>
        private SpecSyncConfiguration LoadInternal(string configFilePath, SpecSyncConfigurationLoadingOptions loadingOptions, string[] knownChildConfigFiles)
        {
            SpecSyncConfiguration config = LoadUserSpecificBase(loadingOptions);
            // Discards any compatibility version that came from the user-specific file, so only
            // the files loaded after it can supply one.
            config.CompatibilityVersion = null;

            // GetParentConfigFiles yields the nearest file first, and Reverse makes the farthest
            // load first so that nearer files override it. For /a/b/c/specsync.json the order is
            // /specsync.json, then /a/specsync.json, then /a/b/specsync.json, and finally the
            // requested file.
            foreach (string parentFilePath in GetParentConfigFiles(configFilePath).Reverse().ToArray())
            {
                LoadWithIgnoreParentHandling(loadingOptions, parentFilePath, ref config, knownChildConfigFiles);
                config.LoadingOptions |= SpecSyncConfigurationLoadingOptions.ParentConfigurationLoaded;
            }
            LoadWithIgnoreParentHandling(loadingOptions, configFilePath, ref config, knownChildConfigFiles);

            return config;
        }

        /// <summary>
        /// config is passed by ref because both branches below can replace the accumulated object
        /// with a newly built stack.
        /// </summary>
        private void LoadWithIgnoreParentHandling(SpecSyncConfigurationLoadingOptions loadingOptions, string configFilePath, ref SpecSyncConfiguration config, string[] knownChildConfigFiles)
        {
            LoadSingle(configFilePath, config);
            // When the flag is on after this load, everything layered so far is dropped and only
            // the user file plus this file remain. The flag is then cleared so that the next file
            // loaded on top does not trigger another reset.
            if (config.ToolSettings.IgnoreParentConfig)
            {
                config = LoadUserSpecificBase(loadingOptions);
                config.CompatibilityVersion = null;
                LoadSingle(configFilePath, config);
                config.ToolSettings.IgnoreParentConfig = false;

                return;
            }

            // This is already a full path, because LoadSingle resolved it against this file's
            // folder.
            string parentFilePath = config.ToolSettings.ParentConfig;

            if (parentFilePath != null)
            {
                // The chain passed to the parent is every known child plus this file, so a parent
                // that points back to any of them is caught. The same list also appears in the
                // error message.
                var parents = knownChildConfigFiles.Concat(new[] { configFilePath }).ToArray();

                if (knownChildConfigFiles.Contains(parentFilePath, StringComparer.InvariantCultureIgnoreCase))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.CircularConfigFileReference, $"Unable to load configuration file '{configFilePath}'. " +
                        $"Circular reference: the specified parent configuration '{parentFilePath}' has been loaded already. " +
                        "Review and fix the 'toolSettings/parentConfig' settings of the configuration files: " +
                        string.Join("", parents.Select(f => Environment.NewLine + "  " + f)));
                }

                // The parent's whole stack (user file, the parent's ancestor-folder files, and its
                // own parents) replaces what was layered so far. This file is then reapplied so
                // that its values override the parent's.
                config = LoadInternal(
                    parentFilePath,
                    loadingOptions | SpecSyncConfigurationLoadingOptions.ParentConfigurationLoaded,
                    parents);
                LoadSingle(configFilePath, config);
                // Cleared so that the next file layered on top of this config, if it sets no
                // parent itself, does not follow this one again.
                config.ToolSettings.ParentConfig = null;
            }
        }

        /// <summary>
        /// Walks upward from the folder above the config file's folder to the root, yielding each
        /// specsync.json it finds, nearest first. The enumeration is lazy, so files are checked
        /// only as the caller enumerates.
        /// </summary>
        private IEnumerable<string> GetParentConfigFiles(string configFilePath)
        {
            var directory = Path.GetDirectoryName(configFilePath);
            if (directory != null)
            {
                var info = new DirectoryInfo(directory);
                info = info.Parent;
                while (info != null)
                {
                    var candidatePath = Path.Combine(info.FullName, DefaultConfigFileName);
                    if (File.Exists(candidatePath))
                    {
                        yield return candidatePath;
                    }
                    info = info.Parent;
                }
            }
        }

        /// <summary>
        /// Reads one file into the given config. Strict validation runs first on a throwaway
        /// object, and its failure only becomes a warning. A failure of the normal load is wrapped
        /// as CannotLoadFromJson together with the file path.
        /// </summary>
        public virtual void LoadSingle(string configFilePath, SpecSyncConfiguration config)
        {
            var jsonString = ReadConfigFileContent(configFilePath, config);

            // Check if strict file validation fails. If so, create a workaround notification for the user.
            string strictValidationWarningMessage = GetStrictValidationWarningMessage(jsonString);
            try
            {
                // Paths must be resolved now, while ConfigurationBaseFolder points at this file's
                // folder. Resolving after another file has been read would anchor relative paths
                // to the wrong folder.
                LoadFromJsonString(jsonString, config, false, ensureFullPaths: true);

                if (strictValidationWarningMessage != null)
                {
                    config.Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.StrictConfigFileValidationFailed,
                        "Strict config file validation failed. " +
                        "This might be caused by an unknown setting in the file. Use --verbose option for more details. " +
                        "Please contact support if you cannot resolve it. " +
                        "Error message: " + strictValidationWarningMessage,
                        configFilePath, _configDeserializer.GetFormattedJson(jsonString, maskSensitiveData: true)));
                }
            }
            catch (Exception ex)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.CannotLoadFromJson, $"Unable to load config file '{configFilePath}'.", ex);
            }
        }

        /// <summary>
        /// Returns null if strict deserialization succeeds, otherwise the exception message. The
        /// target is a new object and path resolution is off, so the real config is left untouched.
        /// </summary>
        private string GetStrictValidationWarningMessage(string jsonString)
        {
            try
            {
                LoadFromJsonString(jsonString, new SpecSyncConfiguration(), strictValidation: true, ensureFullPaths: false);
                return null;
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Besides returning the text, this records the file in SourceFiles and makes its folder
        /// the base for resolving relative paths. Both happen before the read itself.
        /// </summary>
        protected virtual string ReadConfigFileContent(string configFilePath, SpecSyncConfiguration config)
        {
            if (!File.Exists(configFilePath))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.ConfigFileDoesNotExist, $"The specified config file '{configFilePath}' does not exist. To create a new config file, use the 'init' command (e.g. 'dotnet specsync init' or 'SpecSync4AzureDevOps.exe init') or check the documentation at https://docs.example/specsync-setup.");
            }

            string configFileFolder = Path.GetDirectoryName(configFilePath) ?? throw new SpecSyncConfigurationException(ConfigErrorCode.ConfigFileDoesNotHaveFolder, $"The specified config file '{configFilePath}' does not contain a folder.");
            config.SourceFiles.Add(configFilePath);
            config.ConfigurationBaseFolder = configFileFolder;

            return File.ReadAllText(configFilePath);
        }

        public void LoadFromJsonString(string jsonString, SpecSyncConfiguration config, bool strictValidation, bool ensureFullPaths = true)
        {
            _configDeserializer.DeserializeTo(jsonString, config, strictValidation);

            if (ensureFullPaths)
            {
                EnsureConfigurationPaths(config);
            }
        }

        internal static bool IsNetworkPath(string path)
        {
            return Regex.IsMatch(path, "^[a-zA-Z]{2,}:\\/\\/");
        }

        /// <summary>
        /// Each lambda below dereferences its section, so the null check on the section must come
        /// before the call.
        /// </summary>
        protected void EnsureConfigurationPaths(SpecSyncConfiguration config)
        {
            if (config.Local != null)
                config.Local.ProjectFilePath = EnsureFullPath(config, c => c.Local.ProjectFilePath, isFolder: false);
            if (config.Local != null)
                config.Local.Folder = EnsureFullPath(config, c => c.Local.Folder, isFolder: true);
            if (config.ToolSettings != null)
                config.ToolSettings.LicensePath = EnsureFullPath(config, c => c.ToolSettings.LicensePath, isFolder: false);
            if (config.ToolSettings != null)
                config.ToolSettings.LogFile = EnsureFullPath(config, c => c.ToolSettings.LogFile, isFolder: false);
            if (config.ToolSettings != null)
                config.ToolSettings.ParentConfig = EnsureFullPath(config, c => c.ToolSettings.ParentConfig, isFolder: false);
            if (config.ToolSettings != null)
                config.ToolSettings.PluginCacheFolder = EnsureFullPath(config, c => c.ToolSettings.PluginCacheFolder, isFolder: true);

            // Package sources that are URLs are kept as they are. Local sources and assembly paths
            // are resolved against the config file's folder.
            if (config.ToolSettings?.Plugins != null)
                foreach (var p in config.ToolSettings.Plugins)
                {
                    if (!String.IsNullOrEmpty(p.PackageSource) && !IsNetworkPath(p.PackageSource))
                        p.PackageSource = EnsureFullPath(config, p.PackageSource);
                    if (!String.IsNullOrEmpty(p.AssemblyPath))
                        p.AssemblyPath = EnsureFullPath(config, p.AssemblyPath);
                }

            if (config.PublishTestResults?.TestResult?.Sources != null)
                foreach (var source in config.PublishTestResults.TestResult.Sources)
                {
                    // A source without its own base folder gets BaseFolder, or the config file's
                    // folder when BaseFolder is null. The value is not made absolute here; AsPath
                    // does that later. Once set, loading a later file does not change it.
                    if (source.BaseFolder == null)
                        source.BaseFolder = config.BaseFolder ?? config.ConfigurationBaseFolder;
                }


            if (config.Synchronization?.Attachments != null)
                config.Synchronization.Attachments.BaseFolder = EnsureFullPath(config, c => c.Synchronization.Attachments.BaseFolder, isFolder: false);
            if (config.ReLink != null)
                config.ReLink.WorkItemClonesFile = EnsureFullPath(config, c => c.ReLink.WorkItemClonesFile, isFolder: false);
        }

        private string ExpandEnvironmentVariables(string value)
        {
            if (value == null)
                return null;

            return Environment.ExpandEnvironmentVariables(value);
        }

        /// <summary>
        /// Replaces whichever separator the platform does not use with the one it does, so "a\b"
        /// becomes "a/b" where the separator is '/'.
        /// </summary>
        internal static string NormalizeDirectorySeparators(string path)
        {
            if (path == null)
                return null;

            switch (Path.DirectorySeparatorChar)
            {
                case '/': return path.Replace('\\', '/');
                case '\\': return path.Replace('/', '\\');
                default: return path;
            }
        }

        /// <summary>
        /// Example: with base folder /repo/cfg, the value "..\lib\x.lic" becomes "../lib/x.lic" on
        /// a '/' platform and resolves to /repo/lib/x.lic. Path.Combine keeps a rooted second
        /// argument, so a path that is already absolute keeps pointing to the same place when a
        /// later layer resolves it again.
        /// </summary>
        private string EnsureFullPath(SpecSyncConfiguration config, string filePath)
        {
            if (filePath == null)
                return null;

            filePath = ExpandEnvironmentVariables(filePath);
            filePath = NormalizeDirectorySeparators(filePath);
            return Path.GetFullPath(Path.Combine(config.ConfigurationBaseFolder, filePath));
        }

        /// <summary>
        /// Compiles the accessor on every call and reads the value from config. A null section
        /// inside the expression throws, which is why callers check the section first.
        /// </summary>
        private string EnsureFullPath(SpecSyncConfiguration config, Expression<Func<SpecSyncConfiguration, string>> configAccessor, bool isFolder = false)
        {
            string filePath = configAccessor.Compile().Invoke(config);
            return EnsureFullPath(config, filePath);
        }

        /// <summary>
        /// A null path means the setting is unset and passes. Otherwise the path must exist as a
        /// file, or as a folder when isFolder is set; if it does not, a configuration exception
        /// that names the setting is thrown.
        /// </summary>
        internal static void CheckPathExists(string fullPath, string label, bool isFolder = false)
        {
            if (fullPath == null)
                return;

            if (!isFolder && !File.Exists(fullPath))
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.FileDoesNotExist,
                    $"Unable to access file '{fullPath}'. Please make sure you specify a path for an existing file for the '{label}' setting.");
            if (isFolder && !Directory.Exists(fullPath))
                throw new SpecSyncConfigurationException(
                    ConfigErrorCode.FolderDoesNotExist,
                    $"Unable to access directory '{fullPath}'. Please make sure you specify a path for an existing directory for the '{label}' setting.");
        }

        /// <summary>
        /// Accepts only a non-empty run of word characters and hyphens, so "tc" passes but "tc:"
        /// fails.
        /// </summary>
        internal static bool IsValidTagPrefix(string prefix)
        {
            return Regex.IsMatch(prefix, @"^[\w-]+$");
        }
    }
}
