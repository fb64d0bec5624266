/*
 * Defines the settings for optional synchronization and test-result publishing customizations, and
 * validates them as one group. Each customization is a nested class with an Enabled flag.
 * CheckConfiguration first calls FixEmptyContainers to replace null sections and lists with empty
 * ones. It then runs each enabled customization's virtual CheckConfiguration through
 * AllEnabledCustomizations, and then applies per-section rules in a fixed order. Validation stops
 * at the first broken rule by throwing SpecSyncConfigurationException with a ConfigErrorCode.
 * Requirement entries and link entries have their own CheckConfiguration methods, which the group
 * check calls only when their customization is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace SpecSync.Configuration
{
    public class CustomizationsConfiguration
    {
        /// <summary>
        /// Base of every customization: Enabled gates all validation, and CheckConfiguration is the
        /// hook that the group check calls for enabled sections; the base version accepts anything.
        /// </summary>
        public abstract class CustomizationConfiguration
        {
            public bool Enabled { get; set; }

            /// <summary>
            /// Derives a camel-case key from the runtime type name by stripping a trailing
            /// 'Configuration' and lowercasing the first character, e.g. BranchTagConfiguration →
            /// BranchTag → branchTag. A name without that suffix is only lowercased at the start.
            /// If nothing is left after stripping, the Length guard skips the indexing and an empty
            /// string is returned.
            /// </summary>
            public string GetCustomizationName()
            {
                var typeName = GetType().Name.TrimEnd();
                if (typeName.EndsWith("Configuration"))
                    typeName = typeName.Substring(0, typeName.Length - "Configuration".Length);
                if (typeName.Length > 0)
                    typeName = typeName[0].ToString().ToLowerInvariant() + typeName.Substring(1);
                return typeName;
            }

            public virtual void CheckConfiguration()
            {
            }
        }

        /// <summary>
        /// Memberless base that, with the publishing base below, separates sync customizations from
        /// test-result publishing ones.
        /// </summary>
        public abstract class SyncCustomizationConfiguration : CustomizationConfiguration
        {
        }

        /// <summary>
        /// Of the classes shown, only MultiSuitePublishTestResultsConfiguration derives from this
        /// base.
        /// </summary>
        public abstract class PublishTestResultsCustomizationConfiguration : CustomizationConfiguration
        {
        }

        public class BranchTagConfiguration : SyncCustomizationConfiguration
        {
            public string Prefix { get; set; }
        }

        public class FieldDefaultsConfiguration : SyncCustomizationConfiguration
        {
            public Dictionary<string, object> DefaultValues { get; set; } = new Dictionary<string, object>();
        }

        public class CustomFieldUpdatesConfiguration : SyncCustomizationConfiguration
        {
            public Dictionary<string, object> Updates { get; set; } = new Dictionary<string, object>();
        }

        public class IgnoreTestCaseStepsConfiguration : SyncCustomizationConfiguration
        {
            public string[] IgnoredPrefixes { get; set; }
        }

        public class IgnoreTestCaseTagsConfiguration : SyncCustomizationConfiguration
        {
            public string[] Tags { get; set; }
        }
        
        /// <summary>
        /// Both lists start empty. While enabled, the group check rejects the case where both have
        /// entries. FixEmptyContainers turns a null list back into an empty one so that Length can
        /// be read.
        /// </summary>
        public class IgnoreNotSupportedLocalTagsConfiguration : SyncCustomizationConfiguration
        {
            public string[]? SupportedTags { get; set; } = Array.Empty<string>();
            public string[]? NotSupportedTags { get; set; } = Array.Empty<string>();
        }

        public class MultiSuitePublishTestSuiteConfiguration : TestSuiteConfiguration
        {
            /// <summary>
            /// An explicit cast from a string builds a suite with only Name set, so a plain suite
            /// name can stand in for a full suite entry.
            /// </summary>
            public static explicit operator MultiSuitePublishTestSuiteConfiguration(string name)
            {
                return new MultiSuitePublishTestSuiteConfiguration() {Name = name };
            }

        }

        public class MultiSuitePublishTestResultsConfiguration : PublishTestResultsCustomizationConfiguration
        {
            [Obsolete("Use 'testPlan' instead")]
            public int? TestPlanId { get; set; }
            
            public string TestPlan { get; set; }
            /// <summary>
            /// Starts empty rather than null, and Length in CheckConfiguration relies on that or on
            /// FixEmptyContainers having restored it.
            /// </summary>
            public MultiSuitePublishTestSuiteConfiguration[]? Suites { get; set; } = Array.Empty<MultiSuitePublishTestSuiteConfiguration>();
            public bool IncludeSubSuites { get; set; } = false;
            public bool PublishToAllSuites { get; set; } = false;
            public bool PublishToRequirementBasedTestSuites { get; set; } = false;
            public string[]? LinkTagPrefixes { get; set; }

            /// <summary>
            /// Checks only when Enabled. TestPlan must be non-blank, and whitespace counts as
            /// missing. PublishToAllSuites excludes IncludeSubSuites,
            /// PublishToRequirementBasedTestSuites and any listed suite; e.g. PublishToAllSuites
            /// true with one entry in Suites throws MultiSuitePublishWithInvalidSettings. Each
            /// listed suite is then checked by its own CheckConfiguration(false). The obsolete
            /// TestPlanId plays no part in these checks.
            /// </summary>
            public override void CheckConfiguration()
            {
                base.CheckConfiguration();
                if (Enabled)
                {
                    if (String.IsNullOrWhiteSpace(TestPlan))
                        throw new SpecSyncConfigurationException(ConfigErrorCode.MultiSuitePublishWithoutTestPlanId, "'testPlan' in 'multiSuitePublishTestResults' must be specified, except 'enabled' is set to false.");

                    if (PublishToAllSuites)
                    {
                        if (IncludeSubSuites || PublishToRequirementBasedTestSuites || Suites.Length != 0)
                            throw new SpecSyncConfigurationException(ConfigErrorCode.MultiSuitePublishWithInvalidSettings, "When 'publishToAllSuites' in 'multiSuitePublishTestResults' is set to 'true', 'includeSubSuites', 'publishToRequirementBasedTestSuites' and 'suites' cannot be specified.");
                    }

                    foreach (var suite in Suites)
                        suite.CheckConfiguration(false);
                }
            }
        }

        public class TagTextMapTransformationConfiguration : SyncCustomizationConfiguration
        {
            public Dictionary<string, string> TextMap { get; set; } = new Dictionary<string, string>();
        }

        public class ResetTestCaseStateConfiguration : SyncCustomizationConfiguration
        {
            public string State { get; set; }
            public string Condition { get; set; }
        }

        public class LinkOnChangeLinkConfiguration
        {
            /// <summary>
            /// A link whose TargetId is null or empty throws; Relationship, LinkTemplate and
            /// TargetType are not checked here.
            /// </summary>
            public void CheckConfiguration()
            {
                if (String.IsNullOrEmpty(TargetId))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.LinkOnChangeWithoutTargetId, "'targetId' for links must be specified");
                }
            }

            public string TargetId { get; set; }
            public string Relationship { get; set; }
            public string LinkTemplate { get; set; }
            public string TargetType { get; set; }
        }

        public class LinkOnChangeConfiguration : SyncCustomizationConfiguration
        {
            public List<LinkOnChangeLinkConfiguration> Links { get; set; } = new();
        }

        public class SynchronizeLinkedArtifactTitlesConfiguration : SyncCustomizationConfiguration
        {
            [Obsolete("Use 'synchronization/linkLabelSeparator'")]
            [CanBeNull] public string LinkLabelSeparator { get; set; }
            public string[] LinkTagPrefixes { get; set; }
        }

        /// <summary>
        /// Each section starts as a fresh instance whose Enabled is false, so an omitted section
        /// stays turned off.
        /// </summary>
        public BranchTagConfiguration BranchTag { get; set; } = new BranchTagConfiguration();

        public FieldDefaultsConfiguration FieldDefaults { get; set; } = new FieldDefaultsConfiguration();

        public IgnoreTestCaseStepsConfiguration IgnoreTestCaseSteps { get; set; } = new IgnoreTestCaseStepsConfiguration();

        public IgnoreTestCaseTagsConfiguration IgnoreTestCaseTags { get; set; } = new IgnoreTestCaseTagsConfiguration();
        
        public IgnoreNotSupportedLocalTagsConfiguration IgnoreNotSupportedLocalTags { get; set; } = new IgnoreNotSupportedLocalTagsConfiguration();

        public CustomFieldUpdatesConfiguration CustomFieldUpdates { get; set; } = new CustomFieldUpdatesConfiguration();

        public MultiSuitePublishTestResultsConfiguration MultiSuitePublishTestResults { get; set; } = new MultiSuitePublishTestResultsConfiguration();

        public TagTextMapTransformationConfiguration TagTextMapTransformation { get; set; } = new TagTextMapTransformationConfiguration();

        public ResetTestCaseStateConfiguration ResetTestCaseState { get; set; } = new ResetTestCaseStateConfiguration();

        public LinkOnChangeConfiguration LinkOnChange { get; set; } = new LinkOnChangeConfiguration();

        public SynchronizeLinkedArtifactTitlesConfiguration SynchronizeLinkedArtifactTitles { get; set; } = new SynchronizeLinkedArtifactTitlesConfiguration();

        public class AddTestCasesToSuiteConfiguration : TestSuiteConfiguration
        {
            public string Condition { get; set; }
        }

        public class AddTestCasesToSuitesConfiguration : SyncCustomizationConfiguration
        {
            public string TestPlan { get; set; }

            public List<AddTestCasesToSuiteConfiguration> TestSuites { get; set; } = new();
        }

        /// <summary>
        /// Left out of AllEnabledCustomizations and FixEmptyContainers, so the group
        /// CheckConfiguration neither validates nor restores this section.
        /// </summary>
        [Obsolete("Migrated to 'Custom' Test Case hierarchy")]
        public AddTestCasesToSuitesConfiguration AddTestCasesToSuites { get; set; } = new AddTestCasesToSuitesConfiguration();

        public DoNotSynchronizeTitleConfiguration DoNotSynchronizeTitle { get; set; } = new DoNotSynchronizeTitleConfiguration();

        public RequirementSynchronizationConfiguration RequirementSynchronization { get; set; } = new RequirementSynchronizationConfiguration();

        public class DoNotSynchronizeTitleConfiguration : SyncCustomizationConfiguration
        {
        }

        /// <summary>
        /// Values for Source. CheckConfiguration compares Source with TestCaseContainer using
        /// case-sensitive string inequality, so any other spelling counts as a non-container
        /// source.
        /// </summary>
        public static class RequirementSynchronizationSource
        {
            public const string TestCaseContainer = "TestCaseContainer";
            public const string Rule = "Rule";
        }

        public class RequirementSynchronizationRequirementConfiguration
        {
            /// <summary>
            /// Defaults to TestCaseContainer, the only source that allows LinkFolderTests and
            /// LinkContainerTests.
            /// </summary>
            public string Source { get; set; } = RequirementSynchronizationSource.TestCaseContainer;
            public string TargetType { get; set; }
            public string Condition { get; set; }
            public string TagPrefix { get; set; }
            public string AcceptanceCriteriaSeparator { get; set; }
            public bool LinkFolderTests { get; set; }
            public bool LinkContainerTests { get; set; }

            public List<LinkConfiguration> Links { get; set; } = new();
            public FieldUpdateConfiguration FieldUpdates { get; set; } = new FieldUpdateConfiguration();

            public string BranchTagPrefix { get; set; }

            public LinkOnChangeLinkConfiguration LinkOnChange { get; set; }

            /// <summary>
            /// Restores null Links and FieldUpdates before validation, so the link loop and the
            /// FieldUpdates calls below cannot hit null.
            /// </summary>
            private void FixEmptyContainers()
            {
                if (Links == null)
                    Links = new List<LinkConfiguration>();

                if (FieldUpdates == null)
                    FieldUpdates = new FieldUpdateConfiguration();

                FieldUpdates.FixEmptyContainers();
            }

            /// <summary>
            /// Requires TargetType, Condition, TagPrefix and Source in that order, throwing at the
            /// first null or empty one. A source other than TestCaseContainer, e.g. Rule, may not
            /// turn on LinkContainerTests or LinkFolderTests. Each link must pass the general
            /// LinkConfiguration check and must leave TargetType and LinkTemplate null, since those
            /// belong at synchronization/links; an empty string still counts as set. FieldUpdates
            /// is checked last.
            /// </summary>
            public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
            {
                FixEmptyContainers();

                if (string.IsNullOrEmpty(TargetType))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementsTargetTypeMissing, "'targetType' for requirements must be specified");
                }

                if (string.IsNullOrEmpty(Condition))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementsConditionMissing, "'condition' for requirements must be specified");
                }

                if (string.IsNullOrEmpty(TagPrefix))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementsTagPrefixMissing, "'tagPrefix' for requirements must be specified");
                }

                if (String.IsNullOrEmpty(Source))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementsSourceMissing, "'source' for requirements cannot be empty");
                }

                if (Source != RequirementSynchronizationSource.TestCaseContainer)
                {
                    if (LinkContainerTests || LinkFolderTests)
                    {
                        throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementsLinkingNotSupported,
                            "'linkContainerTests' and 'linkFolderTests' is only supported for 'TestCaseContainer' source type.");
                    }
                }

                Links.ForEach(l =>
                {
                    l.CheckConfiguration(configurationWarnings);

                    if (l.TargetType != null || l.LinkTemplate != null)
                    {
                        throw new SpecSyncConfigurationException(
                            ConfigErrorCode.RequirementsLinkTargetTypeAndLinkTemplateCannotBeSpecified,
                            "'targetType' and 'linkTemplate' for requirements links cannot be overridden. Please specify these settings at 'synchronization/links'.");
                    }
                });
                FieldUpdates.CheckConfiguration();
            }
        }

        public class RequirementSynchronizationConfiguration : SyncCustomizationConfiguration
        {
            public List<RequirementSynchronizationRequirementConfiguration> Requirements { get; set; } = new();

        }

        /// <summary>
        /// Lists thirteen sections and keeps those with Enabled set. It reads Enabled on each one,
        /// so a null section would throw, which is why CheckConfiguration runs FixEmptyContainers
        /// first. The Where filter is lazy and is re-evaluated each time the result is enumerated.
        /// </summary>
        internal IEnumerable<CustomizationConfiguration> AllEnabledCustomizations
        {
            get
            {
                return new CustomizationConfiguration[]
                        {BranchTag, FieldDefaults, IgnoreTestCaseSteps, IgnoreTestCaseTags, IgnoreNotSupportedLocalTags, CustomFieldUpdates, MultiSuitePublishTestResults, TagTextMapTransformation, ResetTestCaseState, LinkOnChange, SynchronizeLinkedArtifactTitles, DoNotSynchronizeTitle, RequirementSynchronization}
                    .Where(c => c.Enabled);
            }
        }

        /// <summary>
        /// Replaces each null section, and the nested lists whose Length or Count
        /// CheckConfiguration reads without a null check, with empty defaults. Other nested
        /// collections, such as CustomFieldUpdates.Updates, can stay null and are null-checked
        /// where they are used.
        /// </summary>
        private void FixEmptyContainers()
        {
            if (BranchTag == null)
                BranchTag = new BranchTagConfiguration();

            if (FieldDefaults == null)
                FieldDefaults = new FieldDefaultsConfiguration();

            if (FieldDefaults.DefaultValues == null)
                FieldDefaults.DefaultValues = new Dictionary<string, object>();

            if (IgnoreTestCaseSteps == null)
                IgnoreTestCaseSteps = new IgnoreTestCaseStepsConfiguration();

            if (IgnoreTestCaseTags == null)
                IgnoreTestCaseTags = new IgnoreTestCaseTagsConfiguration();

            if (IgnoreNotSupportedLocalTags == null)
                IgnoreNotSupportedLocalTags = new IgnoreNotSupportedLocalTagsConfiguration();

            if (IgnoreNotSupportedLocalTags.SupportedTags == null)
                IgnoreNotSupportedLocalTags.SupportedTags = Array.Empty<string>();

            if (IgnoreNotSupportedLocalTags.NotSupportedTags == null)
                IgnoreNotSupportedLocalTags.NotSupportedTags = Array.Empty<string>();

            if (CustomFieldUpdates == null)
                CustomFieldUpdates = new CustomFieldUpdatesConfiguration();

            if (MultiSuitePublishTestResults == null)
                MultiSuitePublishTestResults = new MultiSuitePublishTestResultsConfiguration();

            if (MultiSuitePublishTestResults.Suites == null)
                MultiSuitePublishTestResults.Suites = Array.Empty<MultiSuitePublishTestSuiteConfiguration>();

            if (TagTextMapTransformation == null)
                TagTextMapTransformation = new TagTextMapTransformationConfiguration();

            if (ResetTestCaseState == null)
                ResetTestCaseState = new ResetTestCaseStateConfiguration();

            if (LinkOnChange == null)
                LinkOnChange = new LinkOnChangeConfiguration();

            if (LinkOnChange.Links == null)
                LinkOnChange.Links = new List<LinkOnChangeLinkConfiguration>();

            if (SynchronizeLinkedArtifactTitles == null)
                SynchronizeLinkedArtifactTitles = new SynchronizeLinkedArtifactTitlesConfiguration();

            if (DoNotSynchronizeTitle == null)
                DoNotSynchronizeTitle = new DoNotSynchronizeTitleConfiguration();

            if (RequirementSynchronization == null)
                RequirementSynchronization = new RequirementSynchronizationConfiguration();
        }

        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            // Must run before AllEnabledCustomizations and the checks below, which read members of
            // every section without null checks.
            FixEmptyContainers();

            // Of the sections shown, only MultiSuitePublishTestResults overrides this virtual
            // check, so the others pass here and rely on the explicit rules below.
            foreach (var c in AllEnabledCustomizations)
            {
                c.CheckConfiguration();
            }

            // One required-value rule per section follows, each applied only when that section is
            // enabled. A null, empty or whitespace-only string counts as missing, as does a null
            // or empty array, list or dictionary.
            if (BranchTag.Enabled)
            {
                if (String.IsNullOrWhiteSpace(BranchTag.Prefix))
                    throw new SpecSyncConfigurationException(ConfigErrorCode.BranchTagWithoutPrefix, "'prefix' in 'branchTag' must be specified, except 'enabled' is set to false.");
            }

            if (IgnoreTestCaseSteps.Enabled)
            {
                if (IgnoreTestCaseSteps.IgnoredPrefixes == null || IgnoreTestCaseSteps.IgnoredPrefixes.Length == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.IgnoreTestCaseStepsWithoutPrefixes, "'ignoredPrefixes' in 'ignoreTestCaseSteps' must be specified, except 'enabled' is set to false.");
            }

            if (IgnoreTestCaseTags.Enabled)
            {
                if (IgnoreTestCaseTags.Tags == null || IgnoreTestCaseTags.Tags.Length == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.IgnoreTestCaseTagsWithoutTags, "'tags' in 'ignoreTestCaseTags' must be specified, except 'enabled' is set to false.");
            }
            
            // Either list alone may have entries, or neither; both having entries while enabled is
            // rejected. Length is safe to read because FixEmptyContainers replaced any null list.
            if (IgnoreNotSupportedLocalTags.Enabled && IgnoreNotSupportedLocalTags.SupportedTags.Length != 0 && IgnoreNotSupportedLocalTags.NotSupportedTags.Length != 0)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.IgnoreNotSupportedLocalTagsWithBothSupportedAndNotSupportedList, "Both 'supportedTags' and 'nonSupportedTags' in 'ignoreNotSupportedLocalTags' cannot be specified at the same time, except 'enabled' is set to false.");
            }

            if (TagTextMapTransformation.Enabled)
            {
                if (TagTextMapTransformation.TextMap == null || TagTextMapTransformation.TextMap.Count == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.TagTextMapTransformationWithoutTextMap, "'textMap' in 'tagTextMapTransformation' must be specified, except 'enabled' is set to false.");
            }

            if (FieldDefaults.Enabled)
            {
                if (FieldDefaults.DefaultValues == null || FieldDefaults.DefaultValues.Count == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.FieldDefaultsWithoutList, "'defaultValues' in 'fieldDefaults' must be specified, except 'enabled' is set to false.");
            }

            if (CustomFieldUpdates.Enabled)
            {
                if (CustomFieldUpdates.Updates == null || CustomFieldUpdates.Updates.Count == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.FieldUpdatesWithoutList, "'updates' in 'customFieldUpdates' must be specified, except 'enabled' is set to false.");
            }

            if (ResetTestCaseState.Enabled)
            {
                if (String.IsNullOrWhiteSpace(ResetTestCaseState.State))
                    throw new SpecSyncConfigurationException(ConfigErrorCode.ResetTestCaseStateWithoutState, "'state' in 'resetTestCaseState' must be specified, except 'enabled' is set to false.");
            }

            if (LinkOnChange.Enabled)
            {
                if (LinkOnChange.Links == null || LinkOnChange.Links.Count == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.LinkOnChangeWithoutList, "'links' in 'linkOnChange' must be specified, except 'enabled' is set to false.");
            }

            // Links are validated only after the empty-list check, so an empty list reports
            // LinkOnChangeWithoutList; each link then needs a TargetId.
            if (LinkOnChange.Enabled)
            {
                LinkOnChange.Links.ForEach(l =>
                {
                    l.CheckConfiguration();
                });
            }

            if (SynchronizeLinkedArtifactTitles.Enabled)
            {
                if (SynchronizeLinkedArtifactTitles.LinkTagPrefixes == null || SynchronizeLinkedArtifactTitles.LinkTagPrefixes.Length == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.SynchronizeLinkedArtifactTitlesWithoutPrefixes, "'linkTagPrefixes' in 'synchronizeLinkedArtifactTitles' must be specified and contain at least one item, except 'enabled' is set to false.");
            }


            if (RequirementSynchronization.Enabled)
            {
                if (RequirementSynchronization.Requirements == null || RequirementSynchronization.Requirements.Count == 0)
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementsIsNotSpecified, "'requirements' in 'requirementSynchronization' must be specified, except 'enabled' is set to false.");
            }

            if (RequirementSynchronization.Enabled)
            {
                // Every entry is fully validated first, which also rejects null or empty TagPrefix
                // values before the uniqueness check.
                RequirementSynchronization.Requirements.ForEach(ri =>
                {
                    ri.CheckConfiguration(configurationWarnings);
                });

                // Compares the number of distinct prefixes with the entry count, using
                // case-sensitive string equality. Prefixes story, bug, story give 2 distinct
                // against 3 entries and throw, while Story and story count as different.
                if (RequirementSynchronization.Requirements.Select(r => r.TagPrefix).Distinct().Count() != RequirementSynchronization.Requirements.Count)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RequirementTagPrefixMustBeUnique, "'tagPrefix' for requirements must be unique");
                }
            }
        }
    }
}
