/*
 * Tests the checks that SpecSyncConfiguration runs after loading. Each test builds one
 * configuration object through Parse, which loads a valid remote first and then the test's JSON on
 * top of it. It then calls CheckConfiguration, CheckConfigurationKey or CheckPluginConfiguration.
 * Error cases compare only the ErrorCode of the SpecSyncConfigurationException thrown. Success
 * cases inspect the defaults filled in, the obsolete settings rewritten in place and the warnings
 * recorded. Loading never rejects these inputs here; refusal is left to the check methods.
 */
using System.Linq;
using SpecSync.Configuration;
using Xunit;

namespace SpecSync.Tests
{
    public class ConfigurationCheckTests
    {
        /// <summary>
        /// Loaded before every test JSON, so cases that leave remote alone still pass the project
        /// URL rule. A case can undo it, as the row setting projectUrl to null does.
        /// </summary>
        private const string ValidRemote = """{ "remote": { "projectUrl": "https://dev.azure.com/org/project" } }""";

        /// <summary>
        /// Loads the JSON strictly, so a mistyped setting fails the test, over a valid remote.
        /// </summary>
        private static SpecSyncConfiguration Parse(string json)
        {
            var loader = new SpecSyncConfigurationLoader();
            // A fresh folder as base, so the relative names in the error rows, such as "missing"
            // or "missing.lic", point to nothing that exists.
            var config = new SpecSyncConfiguration { ConfigurationBaseFolder = TestFiles.NewFolder() };
            loader.LoadFromJsonString(ValidRemote, config, strictValidation: true);
            // Loads into the same object as the base remote, so the test JSON overrides only the
            // settings it names and keeps everything else from ValidRemote.
            loader.LoadFromJsonString(json, config, strictValidation: true);
            return config;
        }

        [Fact]
        public void CheckConfiguration_accepts_a_valid_configuration_and_sets_scope_defaults()
        {
            // The strategy is written in camel case in JSON and is expected to map onto the enum
            // member asserted below.
            var config = Parse("""{ "synchronization": { "automation": { "enabled": true, "testExecutionStrategy": "testSuiteBasedExecutionWithScenarioOutlineWrappers" } } }""");

            // Fills in defaults as well as checking: scope type "None" and the Trx result format
            // appear although the JSON set neither.
            config.CheckConfiguration();

            Assert.Equal("None", config.Remote.Scope.Type);
            Assert.Equal(TestExecutionStrategy.TestSuiteBasedExecutionWithScenarioOutlineWrappers, config.Synchronization.Automation.TestExecutionStrategy);
            Assert.True(config.PublishTestResults.TestResult.IsResultFormat(TestResultFileFormat.Trx));
            // A configuration with no obsolete settings gets no warnings.
            Assert.Empty(config.Warnings);
        }

