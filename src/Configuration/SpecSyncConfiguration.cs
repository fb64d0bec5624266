/*
 * Root of the loaded configuration: it groups every settings section and validates them as a
 * whole. CheckConfiguration sets the order of work. It replaces null sections with defaults and
 * rewrites obsolete settings into their replacements, collecting warnings as it goes. It then
 * applies remote scope defaults for the compatibility version and asks each section to check
 * itself, passing the shared Warnings list to the sections that take it. Settings that can no
 * longer be mapped, an invalid configuration key, and managed query or tag scopes without a key
 * stop the check with a SpecSyncConfigurationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

// ReSharper disable SimplifyLinqExpression

namespace SpecSync.Configuration
{
    public class SpecSyncConfiguration
    {
        /// <summary>
        /// CheckConfigurationKey rejects keys longer than this, so a key of exactly 80 characters
        /// passes and one of 81 fails.
        /// </summary>
        public const int ConfigurationKeyMaxLength = 80;

        /// <summary>
        /// The list of invalid characters in the configuration key.
        /// </summary>
        public static readonly char[] ConfigurationKeyInvalidCharacters = new[] { '/', '\\', ';', ':', '=', ' ' };

        /// <summary>
        /// This text appears in both configuration key errors; the check itself enforces the length
        /// limit and the listed invalid characters.
        /// </summary>
        public static readonly string ConfigurationKeyHint = $"maximum {ConfigurationKeyMaxLength} alphanumeric, '.', '-' or '_' characters";
        
        public bool NullConfiguration { get; set; }
        public List<string> SourceFiles { get; set; } = new List<string>();
        public SpecSyncProduct Product { get; set; }
        /// <summary>
        /// Collects warnings from the backwards-compatibility rewrite and from the section checks;
        /// these are reported without stopping the check.
        /// </summary>
        public List<ConfigurationWarning> Warnings { get; set; } = new List<ConfigurationWarning>();
        public ToolSettingsConfiguration ToolSettings { get; set; } = new ToolSettingsConfiguration();
        public LocalConfiguration Local { get; set; } = new LocalConfiguration();
        /// <summary>
        /// In CheckConfiguration each entry is checked on its own, so every entry must be non-null.
        /// </summary>
        public List<KnownRemoteConfiguration> KnownRemotes { get; set; } = new List<KnownRemoteConfiguration>();
        public RemoteConfiguration Remote { get; set; } = new RemoteConfiguration();
        public SynchronizationConfiguration Synchronization { get; set; } = new SynchronizationConfiguration();
        public HierarchiesConfiguration Hierarchies { get; set; } = new HierarchiesConfiguration();
        public PublishTestResultsConfiguration PublishTestResults { get; set; } = new PublishTestResultsConfiguration();
        public SpecFlowConfiguration SpecFlow { get; set; } = new SpecFlowConfiguration();
        public CustomizationsConfiguration Customizations { get; set; } = new CustomizationsConfiguration();
        public ReLinkConfiguration ReLink { get; set; } = new ReLinkConfiguration();

        public string BaseFolder { get; set; }
        public string ConfigurationBaseFolder { get; set; }

        /// <summary>
        /// The last entry of SourceFiles, or null when the list is empty.
        /// </summary>
        public string MainSourceFile => SourceFiles.LastOrDefault();
        public SpecSyncConfigurationLoadingOptions LoadingOptions { get; set; }
        /// <summary>
        /// CheckConfiguration passes this to the remote scope defaults before the scope is
        /// validated.
        /// </summary>
        public Version CompatibilityVersion { get; set; }
        public string ConfigurationKey { get; set; }
        /// <summary>
        /// Neither has a default instance. Reqnroll is checked only when set, and Jira is created
        /// by FixEmptyContainers only for the Jira product.
        /// </summary>
        public ReqnrollConfiguration Reqnroll { get; set; }
        public JiraConfiguration Jira { get; set; }

        /// <summary>
        /// Replaces sections that deserialization left null, so later steps can use them without
        /// null tests. Reqnroll is never created here and Jira only for SpecSyncForJira, so code
        /// for any other product must expect Jira to be null.
        /// </summary>
        private void FixEmptyContainers()
        {
            ToolSettings = ToolSettings ?? new ToolSettingsConfiguration();
            Local = Local ?? new LocalConfiguration();
            Remote = Remote ?? new RemoteConfiguration();
            KnownRemotes = KnownRemotes ?? new List<KnownRemoteConfiguration>();
            Synchronization = Synchronization ?? new SynchronizationConfiguration();
            Hierarchies = Hierarchies ?? new HierarchiesConfiguration();
            PublishTestResults = PublishTestResults ?? new PublishTestResultsConfiguration();
            SpecFlow = SpecFlow ?? new SpecFlowConfiguration();
            Customizations = Customizations ?? new CustomizationsConfiguration();
            ReLink = ReLink ?? new ReLinkConfiguration();
            Warnings = Warnings ?? new List<ConfigurationWarning>();

            // Creating Jira only for this product is what lets CheckConfiguration call
            // Jira.CheckConfiguration without a null test.
            if (Product == SpecSyncProduct.SpecSyncForJira)
            {
                Jira ??= new JiraConfiguration();
            }
        }

        /// <summary>
        /// Unlike FixEmptyContainers, this discards sections even when they are set, and it sets
        /// Reqnroll and Jira back to null. Product, the folders, the key and the compatibility
        /// version are not touched.
        /// </summary>
        internal void Reset()
        {
            ToolSettings = new ToolSettingsConfiguration();
            Local = new LocalConfiguration();
            Remote = new RemoteConfiguration();
            KnownRemotes = new List<KnownRemoteConfiguration>();
            Synchronization = new SynchronizationConfiguration();
            Hierarchies = new HierarchiesConfiguration();
            PublishTestResults = new PublishTestResultsConfiguration();
            SpecFlow = new SpecFlowConfiguration();
            Reqnroll = null;
            Customizations = new CustomizationsConfiguration();
            ReLink = new ReLinkConfiguration();
            Jira = null;
            Warnings = new List<ConfigurationWarning>();
            SourceFiles = new List<string>();
        }

        /// <summary>
        /// Ensures the sections exist and then checks only the plugin part of the tool settings; no
        /// compatibility rewrite and no other section check runs here.
        /// </summary>
        public void CheckPluginConfiguration()
        {
            FixEmptyContainers();
            ToolSettings.CheckPluginConfiguration();
        }

        public void CheckConfiguration()
        {
            // Order matters here. The sections must exist before the compatibility rewrite reads
            // them, and the rewrite must move old settings (such as remote/testSuite into the
            // scope) before scope defaults and section checks see them.
            FixEmptyContainers();
            FixSettingsForBackwardsCompatibility();

            // Defaults are applied before Remote.CheckConfiguration, so the scope is checked with
            // its final values.
            Remote.SetDefaults(CompatibilityVersion);

            // The sections are checked in a fixed order and the first exception stops the rest;
            // warnings already added stay in the list.
            ToolSettings.CheckConfiguration();
            Local.CheckConfiguration(Warnings);
            Remote.CheckConfiguration(Warnings);
            KnownRemotes.ForEach(r => r.CheckConfiguration(Warnings));
            Synchronization.CheckConfiguration(Warnings);
            Hierarchies.CheckConfiguration(Warnings);
            PublishTestResults.CheckConfiguration(Warnings);
            SpecFlow.CheckConfiguration();
            // Reqnroll is optional and is never created by FixEmptyContainers, hence the
            // conditional call.
            Reqnroll?.CheckConfiguration();
            Customizations.CheckConfiguration(Warnings);
            ReLink.CheckConfiguration();

            if (Product == SpecSyncProduct.SpecSyncForJira)
            {
                // FixEmptyContainers created Jira for this product, so it is non-null here.
                Jira.CheckConfiguration();
            }

            // An empty key skips validation entirely; the scope rules below decide whether a key
            // is required at all.
            if (!string.IsNullOrEmpty(ConfigurationKey))
            {
                CheckConfigurationKey(ConfigurationKey);
            }

            // Both managed query and tag scopes need a non-empty key; no other scope type is
            // checked for one here.
            if (Remote.Scope.Type == RemoteScopeType.ManagedQuery &&
                string.IsNullOrEmpty(ConfigurationKey))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.ManagedQueryScopeWithoutConfigurationKey,
                    "In order to use managed query scope, the 'configurationKey' setting must be set to a value that is uniquely identifies the configuration within the Azure DevOps project.");
            }

            if (Remote.Scope.Type == RemoteScopeType.Tag &&
                string.IsNullOrEmpty(ConfigurationKey))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.TagScopeWithoutConfigurationKey,
                    "In order to use tag scope, the 'configurationKey' setting must be set to a value that is uniquely identifies the configuration within the Azure DevOps project.");
            }
        }

        /// <summary>
        /// Callers must pass a non-null key; CheckConfiguration calls this only for non-empty keys.
        /// The character test runs first, so a key that is too long and also holds a space reports
        /// invalid characters. Example: 'my key' fails on the space, 81 letters fail on length, and
        /// 80 letters pass.
        /// </summary>
        public static void CheckConfigurationKey(string configurationKey)
        {
            if (configurationKey.Any(c => ConfigurationKeyInvalidCharacters.Contains(c)))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.ConfigurationKeyInvalid,
                    "Invalid characters. Setting 'configurationKey' must be of " + ConfigurationKeyHint + ".");
            }
            if (configurationKey.Length > ConfigurationKeyMaxLength)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.ConfigurationKeyInvalid,
                    "Value too long. Setting 'configurationKey' must be of " + ConfigurationKeyHint + ".");
            }
        }

        /// <summary>
        /// Rewrites obsolete settings into their replacements, adding a warning for each rewrite,
        /// and clears most old values so they are not applied twice. After the rewrites it throws
        /// for obsolete settings that have no automatic mapping and for a folder project that also
        /// names a project file.
        /// </summary>
        private void FixSettingsForBackwardsCompatibility()
        {
            // Moves a non-null TestPlanId into TestPlan as '#<id>' unless TestPlan is already set,
            // then clears the id and warns. Example: TestPlanId 12345 with no TestPlan becomes
            // TestPlan '#12345'; with TestPlan 'Sprint' the plan is kept and the id is dropped.
            void FixTestPlanId(TestSuiteConfiguration testSuite)
            {
                if (testSuite.TestPlanId is { })
                {
                    if (testSuite.TestPlan == null)
                    {
                        testSuite.TestPlan = $"#{testSuite.TestPlanId}";
                    }
                    testSuite.TestPlanId = null;
                    Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigTestPlanIdObsolete, "The `testPlanId` setting has replaced by `testPlan`, you can use id in the 'testPlan' setting as '#12345'. The old configuration setting has been deprecated and will be removed in a future release. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
                }
            }

            // The conversion runs only when the feature is enabled and has a suite list; otherwise
            // the old settings stay as they are and no warning is added.
            var addTestCasesToSuites = Customizations.AddTestCasesToSuites;
            if (addTestCasesToSuites is { Enabled: true } && addTestCasesToSuites.TestSuites != null)
            {
                // The plan shared by all suites becomes one root object that every generated
                // hierarchy reuses; an empty plan gives no root.
                var root = !string.IsNullOrEmpty(Customizations.AddTestCasesToSuites.TestPlan) ?
                    new HierarchyRootConfiguration
                    {
                        TestPlan = Customizations.AddTestCasesToSuites.TestPlan
                    } : null;

                // The index gives 1-based names: the first suite becomes hierarchy
                // 'AddTestCasesToSuites #1', the second '#2'.
                foreach (var (value, i) in Customizations.AddTestCasesToSuites.TestSuites.Select((value, i) => (value, i)))
                {
                    var testPlan = value.TestPlan;

                    // The suite's own plan wins. Only when it is empty is a non-null id turned
                    // into '#<id>', so TestPlanId 7 gives '#7'.
                    if (string.IsNullOrEmpty(testPlan) && value.TestPlanId is { })
                    {
                        testPlan = $"#{value.TestPlanId}";
                    }

                    // Each legacy suite becomes its own custom hierarchy holding exactly one node,
                    // which copies the suite's condition, id, name, path and resolved plan.
                    Hierarchies.Add(new HierarchyConfiguration
                    {
                        Name = $"AddTestCasesToSuites #{i+1}",
                        Type = HierarchyConfigurationType.Custom,
                        Root = root,
                        IgnoreAdditionalNodes = true,
                        Nodes = new List<HierarchyConfiguration.CustomTestSuiteConfiguration>(1)
                        {
                            new HierarchyConfiguration.CustomTestSuiteConfiguration
                            {
                                Condition = value.Condition,
                                Id = value.Id,
                                Name = value.Name,
                                Path = value.Path,
                                TestPlan = testPlan
                            }
                        }
                    });
                }
                // After conversion the legacy setting is replaced with a fresh instance, so the
                // suites read above are no longer held by it.
                Customizations.AddTestCasesToSuites = new CustomizationsConfiguration.AddTestCasesToSuitesConfiguration();

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigCustomizationsAddTestCasesToSuitesObsolete, "The `customizations/AddTestCasesToSuites` setting has replaced by `hierarchies`. The old configuration setting has been deprecated and will be removed in a future release. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            var multiSuitePublishTestResults = Customizations.MultiSuitePublishTestResults;
            // Suites is iterated without a null test, so an enabled multi-suite setting needs a
            // suite list.
            if (multiSuitePublishTestResults is { Enabled: true })
            {
                foreach (var suite in Customizations.MultiSuitePublishTestResults.Suites)
                {
                    FixTestPlanId(suite);
                }
                // The same id-to-plan move as FixTestPlanId, repeated inline for the multi-suite
                // setting's own plan.
                if (Customizations.MultiSuitePublishTestResults.TestPlanId is { })
                {
                    if (Customizations.MultiSuitePublishTestResults.TestPlan == null)
                    {
                        Customizations.MultiSuitePublishTestResults.TestPlan = $"#{Customizations.MultiSuitePublishTestResults.TestPlanId}";
                    }
                    Customizations.MultiSuitePublishTestResults.TestPlanId = null;
                    Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigTestPlanIdObsolete, "The `testPlanId` setting has replaced by `testPlan`, you can use id in the 'testPlan' setting as '#12345'. The old configuration setting has been deprecated and will be removed in a future release. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
                }
            }

            if (PublishTestResults.TestSuite != null)
            {
                FixTestPlanId(PublishTestResults.TestSuite);
            }

            // FixTestPlanId runs before the move below, so a suite that goes into the scope
            // already has its plan converted.
            if (Remote.TestSuite != null)
            {
                FixTestPlanId(Remote.TestSuite);
            }

            if (Remote.TestSuite != null)
            {
                // An explicitly chosen scope type is kept. In that case the old suite is simply
                // dropped, and the warning is still added.
                if (Remote.Scope.IsType(RemoteScopeType.Unspecified))
                {
                    Remote.Scope.Type = RemoteScopeType.TestSuite;
#pragma warning disable 612
                    Remote.Scope.TestSuite = Remote.TestSuite;
#pragma warning restore 612
                }
                Remote.TestSuite = null;

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigRemoteTestSuiteObsolete, "The 'remote/testSuite' setting has been moved to 'remote/testSuite/scope'. The old configuration setting has been deprecated and will be removed in a future release. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            // ForceOverride and Ignore both become Overwrite, for push and pull separately. Each
            // of the four cases adds its own warning, so ForceOverride in both push and pull
            // yields two warnings.
            if (Synchronization.Push.ConflictResolution == ConflictResolutionMethod.ForceOverride)
            {
                Synchronization.Push.ConflictResolution = ConflictResolutionMethod.Overwrite;

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigConflictResolutionForceOverrideObsolete, "The 'forceOverride' conflict resolution method has been replaced with with 'overwrite'. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            if (Synchronization.Pull.ConflictResolution == ConflictResolutionMethod.ForceOverride)
            {
                Synchronization.Pull.ConflictResolution = ConflictResolutionMethod.Overwrite;

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigConflictResolutionForceOverrideObsolete, "The 'forceOverride' conflict resolution method has been replaced with with 'overwrite'. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            if (Synchronization.Push.ConflictResolution == ConflictResolutionMethod.Ignore)
            {
                Synchronization.Push.ConflictResolution = ConflictResolutionMethod.Overwrite;

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigConflictResolutionIgnoreObsolete, "The 'ignore' conflict resolution method has been replaced with with 'overwrite'. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            if (Synchronization.Pull.ConflictResolution == ConflictResolutionMethod.Ignore)
            {
                Synchronization.Pull.ConflictResolution = ConflictResolutionMethod.Overwrite;

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigConflictResolutionIgnoreObsolete, "The 'ignore' conflict resolution method has been replaced with with 'overwrite'. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            // Files are copied into Sources only when Sources is empty, so explicitly given
            // sources win; the warning is added either way, and Files itself is left set.
            if (PublishTestResults.TestResult.Files != null && PublishTestResults.TestResult.Files.Any())
            {
                // Sources may be null after deserialization; it is created here so that the count
                // check works.
                PublishTestResults.TestResult.Sources = PublishTestResults.TestResult.Sources ?? new List<TestResultSource>();
                if (PublishTestResults.TestResult.Sources.Count == 0)
                {
                    foreach (string f in PublishTestResults.TestResult.Files)
                    {
                        PublishTestResults.TestResult.Sources.Add(new TestResultSource { Value = f });
                    }
                }
                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigPublishTestResultsTestResultFilesObsolete,
                    "The 'publishTestResults/testResult/files' setting has been moved to 'publishTestResults/testResult/sources'. " +
                    "The old configuration setting has been deprecated and will be removed in a future release. " +
                    "Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            // As with files, the single path is used only while no source exists yet: if files
            // already filled Sources, the path is skipped but still warned about.
            if (!string.IsNullOrEmpty(PublishTestResults.TestResult.FilePath))
            {
                if (PublishTestResults.TestResult.Sources.Count == 0)
                {
                    PublishTestResults.TestResult.Sources.Add(new TestResultSource { Value = PublishTestResults.TestResult.FilePath });
                }
                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigPublishTestResultsTestResultFilesObsolete,
                    "The 'publishTestResults/testResult/filePath' setting has been moved to 'publishTestResults/testResult/sources'. " +
                    "The old configuration setting has been deprecated and will be removed in a future release. " +
                    "Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            if (!string.IsNullOrEmpty(PublishTestResults.TestResult.FileFormat))
            {
                // The old format is taken only while ResultFormat equals TrxDefault, so any other
                // explicitly set ResultFormat wins.
                if (PublishTestResults.TestResult.ResultFormat == TestResultFileFormat.TrxDefault)
                {
                    PublishTestResults.TestResult.ResultFormat = PublishTestResults.TestResult.FileFormat;
                }
                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigPublishTestResultsTestResultFilesObsolete,
                    "The 'publishTestResults/testResult/fileFormat' setting has been moved to 'publishTestResults/testResult/resultFormat'. " +
                    "The old configuration setting has been deprecated and will be removed in a future release. " +
                    "Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            // Unlike the rewrites above, this only warns and leaves the value in place.
            if (ToolSettings.DoNotSynchronizeAutomationUnlessEnabled != null)
            {
                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigDoNotSynchronizeAutomationUnlessEnabledObsolete,
                    "The 'toolSettings/doNotSynchronizeAutomationUnlessEnabled' is deprecated, because from SpecSync v5, the automation settings are only synchronized when the 'synchronization/automation/enabled' option is set to 'true'. " +
                    "The setting is ignored. " +
                    "Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            if (Local.Tags != null)
            {
                // Tags is copied unconditionally, so it replaces any Condition that is already
                // set.
                Local.Condition = Local.Tags;
                Local.Tags = null;

                Warnings.Add(new ConfigurationWarning(ConfigurationWarningCode.ConfigLocalTagsObsolete, "The 'local/tags' setting has been renamed to 'local/condition'. The old configuration setting has been deprecated and will be removed in a future release. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually."));
            }

            // From here on every violation throws, so only the first one found is reported. IsType
            // compares case-insensitively, and a project file path made only of whitespace counts
            // as absent.
            if (Local.IsType(LocalProjectType.Folder) && !string.IsNullOrWhiteSpace(Local.ProjectFilePath))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.LocalBothFolderAndProjectFileSpecified, "'projectFilePath' cannot be specified when project type is 'folder'. Use 'folder' instead. If the 'projectFilePath' setting is specified in a parent configuration file, set it to 'null' in the configuration file where you override the 'local' setting.");
            }

            if (!string.IsNullOrEmpty(SpecFlow.SpecFlowGeneratorFolder))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated, "'specFlow/specFlowGeneratorFolder' is deprecated and cannot be used. The support for invoking SpecFlow v2 code-behind generator has been discontinued.");
            }

            if (SpecFlow.GenerateFeatureFileCodeBehinds != null)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated, "'specFlow/generateFeatureFileCodeBehinds' is deprecated and cannot be used. The support for invoking SpecFlow v2 code-behind generator has been discontinued.");
            }

            if (PublishTestResults.IgnoreNotExecutedTests != null)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated, "The 'publishTestResults/ignoreNotExecutedTests' setting has been replaced by 'publishTestResults/includeNotExecutedTests'. The non-executed tests are now ignored by default. The old configuration setting has been deprecated and cannot be used. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually.");
            }

            if (Local.FeatureFileSource != null)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated, "The configuration settings 'local/featureFileSource/type', 'local/featureFileSource/filePath' and 'local/featureFileSource/folder' are moved to the local group and renamed to 'local/projectType', 'local/projectFilePath', 'local/folder'. The old configuration setting has been deprecated and cannot be used. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually.");
            }

            // Links is enumerated without a null test, so Synchronization must supply a list here.
            if (Synchronization.Links.Any(l => !string.IsNullOrEmpty(l.TargetWorkItemType)))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated, "The configuration setting 'synchronization/link[]/targetWorkItemType' has been renamed to 'synchronization/link[]/targetType' and SpecSync now verifies if a valid work item type has been specified when linking. The old configuration setting has been deprecated and cannot be used. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually.");
            }

            if (!string.IsNullOrEmpty(ToolSettings.TestCaseWorkItemName) || !string.IsNullOrEmpty(ToolSettings.TestSuiteWorkItemName))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated, "The configuration settings 'toolSettings/testCaseWorkItemName' and 'toolSettings/testSuiteWorkItemName' are moved to 'remote/azureDevOps/testCaseWorkItemName' and 'remote/azureDevOps/testSuiteWorkItemName'. The old configuration setting has been deprecated and cannot be used. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually.");
            }

            // The separator is rejected only while this customization is enabled; when it is
            // disabled, the old value passes without error.
            if (Customizations.SynchronizeLinkedArtifactTitles.Enabled &&
                !string.IsNullOrEmpty(Customizations.SynchronizeLinkedArtifactTitles.LinkLabelSeparator))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated,
                    "The configuration setting 'customizations/synchronizeLinkedArtifactTitles/linkLabelSeparator' has been moved to 'synchronization/linkLabelSeparator'. The old configuration setting has been deprecated and cannot be used. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually.");
            }

            // Any one of the four old publish settings is enough to throw.
            if (!string.IsNullOrEmpty(PublishTestResults.RunName) ||
                !string.IsNullOrEmpty(PublishTestResults.RunComment) ||
                PublishTestResults.RunType != null ||
                !string.IsNullOrEmpty(PublishTestResults.TestResultComment))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.Deprecated,
                    "The configuration settings 'publishTestResults/runName', 'publishTestResults/runComment', 'publishTestResults/runType', 'publishTestResults/testResultComment' have been moved to 'publishTestResults/testRunSettings/name', 'publishTestResults/testRunSettings/comment', 'publishTestResults/testRunSettings/runType' and 'publishTestResults/testResultSettings/comment'. The old configuration setting has been deprecated and cannot be used. Please run 'specsync upgrade' to upgrade the setting or update the configuration file manually.");
            }
        }
    }
}
