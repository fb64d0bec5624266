namespace SpecSync.Configuration
{
    /// <summary>
    /// Optional overrides for work item and relation names; every property left null means the
    /// built-in name is used.
    /// </summary>
    public class AzureDevOpsConfiguration
    {
        /// <summary>
        /// Override for the work item type name of test cases.
        /// The default is: 'Test Case'
        /// </summary>
        public string? TestCaseWorkItemName { get; set; } = null!;

        /// <summary>
        /// Override for the work item type name of test suites.
        /// The default is: 'Test Suite'
        /// </summary>
        public string? TestSuiteWorkItemName { get; set; } = null!;

        /// <summary>
        /// Override for the name of the 'test' relation between a test suite and test case.
        /// The default is: 'TestedBy-Forward' (same as 'Test Case')
        /// </summary>
        public string? TestsRelationName { get; set; }

        /// <summary>
        /// Override for the name of the 'related' relation.
        /// The default is: 'Related'
        /// </summary>
        public string? RelatedRelationName { get; set; }

        /// <summary>
        /// Override for the work item type name of test plans.
        /// The default is: 'Test Plan'
        /// </summary>
        public string? TestPlanWorkItemName { get; set; } = null!;

        /// <summary>
        /// RelatedRelationName is not part of this test, so setting only that override still
        /// reports the configuration as not customized.
        /// </summary>
        public bool IsCustomized =>
            TestCaseWorkItemName != null ||
            TestSuiteWorkItemName != null ||
            TestsRelationName != null ||
            TestPlanWorkItemName != null;


        public void CheckConfiguration()
        {
        }
    }
}
