/*
 * Provides three preset descriptions, for xUnit, MSTest and NUnit, of how a generated wrapper test
 * method is adapted to a test framework. Each preset carries code text for writing an output line,
 * the full name of the framework's assertion failure exception, and a callback. The callback uses
 * CodeDomHelper to put the framework's test, description and category attributes onto a CodeDom
 * method built from a Gherkin scenario outline. Only the MsTest preset sets
 * GetAdditionalInvokeParams in its initializer. The presets are static readonly fields, but their
 * properties have public setters, so every caller shares the same mutable instances.
 */
#nullable disable
using System;
using Reqnroll;
using Reqnroll.Generator;
using Reqnroll.Generator.CodeDom;
using Reqnroll.Generator.Configuration;
using Reqnroll.Generator.Generation;
using Reqnroll.Generator.UnitTestProvider;
using Reqnroll.Parser;
using System.CodeDom;
using Gherkin.Ast;
using SpecSync.Configuration;

namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public class UnitTestDecoratorDetails
    {
        /// <summary>
        /// Its output line text is an instance member expression, this._testOutputHelper.WriteLine,
        /// while NUnit's is a static call on TestContext.
        /// </summary>
        public static readonly UnitTestDecoratorDetails XUnit =
            new UnitTestDecoratorDetails
            {
                OutputWriteLineMethod = "this._testOutputHelper.WriteLine",
                AssertFailedException = "System.Exception",

                DecorateAsTest = (scenarioOutline, testMethod, codeDomHelper, category) =>
                {
                    // The display name is the outline name with a prefix, so an outline named
                    // Login shows as SpecSync Wrapper: Login; description and category go into two
                    // TraitAttribute name-value pairs instead of dedicated attributes.
                    codeDomHelper.AddAttribute(testMethod, "Xunit.FactAttribute",
                        new CodeAttributeArgument("DisplayName", new CodePrimitiveExpression($"SpecSync Wrapper: {scenarioOutline.Name}")));
                    codeDomHelper.AddAttribute(testMethod, "Xunit.TraitAttribute", "Description", scenarioOutline.Name);
                    codeDomHelper.AddAttribute(testMethod, "Xunit.TraitAttribute", "Category", category);
                }
            };
        
        public static readonly UnitTestDecoratorDetails MsTest =
            new UnitTestDecoratorDetails
            {
                OutputWriteLineMethod = "this.TestContext.WriteLine",
                AssertFailedException = "Microsoft.VisualStudio.TestTools.UnitTesting.AssertFailedException",

                DecorateAsTest = (scenarioOutline, testMethod, codeDomHelper, category) =>
                {
                    codeDomHelper.AddAttribute(testMethod, "Microsoft.VisualStudio.TestTools.UnitTesting.TestMethodAttribute");
                    codeDomHelper.AddAttribute(testMethod, "Microsoft.VisualStudio.TestTools.UnitTesting.DescriptionAttribute", scenarioOutline.Name);
                    codeDomHelper.AddAttribute(testMethod, "Microsoft.VisualStudio.TestTools.UnitTesting.TestCategoryAttribute", category);
                },

                GetAdditionalInvokeParams = (examples, configuration) =>
                     (examples.Length != 1 || !configuration.ReqnrollConfiguration.AllowRowTests) ? 0 : 1
            };

        public static readonly UnitTestDecoratorDetails NUnit =
            new UnitTestDecoratorDetails
            {
                OutputWriteLineMethod = "NUnit.Framework.TestContext.WriteLine",
                AssertFailedException = "NUnit.Framework.AssertionException",

                DecorateAsTest = (scenarioOutline, testMethod, codeDomHelper, category) =>
                {
                    codeDomHelper.AddAttribute(testMethod, "NUnit.Framework.TestAttribute");
                    codeDomHelper.AddAttribute(testMethod, "NUnit.Framework.DescriptionAttribute", scenarioOutline.Name);
                    codeDomHelper.AddAttribute(testMethod, "NUnit.Framework.CategoryAttribute", category);
                }
            };

        #region Properties

        public string OutputWriteLineMethod { get; set; }
        public string AssertFailedException { get; set; }
        /// <summary>
        /// Receives the outline, the method to decorate, the helper that adds attributes and the
        /// category text; every preset uses the outline name as the description.
        /// </summary>
        public Action<ScenarioOutline, CodeMemberMethod, CodeDomHelper, string> DecorateAsTest { get; set; }
        /// <summary>
        /// Maps the examples array and project configuration to a count of extra invoke parameters;
        /// the XUnit and NUnit initializers leave it null.
        /// </summary>
        public Func<string[], ReqnrollProjectConfiguration, int> GetAdditionalInvokeParams { get; set; }

        #endregion
    }
}
