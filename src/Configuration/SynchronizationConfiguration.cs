/*
 * Holds the synchronization settings with built-in defaults, and nested sections are created
 * eagerly. CheckConfiguration first restores any section left null, for example by an explicit
 * null in the JSON. It then validates the prefix and separator settings before delegating to each
 * section's own check, so that no section needs null guards.
 */
using System.Collections.Generic;

namespace SpecSync.Configuration
{
    public class SynchronizationConfiguration
    {
        public const string DEFAULT_TAG_PREFIX = "tc";
        public const string DEFAULT_TAG_PREFIX_SEPARATOR = ":";
        public const string DEFAULT_LINK_LABEL_SEPARATOR = ";";

        public string TestCaseTagPrefix { get; set; } = DEFAULT_TAG_PREFIX;

        public string[] TagPrefixSeparators = { DEFAULT_TAG_PREFIX_SEPARATOR };

        public string LinkLabelSeparator { get; set; } = DEFAULT_LINK_LABEL_SEPARATOR;

        public PullConfiguration Pull { get; set; } = new PullConfiguration();

        public PushConfiguration Push { get; set; } = new PushConfiguration();

        public bool DisableLocalChanges { get; set; }

        public AutomationConfiguration Automation { get; set; } = new AutomationConfiguration();

        public StateConfiguration State { get; set; } = new StateConfiguration();

        public PathConfiguration AreaPath { get; set; } = new PathConfiguration();

        public PathConfiguration IterationPath { get; set; } = new PathConfiguration();

        public List<LinkConfiguration> Links { get; set; } = new List<LinkConfiguration>();

        public FormatConfiguration Format { get; set; } = new FormatConfiguration();

        public AttachmentsConfiguration Attachments { get; set; } = new AttachmentsConfiguration();

        public FieldUpdateConfiguration FieldUpdates { get; set; } = new FieldUpdateConfiguration();

        public bool EnableUpdatingExistingTestCases { get; set; } = true;

        /// <summary>
        /// Also has FieldUpdates repair its own containers, so the whole tree below is ready for
        /// the checks.
        /// </summary>
        internal void FixEmptyContainers()
        {
            if (Pull == null) Pull = new PullConfiguration();
            if (Push == null) Push = new PushConfiguration();
            if (Automation == null) Automation = new AutomationConfiguration();
            if (State == null) State = new StateConfiguration();
            if (AreaPath == null) AreaPath = new PathConfiguration();
            if (IterationPath == null) IterationPath = new PathConfiguration();
            if (Links == null) Links = new List<LinkConfiguration>();
            if (Format == null) Format = new FormatConfiguration();
            if (Attachments == null) Attachments = new AttachmentsConfiguration();
            if (FieldUpdates == null) FieldUpdates = new FieldUpdateConfiguration();
            FieldUpdates.FixEmptyContainers();
        }

        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            FixEmptyContainers();

            // Whitespace-only values count as missing, both for the prefix and for the link-label
            // separator.
            if (string.IsNullOrWhiteSpace(TestCaseTagPrefix))
                throw new SpecSyncConfigurationException(ConfigErrorCode.SyncTestCaseTagPrefixMissing, "'tagPrefix' cannot be set to null or empty value");
            // An explicit null or an empty array fails here; the default is the single ":"
            // separator.
            if (TagPrefixSeparators == null || TagPrefixSeparators.Length == 0)
                throw new SpecSyncConfigurationException(ConfigErrorCode.SyncTagPrefixSeparatorsEmpty, "'tagPrefixSeparators' cannot be set to null or an empty list");
            if (string.IsNullOrWhiteSpace(LinkLabelSeparator))
                throw new SpecSyncConfigurationException(ConfigErrorCode.SyncLinkLabelSeparatorMissing, "'linkLabelSeparator' cannot be set to null or empty value.");
            Pull.CheckConfiguration();
            Push.CheckConfiguration();
            Automation.CheckConfiguration();
            State.CheckConfiguration();
            AreaPath.CheckConfiguration();
            IterationPath.CheckConfiguration();
            // Links is the only section that receives the warnings list.
            Links.ForEach(l => l.CheckConfiguration(configurationWarnings));
            Format.CheckConfiguration();
            Attachments.CheckConfiguration();
            FieldUpdates.CheckConfiguration();
        }

    }
}
