/*
 * Connects SpecSync to the Reqnroll generator through the assembly-level plugin attribute. When
 * dependencies are customized, it loads the SpecSync configuration and checks in turn that
 * automation is enabled, that the execution strategy and outline wrapper mode match, and that the
 * unit test provider is a supported one. If all checks pass, it registers the
 * iterate-through-examples decorator along with its configuration and provider details. If the
 * configuration or the provider is missing or invalid, it registers PluginErrorDecorator so that
 * generated classes show the error. If a setting simply opts out, it prints a warning and
 * registers nothing.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Reqnroll.Generator;
using Reqnroll.Generator.Plugins;
using Reqnroll.Generator.Interfaces;
using Reqnroll.Generator.UnitTestConverter;
using Reqnroll.UnitTestProvider;
using SpecSync.Configuration;

[assembly: Reqnroll.Infrastructure.GeneratorPlugin(typeof(SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator.ReqnrollGeneratorPlugin))]

namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public class ReqnrollGeneratorPlugin : IGeneratorPlugin
    {
        /// <summary>
        /// The lookup ignores case, so a provider reported as "nunit" or "MSTest" still finds its
        /// details.
        /// </summary>
        private readonly Dictionary<string, UnitTestDecoratorDetails> _decoratorDetails = new Dictionary<string, UnitTestDecoratorDetails>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "xUnit", UnitTestDecoratorDetails.XUnit },
            { "MsTest", UnitTestDecoratorDetails.MsTest },
            { "NUnit", UnitTestDecoratorDetails.NUnit },
        };

        private bool ShouldDebugPlugin()
        {
            // A debugger is launched only when the variable equals "true", in any case. If the
            // variable is unset or has any other value, nothing happens.
            return string.Equals(Environment.GetEnvironmentVariable("SPECSYNC_PLUGIN_DEBUG"), "true", StringComparison.InvariantCultureIgnoreCase);
        }

        public void Initialize(GeneratorPluginEvents generatorPluginEvents, GeneratorPluginParameters generatorPluginParameters, UnitTestProviderConfiguration unitTestProviderConfiguration)
        {
            // The public entry point reads the provider name from the provider configuration and
            // passes it on through the more general overload.
            Initialize(generatorPluginEvents, generatorPluginParameters, _ => unitTestProviderConfiguration.UnitTestProvider);
        }

        protected void Initialize(GeneratorPluginEvents generatorPluginEvents, GeneratorPluginParameters generatorPluginParameters, Func<CustomizeDependenciesEventArgs, string> getUnitTestProviderName)
        {
            if (ShouldDebugPlugin())
            {
                System.Diagnostics.Debugger.Launch();
            }
            // No configuration file path is passed here, so the loader looks for the default file
            // name in the project folder.
            generatorPluginEvents.CustomizeDependencies += (_, args) => CustomizeReqnrollDependencies(args, configFilePath: null, getUnitTestProviderName(args));
        }

        private void CustomizeReqnrollDependencies(CustomizeDependenciesEventArgs args, string configFilePath, string unitTestProviderName)
        {
            var reqnrollPluginConfiguration = ReqnrollPluginConfigurationLoader.LoadConfiguration(args.ObjectContainer.Resolve<ProjectSettings>(), configFilePath, out var errorMessage);
            if (reqnrollPluginConfiguration == null)
            { 
                // A configuration that is missing or cannot be read is reported in the generated
                // code instead of failing the generation.
                RegisterErrorMessage(args, errorMessage);  
                return;
            }

            // When a setting opts out, the plugin only writes a warning and registers nothing.
            // Reqnroll then generates the class without the SpecSync decorators.
            if (!reqnrollPluginConfiguration.SynchronizationAutomationEnabled)
            {
                Console.WriteLine($"Warning: The SpecSync configuration 'synchronization/automation/enabled' is not set to true, so the SpecSync plugin is ignored.");
                return;
            }

            if (!TestExecutionStrategies.TestSuiteBasedExecutionWithScenarioOutlineWrappers.Equals(reqnrollPluginConfiguration.SynchronizationAutomationTestExecutionStrategy, StringComparison.InvariantCultureIgnoreCase))
            {
                Console.WriteLine($"Warning: The SpecSync configuration 'synchronization/automation/testExecutionStrategy' is not set to 'testSuiteBasedExecutionWithScenarioOutlineWrappers', so the SpecSync plugin is ignored.");
                return;
            }

            // A missing provider name is treated as an error, not an opt-out, because the plugin
            // cannot decorate tests without knowing the provider.
            if (unitTestProviderName == null)
            {
                RegisterErrorMessage(args, "Unable to detect Reqnroll unit test provider. Did you miss installing a Reqnroll unit test provider package, like Reqnroll.xUnit?");
                return;
            }

            if (!_decoratorDetails.TryGetValue(unitTestProviderName, out var decoratorDetails))
            {
                RegisterErrorMessage(args, $"Incompatible Reqnroll unit test provider found: '{unitTestProviderName}'. Supported providers: " + String.Join(", ", _decoratorDetails.Keys));
                return;
            }

            var scenarioOutlineAutomationWrappers = reqnrollPluginConfiguration.ScenarioOutlineAutomationWrappers;
            // Only the iterate-through-examples mode has a decorator. Any other value falls
            // through to the warning.
            if (ScenarioOutlineAutomationWrappersModes.IterateThroughExamples.Equals(scenarioOutlineAutomationWrappers, StringComparison.InvariantCultureIgnoreCase))
            {
                InitializeDecorator<IterateThroughExamplesWrapperTestClassDecorator>(args, reqnrollPluginConfiguration, decoratorDetails);
            }
            else 
            {
                Console.WriteLine($"Warning: The SpecSync configuration 'reqnroll/scenarioOutlineAutomationWrappers' is set to '{reqnrollPluginConfiguration.ScenarioOutlineAutomationWrappers}', so the SpecSync plugin is ignored.");
                return;
            }
        }

        private void RegisterErrorMessage(CustomizeDependenciesEventArgs args, string errorMessage)
        {
            // An empty configuration is registered so that the container can build
            // PluginErrorDecorator, whose constructor needs one.
            args.ObjectContainer.RegisterInstanceAs(new ReqnrollPluginConfiguration());
            // If the message is null, the previous static message is kept. At first this is
            // "Unknown error".
            if (errorMessage != null)
            {
                PluginErrorDecorator.ErrorMessage = errorMessage;
            }
            args.ObjectContainer.RegisterTypeAs<PluginErrorDecorator, ITestClassDecorator>("SpecSync.AzureDevOps");
        }

        private void InitializeDecorator<TDecorator>(CustomizeDependenciesEventArgs args, ReqnrollPluginConfiguration config, UnitTestDecoratorDetails decoratorDetails)
            where TDecorator : class, ITestClassDecorator, ITestMethodDecorator
        {
            // The details and configuration are registered as instances, so the decorator's
            // constructor gets these exact objects. The decorator type is then registered under
            // the same key for both the class and the method decorator interfaces.
            args.ObjectContainer.RegisterInstanceAs(decoratorDetails);
            args.ObjectContainer.RegisterInstanceAs(config);
            args.ObjectContainer.RegisterTypeAs<TDecorator, ITestClassDecorator>("SpecSync.AzureDevOps");
            args.ObjectContainer.RegisterTypeAs<TDecorator, ITestMethodDecorator>("SpecSync.AzureDevOps");
        }
    }
}
