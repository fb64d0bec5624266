/*
 * Holds the remote scope type and an optional test suite. SetDefaults turns an unspecified type
 * into none, and CheckConfiguration requires the suite exactly when the type is testSuite.
 */
using System;

namespace SpecSync.Configuration
{
    public class RemoteScopeConfiguration
    {
        public string Type { get; set; } = RemoteScopeType.Unspecified;

        /// <summary>
        /// Case-insensitive compare, so 'TestSuite' and 'testsuite' match. The argument must not be
        /// null; a null Type simply fails to match.
        /// </summary>
        public bool IsType(string type)
        {
            return type.Equals(Type, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Only Unspecified is replaced, and any explicitly set type is kept. The version argument
        /// plays no part in this method.
        /// </summary>
        public void SetDefaults(Version compatibilityVersion)
        {
            if (IsType(RemoteScopeType.Unspecified))
            {
                Type = RemoteScopeType.None;
            }
        }

        /// <summary>
        /// Rules in order: Type may not be null or empty; a suite given with another type throws;
        /// testSuite without a suite throws. A present suite is then checked with
        /// CheckConfiguration(false).
        /// </summary>
        public void CheckConfiguration()
        {
            if (String.IsNullOrEmpty(Type))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteScopeTypeMissing, "The 'type' setting of 'remote/scope' cannot be set to an empty value. Use 'none' to disable remote scope.");
            }

            if (TestSuite != null && !IsType(RemoteScopeType.TestSuite))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteScopeSuiteSpecifiedForOtherScope, "The 'testSuite' setting of 'remote/scope' can only be specified if 'type' is set to 'testSuite'.");
            }

            if (IsType(RemoteScopeType.TestSuite))
            {
                if (TestSuite == null)
                {
                    throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteScopeSuiteNotSpecified, "The 'testSuite' setting of 'remote/scope' must be specified if 'type' is set to 'testSuite'.");
                }

                TestSuite.CheckConfiguration(false);
            }
        }

        public TestSuiteConfiguration TestSuite { get; set; }
    }
}