        /// <summary>
        /// Each row breaks one section rule and names the expected code. Rows lean on Parse:
        /// projectUrl null removes the base URL, while serverUrl beside it gives the both-specified
        /// error. Blank values, such as an empty scope type or a single space as tag prefix, are
        /// expected to count as missing. Remotes in knownRemotes are checked like the main remote.
        /// The last two rows show that a deprecated setting is refused rather than migrated.
        /// </summary>
        [Theory]
        [InlineData("""{ "remote": { "projectUrl": null } }""", ConfigErrorCode.RemoteProjectUrlMissing)]
        [InlineData("""{ "remote": { "serverUrl": "https://dev.azure.com/org", "project": "p" } }""", ConfigErrorCode.RemoteBothProjectUrlAndServerUrlSpecified)]
        [InlineData("""{ "remote": { "projectUrl": null, "serverUrl": "https://dev.azure.com/org" } }""", ConfigErrorCode.RemoteBothProjectMissing)]
        [InlineData("""{ "remote": { "projectUrl": null, "project": "p" } }""", ConfigErrorCode.RemoteServerUrlMissing)]
        [InlineData("""{ "knownRemotes": [ { "project": "p" } ] }""", ConfigErrorCode.RemoteServerUrlMissing)]
        [InlineData("""{ "remote": { "scope": { "type": "" } } }""", ConfigErrorCode.RemoteScopeTypeMissing)]
        [InlineData("""{ "remote": { "scope": { "type": "testSuite" } } }""", ConfigErrorCode.RemoteScopeSuiteNotSpecified)]
        [InlineData("""{ "remote": { "scope": { "type": "none", "testSuite": { "name": "S" } } } }""", ConfigErrorCode.RemoteScopeSuiteSpecifiedForOtherScope)]
        [InlineData("""{ "remote": { "scope": { "type": "testSuite", "testSuite": { "name": "S", "id": 1 } } } }""", ConfigErrorCode.SuiteBothNameAndIdSpecified)]
        [InlineData("""{ "remote": { "scope": { "type": "ManagedQuery" } } }""", ConfigErrorCode.ManagedQueryScopeWithoutConfigurationKey)]
        [InlineData("""{ "remote": { "scope": { "type": "Tag" } } }""", ConfigErrorCode.TagScopeWithoutConfigurationKey)]
        [InlineData("""{ "toolSettings": { "parentConfig": "parent.json", "ignoreParentConfig": true } }""", ConfigErrorCode.ToolBothParentConfigAndIgnoreParentConfigSpecified)]
        [InlineData("""{ "toolSettings": { "licensePath": "missing.lic" } }""", ConfigErrorCode.FileDoesNotExist)]
        [InlineData("""{ "local": { "folder": "missing" } }""", ConfigErrorCode.FolderDoesNotExist)]
        [InlineData("""{ "local": { "projectType": "folder", "projectFilePath": "a.csproj" } }""", ConfigErrorCode.LocalBothFolderAndProjectFileSpecified)]
        [InlineData("""{ "synchronization": { "testCaseTagPrefix": " " } }""", ConfigErrorCode.SyncTestCaseTagPrefixMissing)]
        [InlineData("""{ "synchronization": { "tagPrefixSeparators": [] } }""", ConfigErrorCode.SyncTagPrefixSeparatorsEmpty)]
        [InlineData("""{ "synchronization": { "linkLabelSeparator": "" } }""", ConfigErrorCode.SyncLinkLabelSeparatorMissing)]
        [InlineData("""{ "synchronization": { "links": [ { "relationship": "Tests" } ] } }""", ConfigErrorCode.LinkTagPrefixMissing)]
        [InlineData("""{ "synchronization": { "links": [ { "tagPrefix": "bug:" } ] } }""", ConfigErrorCode.LinkTagPrefixInvalid)]
        [InlineData("""{ "synchronization": { "areaPath": { "mode": "setOnLink" } } }""", ConfigErrorCode.PathValueMissing)]
        [InlineData("""{ "synchronization": { "format": { "emptyActionValue": "-" } } }""", ConfigErrorCode.FormatEmptyActionValueSpecifiedWithoutUseExpectedResult)]
        [InlineData("""{ "synchronization": { "attachments": { "enabled": true, "tagPrefixes": [ "file:" ] } } }""", ConfigErrorCode.InvalidTagPrefix)]
        [InlineData("""{ "synchronization": { "fieldUpdates": { "System.Title": { "value": "x", "conditionalValue": { "a": "b" } } } } }""", ConfigErrorCode.FieldUpdateBothValueAndConditionalValueSpecified)]
        [InlineData("""{ "synchronization": { "fieldUpdates": { "System.Tags": { "update": "onCreate", "removeMatchingTags": false } } } }""", ConfigErrorCode.FieldUpdateRemoveMatchingTagsSpecifiedForNonAlways)]
        [InlineData("""{ "hierarchies": [ { "name": "" } ] }""", ConfigErrorCode.HierarchyNameMissing)]
        [InlineData("""{ "hierarchies": [ { "name": "h" } ] }""", ConfigErrorCode.HierarchyNameMissing)]
        [InlineData("""{ "hierarchies": [ { "type": "custom" } ] }""", ConfigErrorCode.HierarchyTestSuitesMissing)]
        [InlineData("""{ "hierarchies": [ { "type": "levels", "levels": [ { "condition": "@area" } ] } ] }""", ConfigErrorCode.HierarchyLevelConditionMissingOrInvalid)]
        [InlineData("""{ "hierarchies": [ { "type": "tag", "tagPrefix": "a:b" } ] }""", ConfigErrorCode.HierarchyTagPrefixInvalid)]
        [InlineData("""{ "hierarchies": [ { "type": "folders", "tagPrefix": "area" } ] }""", ConfigErrorCode.HierarchyTagPrefixSpecified)]
        [InlineData("""{ "hierarchies": [ { "type": "folders" }, { "type": "single", "node": { "id": 1 } } ] }""", ConfigErrorCode.HierarchyNamesNotUnique)]
        [InlineData("""{ "publishTestResults": { "testConfiguration": { } } }""", ConfigErrorCode.TestConfigurationBothNameAndIdSpecified)]
        [InlineData("""{ "customizations": { "branchTag": { "enabled": true } } }""", ConfigErrorCode.BranchTagWithoutPrefix)]
        [InlineData("""{ "customizations": { "multiSuitePublishTestResults": { "enabled": true } } }""", ConfigErrorCode.MultiSuitePublishWithoutTestPlanId)]
        [InlineData("""{ "customizations": { "ignoreNotSupportedLocalTags": { "enabled": true, "supportedTags": [ "a" ], "notSupportedTags": [ "b" ] } } }""", ConfigErrorCode.IgnoreNotSupportedLocalTagsWithBothSupportedAndNotSupportedList)]
        [InlineData("""{ "customizations": { "requirementSynchronization": { "enabled": true, "requirements": [ { "targetType": "Story", "condition": "@s", "tagPrefix": "story" }, { "targetType": "Bug", "condition": "@b", "tagPrefix": "story" } ] } } }""", ConfigErrorCode.RequirementTagPrefixMustBeUnique)]
        [InlineData("""{ "product": "specSyncForJira" }""", ConfigErrorCode.JiraInvalidTcmSolution)]
        [InlineData("""{ "specFlow": { "specFlowGeneratorFolder": "tools" } }""", ConfigErrorCode.Deprecated)]
        [InlineData("""{ "publishTestResults": { "runName": "nightly" } }""", ConfigErrorCode.Deprecated)]
        public void CheckConfiguration_refuses_what_a_section_rule_forbids(string json, ConfigErrorCode expected)
        {
            // These inputs load without error; only the check call below is expected to refuse
            // them.
            var config = Parse(json);

            var ex = Assert.Throws<SpecSyncConfigurationException>(() => config.CheckConfiguration());
            // Only the code is compared, so message wording can change without failing these rows.
            Assert.Equal(expected, ex.ErrorCode);
        }

