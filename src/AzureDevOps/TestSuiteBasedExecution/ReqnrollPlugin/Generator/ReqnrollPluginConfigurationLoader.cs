/*
 * Reads the SpecSync configuration file from the project folder and flattens it into the settings
 * the generator plugin needs. Any failure while loading or checking the file becomes an error
 * message together with a null result, so the caller can report it instead of ending the
 * generation.
 */
using System;
using System.IO;
using Reqnroll.Generator.Interfaces;
using Reqnroll.Generator.Plugins;
using Reqnroll.Generator.UnitTestConverter;
using Reqnroll.Plugins;
using SpecSync.Configuration;

namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public static class ReqnrollPluginConfigurationLoader
    {
        public static ReqnrollPluginConfiguration LoadConfiguration(ProjectSettings projectSettings, string configFilePath, out string errorMessage)
        {
            var specSyncConfiguration = LoadConfig(projectSettings, configFilePath, out errorMessage);
            if (specSyncConfiguration == null)
            {
                return null;
            }

            return new ReqnrollPluginConfiguration
            {
                SynchronizationAutomationEnabled = specSyncConfiguration.Synchronization.Automation.Enabled,
                SynchronizationAutomationTestExecutionStrategy = specSyncConfiguration.Synchronization.Automation.TestExecutionStrategy.ToString(),
                ScenarioOutlineAutomationWrappers = specSyncConfiguration.Reqnroll?.ScenarioOutlineAutomationWrappers ?? ReqnrollConfiguration.DefaultScenarioOutlineAutomationWrappersMode,
                WrapperMethodPrefix = specSyncConfiguration.Reqnroll?.WrapperMethodPrefix ?? ReqnrollConfiguration.DefaultWrapperMethodPrefix,
                WrapperMethodCategory = specSyncConfiguration.Reqnroll?.WrapperMethodCategory ?? ReqnrollConfiguration.DefaultWrapperMethodCategory,
            };
        }

        private static SpecSyncConfiguration LoadConfig(ProjectSettings projectSettings, string configFilePath, out string errorMessage)
        {
            try
            {
                errorMessage = null;
                var loader = new SpecSyncConfigurationLoader();
                // A relative path is resolved against the project folder. When no path is given,
                // the default configuration file name is used.
                var fullConfigFilePath = Path.GetFullPath(Path.Combine(projectSettings.ProjectFolder, configFilePath ?? SpecSyncConfigurationLoader.DefaultConfigFileName));
                var specSyncConfiguration = loader.Load(fullConfigFilePath,
                    configFilePath == null ? SpecSyncConfigurationLoadingOptions.TryLoadDefault : SpecSyncConfigurationLoadingOptions.EvaluateEnvironmentVariables);
                // The configuration is checked before it is returned, so an invalid file ends up
                // in the catch block with an error message, just like a file that cannot be read.
                specSyncConfiguration.CheckConfiguration();
                return specSyncConfiguration;
            }
            catch (Exception ex)
            {
                // Every exception is turned into this message, and the null that follows tells the
                // caller to register the error decorator.
                errorMessage = $"Unable to load SpecSync configuration: {ex.Message}";
                return null;
            }

        }
    }
}
