/*
 * Carries the settings used when test results are published. CheckConfiguration first puts back an
 * empty TestResult and Hierarchies list if they were null, then validates the optional test
 * configuration, the test result settings and the optional test suite. This order lets the nested
 * checks rely on TestResult being present.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpecSync.Configuration
{
    public class PublishTestResultsConfiguration
    {
        public const string TestRunNameKey = "name";
        public const string TestRunCommentKey = "comment";
        public const string TestResultCommentKey = "comment";

        public List<string> Hierarchies { get; set; } = new List<string>();

        public TestConfigurationConfiguration TestConfiguration { get; set; }

        public TestResultConfiguration TestResult { get; set; } = new TestResultConfiguration();

        public string TreatInconclusiveAs { get; set; } = null;

        public bool PublishEmptyResults { get; set; } = false;
        
        public bool IncludeNotExecutedTests { get; set; } = false;

        [Obsolete("Use IncludeNotExecutedTests instead")]
        public bool? IgnoreNotExecutedTests { get; set; }

        [Obsolete("Use TestRunSettings/name instead")]
        public string RunName { get; set; }

        [Obsolete("Use TestRunSettings/comment instead")]
        public string RunComment { get; set; }

        [Obsolete("Use TestRunSettings/runType instead")]
        public TestRunType? RunType { get; set; }

        [Obsolete("Use TestResultSettings/comment instead")]
        public string TestResultComment { get; set; }

        public TestSuiteConfiguration TestSuite { get; set; }

        public CaseInsensitiveKeyDictionary<object> TestRunSettings { get; set; } = new CaseInsensitiveKeyDictionary<object>();

        public CaseInsensitiveKeyDictionary<object> TestResultSettings { get; set; } = new CaseInsensitiveKeyDictionary<object>();

        public bool DisablePipelineAssociation { get; set; } = false;

        public AttachmentPublishType PublishAttachmentsForPassingTests { get; set; } = AttachmentPublishType.Files;

        /// <summary>
        /// A JSON null overrides the property initializers, so both defaults are restored here
        /// before anything reads them.
        /// </summary>
        private void FixEmptyContainers()
        {
            TestResult = TestResult ?? new TestResultConfiguration();
            Hierarchies = Hierarchies ?? new List<string>();
        }

        public void CheckConfiguration(List<ConfigurationWarning> configurationWarnings)
        {
            FixEmptyContainers();

            // TestConfiguration and TestSuite have no default and may still be null, so they are
            // checked only when set. TestResult is always non-null after FixEmptyContainers.
            TestConfiguration?.CheckConfiguration();
            TestResult.CheckConfiguration();
            TestSuite?.CheckConfiguration(false);
        }
    }
}