        [Fact]
        public void CheckConfiguration_migrates_obsolete_settings_with_a_warning_for_each()
        {
            // Each top-level section here holds an obsolete form that the check rewrites in place:
            // remote testSuite, local tags, the two conflict resolution values and
            // addTestCasesToSuites.
            var config = Parse("""
                {
                  "remote": { "testSuite": { "name": "Regression", "testPlanId": 42 } },
                  "local": { "tags": "@ready" },
                  "synchronization": { "push": { "conflictResolution": "forceOverride" }, "pull": { "conflictResolution": "ignore" } },
                  "customizations": { "addTestCasesToSuites": { "enabled": true, "testPlan": "Plan",
                    "testSuites": [ { "name": "Smoke", "condition": "@smoke" }, { "id": 7, "testPlanId": 9 } ] } }
                }
                """);

            config.CheckConfiguration();

            // The remote testSuite moves into the scope, which takes type TestSuite.
            Assert.True(config.Remote.Scope.IsType("TestSuite"));
            Assert.Equal("Regression", config.Remote.Scope.TestSuite.Name);
            // The id 42 becomes the plan reference "#42"; the id and the old remote property are
            // then cleared.
            Assert.Equal("#42", config.Remote.Scope.TestSuite.TestPlan);
            Assert.Null(config.Remote.Scope.TestSuite.TestPlanId);
            Assert.Null(config.Remote.TestSuite);
            // Tags move to Condition unchanged, as "@ready".
            Assert.Equal("@ready", config.Local.Condition);
            Assert.Null(config.Local.Tags);
            // Both forceOverride and ignore are expected to become Overwrite.
            Assert.Equal(ConflictResolutionMethod.Overwrite, config.Synchronization.Push.ConflictResolution);
            Assert.Equal(ConflictResolutionMethod.Overwrite, config.Synchronization.Pull.ConflictResolution);
            // The customization is switched off. Each of its suites becomes a hierarchy named
            // "AddTestCasesToSuites #n", with n counting from 1 in list order.
            Assert.False(config.Customizations.AddTestCasesToSuites.Enabled);
            Assert.Collection(config.Hierarchies,
                h =>
                {
                    // The first hierarchy is of type Custom, takes "Plan" from the customization
                    // as its root plan, and ignores additional nodes.
                    Assert.Equal(("AddTestCasesToSuites #1", "Custom", "Plan"), (h.Name, h.Type, h.Root.TestPlan));
                    Assert.Equal(true, h.IgnoreAdditionalNodes);
                    var node = Assert.Single(h.Nodes);
                    Assert.Equal(("Smoke", "@smoke"), (node.Name, node.Condition));
                },
                h =>
                {
                    Assert.Equal("AddTestCasesToSuites #2", h.Name);
                    var node = Assert.Single(h.Nodes);
                    // The second suite keeps id 7, and its testPlanId 9 becomes "#9" on the node.
                    Assert.Equal((7, "#9"), (node.Id, node.TestPlan));
                });
            // Assert.Equal on the sequence also fixes the order in which the check records these
            // warnings.
            Assert.Equal(new[]
                {
                    ConfigurationWarningCode.ConfigCustomizationsAddTestCasesToSuitesObsolete,
                    ConfigurationWarningCode.ConfigTestPlanIdObsolete,
                    ConfigurationWarningCode.ConfigRemoteTestSuiteObsolete,
                    ConfigurationWarningCode.ConfigConflictResolutionForceOverrideObsolete,
                    ConfigurationWarningCode.ConfigConflictResolutionIgnoreObsolete,
                    ConfigurationWarningCode.ConfigLocalTagsObsolete,
                },
                config.Warnings.Select(w => w.WarningCode));
            // Every migration warning carries a specified code, as the strict validation warning
            // does in the loading tests.
            Assert.All(config.Warnings, w => Assert.True(w.HasSpecifiedWarningCode));
        }

