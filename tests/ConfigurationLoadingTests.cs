/*
 * Tests SpecSyncConfigurationLoader.Load over real files written under a fresh folder. The tests
 * cover the order in which user, ancestor, parent and main files are applied, and how relative
 * paths are resolved. They also cover the strict validation warning for unknown settings and the
 * errors for missing or malformed files. Later files override earlier ones setting by setting, and
 * SourceFiles records the order in which the files were applied.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using SpecSync.Configuration;
using Xunit;

namespace SpecSync.Tests
{
    public class ConfigurationLoadingTests
    {
        [Fact]
        public void Load_applies_user_file_then_ancestor_files_outermost_first_then_the_file()
        {
            var root = TestFiles.NewFolder();
            // The user file sits in a sibling folder, so it is found only through
            // ActualUserConfigFilePath. The root and mid files are found as ancestors of mid/proj.
            var user = TestFiles.Write(root, "user/specsync.json", """{ "configurationKey": "user", "synchronization": { "testCaseTagPrefix": "user" } }""");
            var outer = TestFiles.Write(root, "specsync.json", """{ "configurationKey": "outer", "remote": { "projectUrl": "https://dev.azure.com/org/outer" } }""");
            var mid = TestFiles.Write(root, "mid/specsync.json", """{ "configurationKey": "mid" }""");
            var file = TestFiles.Write(root, "mid/proj/specsync.json", """{ "synchronization": { "testCaseTagPrefix": "proj" } }""");
            var loader = new SpecSyncConfigurationLoader { ActualUserConfigFilePath = user };

            var config = loader.Load(file);

            // The user file comes first, then the outermost ancestor, the nearer one, and finally
            // the loaded file.
            Assert.Equal(new[] { user, outer, mid, file }, config.SourceFiles);
            // "mid" wins as the last file to set the key, because the loaded file does not set it.
            // The URL comes only from the outer file, and the tag prefix "proj" overrides "user".
            Assert.Equal("mid", config.ConfigurationKey);
            Assert.Equal("https://dev.azure.com/org/outer", config.Remote.ProjectUrl);
            Assert.Equal("proj", config.Synchronization.TestCaseTagPrefix);
            Assert.Equal(file, config.MainSourceFile);
            Assert.True(config.LoadingOptions.HasFlag(SpecSyncConfigurationLoadingOptions.UserSpecificConfigurationLoaded));
            Assert.True(config.LoadingOptions.HasFlag(SpecSyncConfigurationLoadingOptions.ParentConfigurationLoaded));
        }

        [Fact]
        public void ParentConfig_is_loaded_before_the_file_and_a_circular_chain_is_refused()
        {
            var root = TestFiles.NewFolder();
            var parent = TestFiles.Write(root, "base/base.json", """{ "configurationKey": "base", "remote": { "projectUrl": "https://dev.azure.com/org/base" } }""");
            // The parent path is relative to the folder of the file that names it:
            // app/../base/base.json.
            var file = TestFiles.Write(root, "app/specsync.json", """{ "configurationKey": "app", "toolSettings": { "parentConfig": "../base/base.json" } }""");

            var config = new SpecSyncConfigurationLoader().Load(file);

            Assert.Equal(new[] { parent, file }, config.SourceFiles);
            Assert.Equal("app", config.ConfigurationKey);
            Assert.Equal("https://dev.azure.com/org/base", config.Remote.ProjectUrl);
            // ParentConfig reads null once it has been followed.
            Assert.Null(config.ToolSettings.ParentConfig);

            // a and b name each other as parent, so following the chain would never end; Load is
            // expected to detect the repeat and throw.
            var a = TestFiles.Write(root, "a/specsync.json", """{ "toolSettings": { "parentConfig": "../b/specsync.json" } }""");
            TestFiles.Write(root, "b/specsync.json", """{ "toolSettings": { "parentConfig": "../a/specsync.json" } }""");
            var ex = Assert.Throws<SpecSyncConfigurationException>(() => new SpecSyncConfigurationLoader().Load(a));
            Assert.Equal(ConfigErrorCode.CircularConfigFileReference, ex.ErrorCode);
        }

        [Fact]
        public void IgnoreParentConfig_drops_what_the_ancestor_files_set()
        {
            var root = TestFiles.NewFolder();
            TestFiles.Write(root, "specsync.json", """{ "configurationKey": "outer", "remote": { "projectUrl": "https://dev.azure.com/org/outer" } }""");
            // The root file sets a key and a URL that the child file is expected to lose.
            var file = TestFiles.Write(root, "child/specsync.json", """{ "toolSettings": { "ignoreParentConfig": true }, "synchronization": { "testCaseTagPrefix": "child" } }""");

            var config = new SpecSyncConfigurationLoader().Load(file);

            // Only the child file is applied, so the key and URL from the root stay null.
            Assert.Equal(new[] { file }, config.SourceFiles);
            Assert.Null(config.ConfigurationKey);
            Assert.Null(config.Remote.ProjectUrl);
            Assert.Equal("child", config.Synchronization.TestCaseTagPrefix);
            // Like ParentConfig above, the flag reads false once it has been acted on.
            Assert.False(config.ToolSettings.IgnoreParentConfig);
        }

        [Fact]
        public void Relative_paths_are_made_absolute_against_the_file_folder_after_expanding_variables()
        {
            var root = TestFiles.NewFolder();
            // Set for the whole process. The %NAME% reference is expanded to "sources" before the
            // path is joined with the file's folder, giving root/sources/features.
            Environment.SetEnvironmentVariable("SPECSYNC_TEST_SUBFOLDER", "sources");
            var file = TestFiles.Write(root, "specsync.json", """
                { "local": { "folder": "%SPECSYNC_TEST_SUBFOLDER%/features" },
                  "toolSettings": { "logFile": "logs\\run.log", "licensePath": "/opt/specsync/license.lic" } }
                """);

            var config = new SpecSyncConfigurationLoader().Load(file);

            Assert.Equal(Path.Combine(root, "sources", "features"), config.Local.Folder);
            // The backslash in the JSON value is expected to come out as the platform separator.
            Assert.Equal(Path.Combine(root, "logs", "run.log"), config.ToolSettings.LogFile);
            // An absolute path is kept as written.
            Assert.Equal("/opt/specsync/license.lic", config.ToolSettings.LicensePath);
        }

        [Fact]
        public void An_unknown_setting_loads_with_a_strict_validation_warning_that_masks_credentials()
        {
            var root = TestFiles.NewFolder();
            var file = TestFiles.Write(root, "specsync.json", """
                { "remote": { "projectUrl": "https://dev.azure.com/org/p", "user": "me", "password": "secret" }, "unknownSetting": 1 }
                """);

            var config = new SpecSyncConfigurationLoader().Load(file);

            // The unknown setting does not stop loading; the known values are still read.
            Assert.Equal("secret", config.Remote.Password);
            var warning = Assert.Single(config.Warnings);
            Assert.Equal(ConfigurationWarningCode.StrictConfigFileValidationFailed, warning.WarningCode);
            Assert.True(warning.HasSpecifiedWarningCode);
            Assert.Equal(file, warning.FilePath);
            // The warning carries the file's JSON with the password masked, so its value never
            // appears.
            Assert.Contains("\"password\": \"****\"", warning.FormattedJsonString);
            Assert.DoesNotContain("secret", warning.FormattedJsonString);

            // The JSON schema reference is a known property, not an unknown setting.
            var withSchema = TestFiles.Write(TestFiles.NewFolder(), "specsync.json", """{ "$schema": "https://example.org/specsync.json", "configurationKey": "k" }""");
            Assert.Empty(new SpecSyncConfigurationLoader().Load(withSchema).Warnings);
        }

        [Fact]
        public void Missing_and_malformed_files_are_refused_with_their_error_codes()
        {
            var root = TestFiles.NewFolder();

            // No file exists at this path in the new folder.
            var missing = Assert.Throws<SpecSyncConfigurationException>(() => new SpecSyncConfigurationLoader().Load(Path.Combine(root, "specsync.json")));
            Assert.Equal(ConfigErrorCode.ConfigFileDoesNotExist, missing.ErrorCode);

            // The JSON is cut off after a property name.
            var file = TestFiles.Write(root, "bad/specsync.json", """{ "remote": { "projectUrl": """);
            var malformed = Assert.Throws<SpecSyncConfigurationException>(() => new SpecSyncConfigurationLoader().Load(file));
            Assert.Equal(ConfigErrorCode.CannotLoadFromJson, malformed.ErrorCode);
            Assert.Contains(file, malformed.Message);
            // The parse error of Newtonsoft.Json is kept as the inner exception, and the message
            // names the file.
            Assert.IsAssignableFrom<JsonException>(malformed.InnerException);
        }
    }
}
