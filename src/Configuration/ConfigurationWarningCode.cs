/*
 * Lists numeric warning codes in the 7000 range with explicit values. Unknown, Unspecified and
 * LastUnspecifiedWarningCode take 7000, 7010 and 7099. The named warnings run consecutively from
 * 7100 to 7129 and mostly concern obsolete configuration settings or deprecated command line
 * options.
 */
namespace SpecSync.Configuration
{
    public enum ConfigurationWarningCode
    {
        Unknown = 7000,
        Unspecified = 7010,
        /// <summary>
        /// Its value 7099 is one below StrictConfigFileValidationFailed, so the span from 7010 to
        /// 7099 lies between Unspecified and this marker, and no named warning falls inside it.
        /// </summary>
        LastUnspecifiedWarningCode = 7099,

        StrictConfigFileValidationFailed = 7100,
        ConfigCustomizationsLinkLabelSeparatorObsolete = 7101,
        ConfigFeatureFileSourceTypeObsolete = 7102,
        ConfigFeatureFileSourceFilePathObsolete = 7103,
        ConfigFeatureFileSourceFolderObsolete = 7104,
        ConfigPublishRunCommentObsolete = 7105,
        ConfigPublishRunNameObsolete = 7106,
        ConfigPublishRunTypeObsolete = 7107,
        ConfigPublishTestResultCommentObsolete = 7108,
        ConfigPublishIgnoreNotExecutedTestsObsolete = 7109,
        ConfigTargetWorkItemTypeObsolete = 7110,
        ConfigToolSettingsTestCaseWorkItemNameObsolete = 7111,
        ConfigToolSettingsTestSuiteWorkItemNameObsolete = 7112,
        ConfigRemoteTestSuiteObsolete = 7113,
        ConfigCustomizationsAddTestCasesToSuitesObsolete = 7114,
        ConfigTestPlanIdObsolete = 7115,
        ConfigConflictResolutionForceOverrideObsolete = 7116,
        ConfigConflictResolutionIgnoreObsolete = 7117,
        CliBuildSettingsDeprecated = 7118,
        CliTestPlanIdDeprecated = 7119,
        CliTestResultFileDeprecated = 7120,
        CliTestResultFileFormatDeprecated = 7121,
        ConfigPublishTestResultsTestResultFilesObsolete = 7122,
        ConfigDoNotSynchronizeAutomationUnlessEnabledObsolete = 7123,
        ConfigBasePathObsolete = 7124,
        ConfigSyncBuildServerModerObsolete = 7125,
        CliAttachedFilesDeprecated = 7126,
        CliTagFilterDeprecated = 7127,
        CliDiagCategoriesDeprecated = 7128,
        ConfigLocalTagsObsolete = 7129,
    }
}