        [Fact]
        public void Test_plan_ids_are_migrated_without_replacing_an_explicit_test_plan()
        {
            var config = Parse("""
                { "publishTestResults": { "testSuite": { "name": "S", "testPlanId": 1, "testPlan": "Explicit" } },
                  "customizations": { "multiSuitePublishTestResults": { "enabled": true, "testPlanId": 3, "suites": [ { "name": "A", "testPlanId": 4 } ] } } }
                """);

            config.CheckConfiguration();

            // An explicit testPlan wins: "Explicit" stays, and the id 1 is still cleared.
            Assert.Equal("Explicit", config.PublishTestResults.TestSuite.TestPlan);
            Assert.Null(config.PublishTestResults.TestSuite.TestPlanId);
            // Without an explicit plan, id 3 becomes "#3" on the customization, and 4 becomes "#4"
            // on its suite.
            Assert.Equal("#3", config.Customizations.MultiSuitePublishTestResults.TestPlan);
            Assert.Equal("#4", config.Customizations.MultiSuitePublishTestResults.Suites.Single().TestPlan);
            // One warning for each migrated id, three in all, including the one whose value was
            // dropped in favour of the explicit plan.
            Assert.Equal(3, config.Warnings.Count(w => w.WarningCode == ConfigurationWarningCode.ConfigTestPlanIdObsolete));
        }

