/*
 * Validates the 'jira' settings. These cover the chosen test case management solution and, for
 * JiraTcmCustomization, the custom steps field and test case issue type.
 * JiraConfiguration.CheckConfiguration calls the smaller classes' checks and passes the setting
 * path that appears in their error messages.
 */
namespace SpecSync.Configuration
{
    public class JiraIssueOrFieldReference
    {
        public string? Id { get; set; }
        public string? Name { get; set; }

        public void CheckConfiguration(string parentConfiguration)
        {
            // Exactly one of Name or Id must be non-blank, and whitespace counts as missing. For
            // example, Name 'Steps' with Id '  ' passes, while both set or both blank throws.
            if ((!string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(Id)) ||
                string.IsNullOrWhiteSpace(Name) && string.IsNullOrWhiteSpace(Id))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.JiraInvalidIssueOrFieldReference,
                    $"Either 'name' or 'id' must be specified for '{parentConfiguration}' configuration.");
            }
        }
    }

    public class JiraCustomStepsFieldConfiguration
    {
        public JiraIssueOrFieldReference? Field { get; set; }

        public void CheckConfiguration()
        {
            // Field is checked for null first. Its own check then requires exactly one of name or
            // id.
            if (Field == null)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.JiraCustomStepsFieldIncomplete,
                    "The 'field' setting must be specified for 'jira/customStepsField' configuration.");
            }

            Field.CheckConfiguration("jira/customStepsField");
        }
    }

    public class JiraConfiguration
    {
        public JiraTcmSolution TcmSolution { get; set; }
        public JiraProduct JiraProduct { get; set; }

        public JiraIssueOrFieldReference? TestCaseIssueType { get; set; }
        public JiraCustomStepsFieldConfiguration? CustomStepsField { get; set; }

        public string? TestsLinkName { get; set; }

        public string? RelatedLinkName { get; set; }

        public string? ZephyrScaleAccessToken { get; set; }

        public void CheckConfiguration()
        {
            // A TcmSolution that is never set keeps the enum's default value, and this check
            // rejects it before the switch whichever member that value is.
            if (TcmSolution == default(JiraTcmSolution))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.JiraInvalidTcmSolution,
                    "The 'tcmSolution' setting must be specified for 'jira' configuration.");
            }

            switch (TcmSolution)
            {
                // Only this solution needs further settings. customStepsField is checked before
                // testCaseIssueType, so a configuration missing both reports the steps field
                // first.
                case JiraTcmSolution.JiraTcmCustomization:
                    if (CustomStepsField == null)
                    {
                        throw new SpecSyncConfigurationException(ConfigErrorCode.CustomStepsFieldNotSpecified,
                            $"The 'customStepsField' setting must be specified for 'jira' when 'tcmSolution' is set to '{TcmSolution}'.");
                    }
                    CustomStepsField.CheckConfiguration();
                    
                    if (TestCaseIssueType == null)
                    {
                        throw new SpecSyncConfigurationException(ConfigErrorCode.JiraTestCaseIssueTypeNotSpecified,
                            "The 'testCaseIssueType' setting must be specified for 'jira' configuration.");
                    }
                    TestCaseIssueType.CheckConfiguration("jira/testCaseIssueType");

                    break;
                // These solutions need no extra settings here. ZephyrScaleAccessToken and the link
                // names are not validated by this method.
                case JiraTcmSolution.Ignore:
                case JiraTcmSolution.ZephyrScale:
                case JiraTcmSolution.ZephyrSquad:
                case JiraTcmSolution.Xray:
                    break;
                // Any other value, such as an integer cast to the enum that names no member, is
                // rejected.
                default:
                    throw new SpecSyncConfigurationException(ConfigErrorCode.JiraInvalidTcmSolution,
                        $"Invalid 'tcmSolution' value: {TcmSolution}.");
            }
        }
    }
}
