/*
 * Holds formatting options for synchronized test case steps, and checks that the empty-value
 * placeholders are used only together with UseExpectedResult.
 */
using System;

namespace SpecSync.Configuration
{
    public class FormatConfiguration
    {
        /// <summary>
        /// PrefixBackgroundSteps and PrefixTitle default to true; the other flags default to false.
        /// </summary>
        public bool PrefixBackgroundSteps { get; set; } = true;
        public bool PrefixTitle { get; set; } = true;
        public bool UseExpectedResult { get; set; }

        public string EmptyActionValue { get; set; }

        public string EmptyExpectedResultValue { get; set; }

        public bool SyncDataTableAsText { get; set; }

        public ShowParameterListStepOption ShowParameterListStep { get; set; }

        /// <summary>
        /// Each placeholder set to a non-empty string while UseExpectedResult is false throws, and
        /// an empty string counts as unset. EmptyActionValue is checked first, so when both are set
        /// its error is the one reported.
        /// </summary>
        public void CheckConfiguration()
        {
            if (!String.IsNullOrEmpty(EmptyActionValue))
            {
                if (!UseExpectedResult)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.FormatEmptyActionValueSpecifiedWithoutUseExpectedResult, "'emptyActionValue' can only be specified if 'useExpectedResult' is also set.");
                }
            }

            if (!String.IsNullOrEmpty(EmptyExpectedResultValue))
            {
                if (!UseExpectedResult)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.FormatEmptyExpectedResultValueSpecifiedWithoutUseExpectedResult, "'emptyExpectedResultValue' can only be specified if 'useExpectedResult' is also set.");
                }
            }
        }
    }
}