        /// <summary>
        /// The rows show the character check runs before the length check. The 85-character key
        /// with spaces reports invalid characters rather than length. A key of 80 characters
        /// passes, and one of 81 reports "Value too long". Dots, hyphens and underscores pass; a
        /// slash or a space does not.
        /// </summary>
        [Theory]
        [InlineData("team.app-key_1", null)]
        [InlineData("team/app", "Invalid characters")]
        [InlineData("a b", "Invalid characters")]
        [InlineData("a key with spaces that is also longer than the eighty characters that a key may have", "Invalid characters")]
        [InlineData("k123456789k123456789k123456789k123456789k123456789k123456789k123456789k123456789", null)]
        [InlineData("k123456789k123456789k123456789k123456789k123456789k123456789k123456789k123456789k", "Value too long")]
        public void CheckConfigurationKey_refuses_listed_characters_before_length(string key, string expectedError)
        {
            // Record.Exception captures instead of asserting, so one method serves both passing
            // and failing rows.
            var ex = Record.Exception(() => SpecSyncConfiguration.CheckConfigurationKey(key));

            if (expectedError == null)
            {
                Assert.Null(ex);
                return;
            }
            var configException = Assert.IsType<SpecSyncConfigurationException>(ex);
            Assert.Equal(ConfigErrorCode.ConfigurationKeyInvalid, configException.ErrorCode);
            // Only the start of the message is compared, for example "Value too long".
            Assert.StartsWith(expectedError, configException.Message);
        }

        [Fact]
        public void CheckConfiguration_checks_the_configuration_key_when_set()
        {
            // The semicolon is refused, which shows CheckConfiguration runs the key check whenever
            // configurationKey is set.
            var config = Parse("""{ "configurationKey": "team;app" }""");

            Assert.Equal(ConfigErrorCode.ConfigurationKeyInvalid, Assert.Throws<SpecSyncConfigurationException>(() => config.CheckConfiguration()).ErrorCode);
        }

        /// <summary>
        /// Valid entries are either an assembly path alone or a package id with version and source.
        /// A source that is not a URL, "local-packages", is expected to be looked up as a folder
        /// under Parse's fresh folder, where it does not exist.
        /// </summary>
        [Theory]
        [InlineData("""{ "assemblyPath": "plugins/my.dll" }""", null)]
        [InlineData("""{ "packageId": "My.Plugin", "packageVersion": "1.0.0", "packageSource": "https://nuget.example/v3/index.json" }""", null)]
        [InlineData("""{ "packageVersion": "1.0.0" }""", ConfigErrorCode.PluginAssemblyPathOrPackageIdMissing)]
        [InlineData("""{ "packageId": "My.Plugin", "packageVersion": "1.0.0", "assemblyPath": "my.dll" }""", ConfigErrorCode.PluginBothAssemblyPathAndPackageIdSpecified)]
        [InlineData("""{ "packageId": "My.Plugin" }""", ConfigErrorCode.PluginPackageVersionMissing)]
        [InlineData("""{ "packageId": "My.Plugin", "packageVersion": "1.0.0", "packageSource": "local-packages" }""", ConfigErrorCode.FolderDoesNotExist)]
        public void CheckPluginConfiguration_checks_each_plugin_entry(string pluginJson, ConfigErrorCode? expected)
        {
            // With $$ only doubled braces interpolate, so the JSON braces stay literal and the
            // row's entry is placed inside the plugins array.
            var config = Parse($$"""{ "toolSettings": { "plugins": [ {{pluginJson}} ] } }""");

            var ex = Record.Exception(() => config.CheckPluginConfiguration());

            // Covers both kinds of row, since a missing exception also yields null.
            Assert.Equal(expected, (ex as SpecSyncConfigurationException)?.ErrorCode);
            // Needed because an exception of another type would also give a null code and pass the
            // line above.
            if (expected == null)
                Assert.Null(ex);
        }
    }
}
