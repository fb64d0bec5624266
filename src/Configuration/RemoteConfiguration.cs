/*
 * Extends the known-remote settings with the Azure DevOps and scope settings of the current
 * remote. Both checking and defaulting first restore null containers, then hand the work to the
 * scope.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpecSync.Configuration
{
    public class RemoteConfiguration : KnownRemoteConfiguration
    {
        
       [Obsolete("Use remote/scope/testSuite instead")]
        public TestSuiteConfiguration TestSuite { get; set; }

        public AzureDevOpsConfiguration AzureDevOps { get; set; } = new AzureDevOpsConfiguration();

        public RemoteScopeConfiguration Scope { get; set; } = new RemoteScopeConfiguration();

        internal void FixEmptyContainers()
        {
            AzureDevOps = AzureDevOps ?? new AzureDevOpsConfiguration();
            Scope = Scope ?? new RemoteScopeConfiguration();
        }

        public override void CheckConfiguration(List<ConfigurationWarning> warnings)
        {
            base.CheckConfiguration(warnings);

            // Runs after the base check, so Scope is non-null when its own check is called below.
            FixEmptyContainers();

            Scope.CheckConfiguration();
        }

        public void SetDefaults(Version compatibilityVersion)
        {
            FixEmptyContainers();
            Scope.SetDefaults(compatibilityVersion);
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the same AzureDevOps and Scope objects, so
        /// changing their members through one copy is seen through the other.
        /// </summary>
        internal RemoteConfiguration CloneConnectSettings()
        {
            return (RemoteConfiguration)MemberwiseClone();
        }
    }
}
