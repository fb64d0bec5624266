/*
 * Describes one hierarchy of test suites and validates it. The Type string, compared
 * case-insensitively, decides which of Nodes, Node, Levels, TagPrefix and SkipFolderPrefix apply.
 * CheckConfiguration first rejects a missing name or type. It then requires and validates the
 * setting that the type needs, and finally rejects settings that belong to other types. Level
 * entries validate themselves, and the root and suite nodes use the inherited
 * TestSuiteConfiguration check, with true passed only for the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpecSync.Configuration
{
    public class HierarchyConfiguration
    {
        public const string DEFAULT_NAME = "default";

        public HierarchyRootConfiguration? Root { get; set; } = null;
        public bool? IgnoreAdditionalNodes { get; set; } = null;
        /// <summary>
        /// HierarchiesConfiguration treats repeats of this default name as hierarchies that were
        /// left unnamed.
        /// </summary>
        public string? Name { get; set; } = DEFAULT_NAME;
        /// <summary>
        /// The default is Unspecified, which CheckConfiguration rejects, so every hierarchy has to
        /// set 'type'.
        /// </summary>
        public string Type { get; set; } = HierarchyConfigurationType.Unspecified;
        public string? Condition { get; set; } = null;
        public string? SkipFolderPrefix { get; set; } = null;

        public List<CustomTestSuiteConfiguration>? Nodes { get; set; } = null;
        public TestSuiteConfiguration? Node { get; set; } = null;

        public List<HierarchyLevelConfiguration>? Levels { get; set; } = null;

        /// <summary>
        /// Tag prefix for <c>Tag</c> type hierarchies (extracted from scenario tags).
        /// For example, if specified '@Priority:': <code>@Priority:'severity'</code> → <code>'severity'</code>
        /// </summary>
        public string? TagPrefix { get; set; } = null;

        /// <summary>
        /// The comparison ignores case, so a type written as 'levels' matches
        /// HierarchyConfigurationType.Levels.
        /// </summary>
        public bool IsType(string type)
        {
            return type.Equals(Type, StringComparison.InvariantCultureIgnoreCase);
        }

        public class CustomTestSuiteConfiguration : TestSuiteConfiguration
        {
            public string? Condition { get; set; } = null;
        }

        /// <summary>
        /// One level of a Levels hierarchy. It is checked through its own CheckConfiguration when
        /// the owning hierarchy is validated.
        /// </summary>
        public class HierarchyLevelConfiguration
        {
            public string? Condition { get; set; } = null;
            public Dictionary<string, string>? ConditionalName { get; set; } = null;
            public OnNotMatchingHandling OnNotMatching { get; set; } = OnNotMatchingHandling.Default;

            public string? NameForNotMatching { get; set; } = null;
            /// <summary>
            /// Defaults to DEFAULT_LEVEL_NAME, so a blank name appears only when one is set
            /// explicitly.
            /// </summary>
            public string? Name { get; set; } = DEFAULT_LEVEL_NAME;
            /// <summary>
            /// The third level check treats a name equal to this default as not set.
            /// </summary>
            public const string DEFAULT_LEVEL_NAME = "'{1}'";

            public bool IsConditionalNameSpecified => ConditionalName != null && ConditionalName.Any();

            public void CheckConfiguration()
            {
                // Without a conditionalName, the condition must contain at least one '*'. For
                // example, 'Area:*' passes, while 'Area' or a blank condition fails.
                if (!IsConditionalNameSpecified && (string.IsNullOrWhiteSpace(Condition) || !Condition.Contains("*")))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyLevelConditionMissingOrInvalid,
                        $"The 'condition' setting of the level specifications must be specified and must contain at least one wildcard ('*').");
                }

                if (!IsConditionalNameSpecified && string.IsNullOrWhiteSpace(Name))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyLevelNameMissing,
                        $"The 'name' setting of the level specifications must be specified.");
                }

                // A name that is blank or still equal to DEFAULT_LEVEL_NAME may sit beside
                // conditionalName. Any other name conflicts with it.
                if ((IsConditionalNameSpecified && !string.IsNullOrWhiteSpace(Name) && Name != DEFAULT_LEVEL_NAME))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyLevelNameAndConditionalNameSpecified,
                        $"Either 'name' or 'conditionalName' has to be specified for the level specifications, but you cannot specify both.");
                }

                // Only CustomName needs NameForNotMatching. The other handling modes do not look
                // at it here.
                if (OnNotMatching == OnNotMatchingHandling.CustomName && string.IsNullOrWhiteSpace(NameForNotMatching))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyLevelNameForNotMatchingMissing,
                        $"The 'nameForNotMatching' setting of the level specifications must be specified when 'onNotMatching' is set to '{OnNotMatchingHandling.CustomName}'.");
                }
            }
        }

        public enum OnNotMatchingHandling
        {
            /// <summary>
            /// Default has the value 0, so an OnNotMatching that is never set reads as Default.
            /// </summary>
            Default = 0,
            Ignore,
            SkipLevel,
            IncludeToParent,
            CustomName,
        }

        private void FixEmptyContainers()
        {

        }

        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            FixEmptyContainers();

            // Only null or empty names are rejected here. A whitespace-only name passes this
            // check.
            if (string.IsNullOrEmpty(Name))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyNameMissing,
                    $"'name' for hierarchies cannot be set to empty");
            }

            // An omitted 'type' keeps Unspecified and fails here, as does an explicit
            // 'Unspecified' in any letter case. An unrecognised type string matches none of the
            // blocks below, so only the later cross-type checks apply to it.
            if (string.IsNullOrEmpty(Type) || IsType(HierarchyConfigurationType.Unspecified))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyNameMissing,
                    $"'type' for the hierarchy '{Name}' is not specified.");
            }

            // The root is optional. It is checked with true, while Custom nodes and the Single
            // node are checked with false.
            Root?.CheckConfiguration(true);

            if (IsType(HierarchyConfigurationType.Custom))
            {
                // The required setting is checked before the cross-type checks, so a Custom
                // hierarchy without nodes always reports HierarchyTestSuitesMissing.
                if (Nodes == null || Nodes.Count == 0)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTestSuitesMissing,
                        $"'testSuites' for the '{HierarchyConfigurationType.Custom}' hierarchy '{Name}' has to be specified and must contain at least one Test Suite.");
                }
                Nodes.ForEach(l => l.CheckConfiguration(false));
            }

            if (IsType(HierarchyConfigurationType.Single))
            {
                if (Node == null)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTestSuiteMissing,
                        $"'testSuite' for the '{HierarchyConfigurationType.Single}' hierarchy '{Name}' has to be specified.");
                }
                Node.CheckConfiguration(false);
            }

            if (IsType(HierarchyConfigurationType.Levels))
            {
                if (Levels == null || Levels.Count == 0)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyLevelsMissing,
                        $"'levels' for the '{HierarchyConfigurationType.Levels}' hierarchy '{Name}' has to be specified and must contain at least one level specification.");
                }
                // Each level runs its own checks, and the first level that fails ends validation
                // with its exception.
                Levels.ForEach(l => l.CheckConfiguration());
            }

            if (IsType(HierarchyConfigurationType.Tag))
            {
                // Whitespace-only counts as missing, so it fails here rather than at the validity
                // check below.
                if (string.IsNullOrWhiteSpace(TagPrefix))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTagPrefixMissing,
                        $"'tagPrefix' for the '{HierarchyConfigurationType.Tag}' hierarchy '{Name}' has to be specified.");
                }
                // A non-blank prefix must also pass IsValidTagPrefix, which the message describes
                // as allowing only word characters.
                if (!SpecSyncConfigurationLoader.IsValidTagPrefix(TagPrefix))
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTagPrefixInvalid,
                        $"'tagPrefix' can only contain word characters (letters, numbers, underscore).");
                }
            }

            // From here on, settings that belong to other types are rejected. Null and empty lists
            // count as not specified, so Levels = [] on a Folders hierarchy passes.
            if (!IsType(HierarchyConfigurationType.Custom) && Nodes is { Count: > 0 })
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTestSuitesSpecified,
                    $"Invalid hierarchy '{Name}': 'testSuites' setting can only be specified for '{HierarchyConfigurationType.Custom}' hierarchy.");
            }
            if (!IsType(HierarchyConfigurationType.Single) && Node != null)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTestSuiteSpecified,
                    $"Invalid hierarchy '{Name}': 'testSuite' setting can only be specified for '{HierarchyConfigurationType.Single}' hierarchy.");
            }
            // SkipFolderPrefix is tested against null, not blank, so even an empty string is
            // rejected outside the three folder-based types.
            if (!IsType(HierarchyConfigurationType.Folders) && !IsType(HierarchyConfigurationType.FoldersAndFiles) && !IsType(HierarchyConfigurationType.FoldersAndDocumentNames) && SkipFolderPrefix != null)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchySkipFolderPrefixSpecified,
                    $"Invalid hierarchy '{Name}': 'skipFolderPrefix' setting can only be specified for file system based hierarchies ('{HierarchyConfigurationType.Folders}', '{HierarchyConfigurationType.FoldersAndFiles}', '{HierarchyConfigurationType.FoldersAndDocumentNames}').");
            }
            if (!IsType(HierarchyConfigurationType.Levels) && Levels is { Count: > 0 })
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyLevelsSpecified,
                    $"Invalid hierarchy '{Name}': 'levels' setting can only be specified for '{HierarchyConfigurationType.Levels}' hierarchy.");
            }
            // TagPrefix uses a blank test, so a whitespace-only prefix on another type passes.
            if (!IsType(HierarchyConfigurationType.Tag) && !string.IsNullOrWhiteSpace(TagPrefix))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.HierarchyTagPrefixSpecified,
                    $"Invalid hierarchy '{Name}': 'tagPrefix' setting can only be specified for '{HierarchyConfigurationType.Tag}' hierarchy.");
            }
        }
    }
}
