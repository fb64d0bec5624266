/*
 * Stands in for the real decorator when the plugin cannot be set up. It accepts every test class
 * and puts a generated error at the top, whose text comes from a static message set before this
 * decorator is registered. It wraps no outlines, so no helper members are ever added.
 */
using Reqnroll.Generator;
using Reqnroll.Generator.CodeDom;
using Reqnroll.Generator.UnitTestConverter;
using Reqnroll.Parser;

namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public class PluginErrorDecorator : AdoWrapperTestClassDecoratorBase
    {
        /// <summary>
        /// The message is static because the registration step sets it before the container creates
        /// this decorator.
        /// </summary>
        public static string ErrorMessage = "Unknown error";

        /// <summary>
        /// No decorator details are passed, because this decorator never creates wrapper methods
        /// that would need them.
        /// </summary>
        public PluginErrorDecorator(CodeDomHelper codeDomHelper, ReqnrollPluginConfiguration config) : base(codeDomHelper, config, null)
        {
        }

        public override bool CanDecorateFrom(TestClassGenerationContext generationContext)
        {
            return true;
        }

        public override void DecorateFrom(TestClassGenerationContext generationContext)
        {
            // The error is added first. The base pass that follows adds nothing, because
            // DecorateScenarioOutline always returns false, so OnMethodsAdded is never reached.
            GenerateError(generationContext, "SpecSync plugin error: " + ErrorMessage);
            base.DecorateFrom(generationContext);
        }

        protected override bool DecorateScenarioOutline(ScenarioOutline scenarioOutline, TestClassGenerationContext generationContext, string scenarioOutlineMethodName)
        {
            return false;
        }

        protected override void OnMethodsAdded(TestClassGenerationContext generationContext)
        {
        }
    }
}
