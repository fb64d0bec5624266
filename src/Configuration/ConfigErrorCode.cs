/*
 * Lists the numeric codes for configuration errors. Each member has an explicit value, so a code's
 * number doesn't depend on its position, and moving a member keeps its number. The general group
 * holds values 100 to 105, and specific problems start at 110, so 106 to 109 are unassigned. From
 * 110 the values are consecutive up to InvalidConfigOverride at 214, and no two members share a
 * value.
 */
namespace SpecSync.Configuration
{
    public enum ConfigErrorCode
    {
        #region Errors up to 100 should not be used. These are errors for the handlers

        /// <summary>
        /// The general group starts at 100 and ends with Invalid at 105; the region title keeps
        /// lower values for the handlers.
        /// </summary>
        GeneralConfigurationError = 100,
        NotSupported = 101,
        TestError = 102,
        Deprecated = 103,
        ToDo = 104,
        Invalid = 105,

        #endregion

        /// <summary>
        /// From here to UnableToAccessBaseFolder at 174, the members run in name order with
        /// consecutive values.
        /// </summary>
        AddTestCasesToSuitesWithoutSuites = 110,
        BothTagFilterAndFilterUsed = 111,
        BranchTagWithoutPrefix = 112,
        BuildFlavorWithoutBuildId = 113,
        BuildPlatformWithoutBuildId = 114,
        CannotLoadFromJson = 115,
        CircularConfigFileReference = 116,
        ConfigFileDoesNotExist = 117,
        ConfigFileDoesNotHaveFolder = 118,
        CustomStepsFieldNotSpecified = 119,
        FieldDefaultsWithoutList = 120,
        FieldUpdateBothValueAndConditionalValueSpecified = 121,
        FieldUpdateRemoveMatchingTagsSpecifiedForNonAlways = 122,
        FieldUpdatesWithoutList = 123,
        FileDoesNotExist = 124,
        FolderDoesNotExist = 125,
        FormatEmptyActionValueSpecifiedWithoutUseExpectedResult = 126,
        FormatEmptyExpectedResultValueSpecifiedWithoutUseExpectedResult = 127,
        IgnoreNotSupportedLocalTagsWithBothSupportedAndNotSupportedList = 128,
        IgnoreTestCaseStepsWithoutPrefixes = 129,
        IgnoreTestCaseTagsWithoutTags = 130,
        InvalidBuildId = 131,
        InvalidCloneOpId = 132,
        InvalidEnableCreatingScenariosForNewTestCases = 133,
        InvalidFeatureLanguage = 134,
        InvalidRemoteServerProjectUrl = 135,
        InvalidTagPrefix = 136,
        InvalidTestPlanId = 137,
        JiraCustomStepsFieldIncomplete = 138,
        JiraInvalidIssueOrFieldReference = 139,
        JiraInvalidTcmSolution = 140,
        JiraTestCaseIssueTypeNotSpecified = 141,
        JiraTestsLinkNameNotSpecified = 142,
        LinkOnChangeWithoutList = 143,
        LinkOnChangeWithoutTargetId = 144,
        LinkTagPrefixInvalid = 145,
        LinkTagPrefixMissing = 146,
        LocalBothFolderAndProjectFileSpecified = 147,
        LocalChangesNotEnabledForPull = 148,
        MultiSuitePublishWithInvalidSettings = 149,
        MultiSuitePublishWithoutTestPlanId = 150,
        NoTestResultsSpecified = 151,
        NoTestSuiteSpecifiedForPublishTestResults = 152,
        PathValueMissing = 153,
        PluginAssemblyPathOrPackageIdMissing = 154,
        PluginBothAssemblyPathAndPackageIdSpecified = 155,
        PluginPackageVersionMissing = 156,
        PullNotEnabled = 157,
        RemoteBothProjectMissing = 158,
        RemoteBothProjectUrlAndServerUrlSpecified = 159,
        RemoteProjectUrlMissing = 160,
        RemoteProjectUrlNotSpecified = 161,
        RemoteServerUrlMissing = 162,
        ResetTestCaseStateWithoutState = 163,
        ScopeSuiteCannotBeUsedForAddTestCasesToSuitesCustomization = 164,
        SuiteBothNameAndIdSpecified = 165,
        SynchronizeLinkedArtifactTitlesWithoutPrefixes = 166,
        SyncLinkLabelSeparatorMissing = 167,
        SyncTagPrefixSeparatorsEmpty = 168,
        SyncTestCaseTagPrefixMissing = 169,
        TagTextMapTransformationWithoutTextMap = 170,
        TestConfigurationBothNameAndIdSpecified = 171,
        TestResultBothFilesAndFilePathSpecified = 172,
        ToolBothParentConfigAndIgnoreParentConfigSpecified = 173,
        UnableToAccessBaseFolder = 174,
        /// <summary>
        /// Name order stops here: members from 175 on are appended by number, so adding a code at
        /// the end leaves every existing number unchanged.
        /// </summary>
        InvalidTestSuitePath = 175,
        SuiteBothPlanAndPlanIdSpecified = 176,
        MultiSuitePublishTestResultsSuitesMustBeInSamePlan = 177,
        RemoteUserNotSpecified = 178,
        RemotePATNotSpecified = 179,
        RemoteInvalidAuthenticationMethod = 180,
        RemoteTenantIdNotSpecified = 181,
        RequirementsIsNotSpecified = 182,
        RequirementTagPrefixMustBeUnique = 183,
        RequirementsTargetTypeMissing = 184,
        RequirementsConditionMissing = 185,
        RequirementsTagPrefixMissing = 186,
        RequirementsSourceMissing = 187,
        RequirementsLinkTargetTypeAndLinkTemplateCannotBeSpecified = 188,
        RequirementLinkWithoutBaseLinkSpec = 189,
        RequirementsLinkingNotSupported = 190,
        ConfigurationKeyInvalid = 191,
        ManagedQueryScopeWithoutConfigurationKey = 192,
        RemoteScopeTypeMissing = 193,
        RemoteScopeSuiteSpecifiedForOtherScope = 194,
        RemoteScopeSuiteNotSpecified = 195,
        HierarchyNameMissing = 196,
        HierarchyNamesNotUnique = 197,
        HierarchyTestSuitesMissing = 198,
        /// <summary>
        /// Differs from HierarchyTestSuiteSpecified at 200 only by the plural s, as
        /// HierarchyTestSuitesMissing at 198 does from HierarchyTestSuiteMissing at 202, so check
        /// the exact name before using either.
        /// </summary>
        HierarchyTestSuitesSpecified  = 199,
        HierarchyTestSuiteSpecified = 200,
        HierarchySkipFolderPrefixSpecified = 201,
        HierarchyTestSuiteMissing = 202,
        HierarchyLevelConditionMissingOrInvalid = 203,
        HierarchyLevelNameMissing = 204,
        HierarchyLevelsMissing = 205,
        HierarchyLevelsSpecified = 206,
        HierarchyLevelNameForNotMatchingMissing = 207,
        HierarchyTagPrefixMissing = 208,
        HierarchyTagPrefixSpecified = 209,
        HierarchyTagPrefixInvalid = 210,
        InvalidHierarchyForPublishTestResults = 211,
        HierarchyLevelNameAndConditionalNameSpecified = 212,
        TagScopeWithoutConfigurationKey = 213,
        /// <summary>
        /// As the last and highest member, it is where appending continues, with the next value
        /// being 215.
        /// </summary>
        InvalidConfigOverride = 214
    }
}
