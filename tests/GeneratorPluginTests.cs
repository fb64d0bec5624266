/*
 * Tests the SpecSync generator plugin by producing code-behind for a feature through Reqnroll's
 * generator container and checking the generated C# text. Generate writes specsync.json and the
 * feature into a fresh project folder, sets the unit test provider, loads the plugin and returns
 * the generated code. RunExampleCalls reduces each RunExample call of an outline wrapper to one
 * line for comparison. Tests cover the wrapper for xUnit, MSTest and NUnit, naming through the
 * reqnroll section, features without outlines, and the error or warning for configuration and
 * provider problems.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Reqnroll.BoDi;
using Reqnroll.Generator;
using Reqnroll.Generator.Interfaces;
using Reqnroll.UnitTestProvider;
using SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator;
using Xunit;

namespace SpecSync.Tests
{
    /// <summary>
    /// Runs Reqnroll's own code-behind generator with the built plugin loaded from its path, as the
    /// build does. The tests of this class run one after another, as the plugin's error message
    /// and the console are shared.
    /// </summary>
    public class GeneratorPluginTests
    {
        /// <summary>
        /// Automation is enabled with the strategy the plugin needs; other tests reuse this or vary
        /// it to see the plugin step aside.
        /// </summary>
        private const string EnabledConfig = """
            { "remote": { "projectUrl": "https://dev.azure.com/org/Calculator" },
              "synchronization": { "automation": { "enabled": true, "testExecutionStrategy": "testSuiteBasedExecutionWithScenarioOutlineWrappers" } } }
            """;

        /// <summary>
        /// Two Examples blocks give three rows for one wrapper. The quote in "a"b" tests escaping,
        /// and the plain scenario must be left alone.
        /// </summary>
        private const string OutlineFeature = """
            Feature: Calculator

            Scenario Outline: Add two numbers
                Given the numbers <first> and <second>
                Then the result is "<sum>"

            Examples:
                | first | second | sum |
                | 1     | 2      | 3   |
                | 20    | 22     | 42  |

            Examples: quoted
                | first | second | sum |
                | -5    | 3      | a"b |

            Scenario: Add zero
                Given the numbers 7 and 0
            """;

        /// <summary>
        /// An earlier feature, if given, goes through the same generator first, as in one build.
        /// </summary>
        private static string Generate(string provider, string specSyncJson, string feature = OutlineFeature, string earlierFeature = null)
        {
            var projectFolder = TestFiles.NewFolder();
            // A null argument leaves the folder without a config file, the case the error
            // directive test expects to become a load error.
            if (specSyncJson != null)
                TestFiles.Write(projectFolder, "specsync.json", specSyncJson);
            var featurePath = TestFiles.Write(projectFolder, "Calculator.feature", feature);

            var unitTestProviderConfiguration = new UnitTestProviderConfiguration();
            // The provider name is passed as given, for example "xunit" or "mstest4"; the plugin
            // sees it through the parent container.
            unitTestProviderConfiguration.UseUnitTestProvider(provider);
            var parentContainer = new ObjectContainer();
            parentContainer.RegisterInstanceAs(unitTestProviderConfiguration);
            var projectSettings = new ProjectSettings
            {
                ProjectFolder = projectFolder,
                ProjectName = "Calculator.Specs",
                AssemblyName = "Calculator.Specs",
                DefaultNamespace = "Calculator.Specs",
                ProjectPlatformSettings = new ProjectPlatformSettings(),
                ConfigurationHolder = new ReqnrollConfigurationHolder(),
            };
            // The plugin is loaded from the built assembly's path, as a build would load it.
            var pluginPath = typeof(ReqnrollGeneratorPlugin).Assembly.Location;
            var container = new GeneratorContainerBuilder().CreateContainer(projectSettings.ConfigurationHolder, projectSettings,
                new[] { new GeneratorPluginInfo(pluginPath, new Dictionary<string, string>()) }, parentContainer);

            var generator = container.Resolve<ITestGenerator>();
            // The earlier feature uses the same generator instance, so anything the plugin keeps
            // between files carries over, and it must generate successfully.
            if (earlierFeature != null)
                Assert.True(generator.GenerateTestFile(new FeatureFileInput("Earlier.feature") { FeatureFileContent = earlierFeature }, new GenerationSettings()).Success);
            var result = generator.GenerateTestFile(
                new FeatureFileInput(Path.GetFileName(featurePath)) { FeatureFileContent = feature }, new GenerationSettings());

            // Generation must succeed even when the plugin reports a problem, since problems are
            // written into the code as #error. Failure messages are joined into the assertion
            // text.
            Assert.True(result.Success, string.Join(Environment.NewLine, result.Errors?.Select(e => e.Message) ?? Array.Empty<string>()));
            return result.GeneratedTestCode;
        }

        /// <summary>
        /// Captures the AddTwoNumbers call, the next two arguments (initialize and teardown
        /// delegates or null), and the quoted parameter text, which may hold escaped characters.
        /// Each match becomes "call | init | teardown | text".
        /// </summary>
        private static string[] RunExampleCalls(string code) =>
            Regex.Matches(code, @"await this\.RunExample\(new System\.Func<System\.Threading\.Tasks\.Task>\(\(\) => (this\.AddTwoNumbers\(.*?\))\), (.*?), (.*?), ""((?:[^""\\]|\\.)*)"", errors\);")
                .Select(m => $"{m.Groups[1].Value} | {m.Groups[2].Value} | {m.Groups[3].Value} | {m.Groups[4].Value}")
                .ToArray();

        [Fact]
        public void An_xunit_outline_gets_a_wrapper_that_runs_every_example_row()
        {
            var code = Generate("xunit", EnabledConfig);

            Assert.Contains("[global::Xunit.FactAttribute(DisplayName=\"SpecSync Wrapper: Add two numbers\")]", code);
            Assert.Contains("[global::Xunit.TraitAttribute(\"Description\", \"Add two numbers\")]", code);
            Assert.Contains("[global::Xunit.TraitAttribute(\"Category\", \"SpecSyncWrapper\")]", code);
            Assert.Contains("public virtual async global::System.Threading.Tasks.Task _SpecSyncWrapper_AddTwoNumbers()", code);
            Assert.Matches(@"public async global::System\.Threading\.Tasks\.Task AddTwoNumbers\(string first, string second, string sum, string @__pickleIndex, string\[\] exampleTags\)", code);
            // The first example gets no initialize delegate, the last gets no teardown, and the
            // middle one gets both. The quote appears doubled in the verbatim argument, @"a""b",
            // and backslash-escaped in the parameter text.
            Assert.Equal(new[]
                {
                    "this.AddTwoNumbers(@\"1\", @\"2\", @\"3\", null, new string[0]) | null | new System.Func<System.Threading.Tasks.Task>(this.TestTearDownAsync) | 1, 2, 3",
                    "this.AddTwoNumbers(@\"20\", @\"22\", @\"42\", null, new string[0]) | new System.Func<System.Threading.Tasks.Task>(this.TestInitializeAsync) | new System.Func<System.Threading.Tasks.Task>(this.TestTearDownAsync) | 20, 22, 42",
                    "this.AddTwoNumbers(@\"-5\", @\"3\", @\"a\"\"b\", null, new string[0]) | new System.Func<System.Threading.Tasks.Task>(this.TestInitializeAsync) | null | -5, 3, a\\\"b",
                },
                RunExampleCalls(code));
            // Example failures are collected and thrown together at the end, so one failing row
            // does not stop the rest.
            Assert.Contains("throw new System.AggregateException(errors);", code);
            Assert.Contains("this._testOutputHelper.WriteLine(\"Running Example: ({0})\", paramsText);", code);
            Assert.Contains("this._testOutputHelper.WriteLine(\"Example ({0}) failed: {1}\", paramsText, ex);", code);
            Assert.Contains("return new System.Exception(string.Format(\"Example ({0}) failed: {1}\", paramsText, ex.Message), ex);", code);
            // Exactly one RunExample helper is expected in the class.
            Assert.Single(Regex.Matches(code, @"private async System\.Threading\.Tasks\.Task RunExample\("));
        }

        [Fact]
        public void An_outline_named_as_one_in_an_earlier_feature_gets_its_calls_padded_too()
        {
            // The earlier feature has an outline with the same name, "Add two numbers". This
            // file's three calls must still carry the null and empty tag arguments.
            var code = Generate("xunit", EnabledConfig, earlierFeature: OutlineFeature.Replace("Feature: Calculator", "Feature: Earlier"));

            var calls = RunExampleCalls(code);
            Assert.Equal(3, calls.Length);
            Assert.All(calls, call => Assert.Contains(", null, new string[0])", call));
        }

        [Theory]
        [InlineData("mstest", "[global::Microsoft.VisualStudio.TestTools.UnitTesting.TestMethodAttribute()]", "[global::Microsoft.VisualStudio.TestTools.UnitTesting.TestCategoryAttribute(\"SpecSyncWrapper\")]", "this.TestContext.WriteLine", "Microsoft.VisualStudio.TestTools.UnitTesting.AssertFailedException")]
        [InlineData("nunit", "[global::NUnit.Framework.TestAttribute()]", "[global::NUnit.Framework.CategoryAttribute(\"SpecSyncWrapper\")]", "NUnit.Framework.TestContext.WriteLine", "NUnit.Framework.AssertionException")]
        public void MsTest_and_NUnit_outlines_get_the_wrapper_with_their_own_attributes(string provider, string testAttribute, string categoryAttribute, string writeLine, string assertException)
        {
            var code = Generate(provider, EnabledConfig);

            Assert.Contains(testAttribute, code);
            Assert.Contains(categoryAttribute, code);
            // Each provider writes output and wraps failures with its own context and assertion
            // exception types.
            Assert.Contains(writeLine + "(\"Example passed\");", code);
            Assert.Contains("return new " + assertException + "(", code);
            Assert.Contains("_SpecSyncWrapper_AddTwoNumbers()", code);
            var calls = RunExampleCalls(code);
            Assert.Equal(3, calls.Length);
            Assert.StartsWith("this.AddTwoNumbers(@\"1\", @\"2\", @\"3\", null, new string[0])", calls[0]);
        }

        [Fact]
        public void The_reqnroll_section_names_the_wrapper_and_its_category()
        {
            // Cuts the closing brace off EnabledConfig after trimming trailing whitespace, then
            // appends the reqnroll section and a new brace.
            var config = EnabledConfig.TrimEnd().TrimEnd('}') + """, "reqnroll": { "wrapperMethodPrefix": "All_", "wrapperMethodCategory": "Wrappers" } }""";

            var code = Generate("xunit", config);

            Assert.Contains("Task All_AddTwoNumbers()", code);
            Assert.Contains("[global::Xunit.TraitAttribute(\"Category\", \"Wrappers\")]", code);
            Assert.DoesNotContain("_SpecSyncWrapper_", code);
        }

        [Fact]
        public void A_feature_without_an_outline_gets_no_wrapper_and_no_helpers()
        {
            var code = Generate("xunit", EnabledConfig, "Feature: Calculator\n\nScenario: Add zero\n    Given the numbers 7 and 0\n");

            // With no outline, no SpecSync text of any kind is expected in the code.
            Assert.DoesNotContain("SpecSync", code);
            Assert.DoesNotContain("RunExample", code);
        }

        /// <summary>
        /// The rows cover a missing config file, a configuration without projectUrl, and the
        /// unsupported provider "mstest4". Each problem is expected as an #error directive, while
        /// Generate still asserts success.
        /// </summary>
        [Theory]
        [InlineData(null, "xunit", "SpecSync plugin error: Unable to load SpecSync configuration: The specified config file")]
        [InlineData("""{ "synchronization": { "automation": { "enabled": true } } }""", "xunit", "SpecSync plugin error: Unable to load SpecSync configuration: 'projectUrl' must be specified")]
        [InlineData(EnabledConfig, "mstest4", "SpecSync plugin error: Incompatible Reqnroll unit test provider found: 'mstest4'. Supported providers: xUnit, MsTest, NUnit")]
        public void A_configuration_or_provider_problem_becomes_an_error_directive_in_the_generated_class(string specSyncJson, string provider, string expectedError)
        {
            var code = Generate(provider, specSyncJson);

            // Exactly one line may start with #error.
            var errorLine = Assert.Single(code.Split('\n'), l => l.TrimStart().StartsWith("#error"));
            Assert.StartsWith("#error " + expectedError, errorLine.Trim());
            Assert.DoesNotContain("RunExample", code);
        }

        [Theory]
        [InlineData("""{ "remote": { "projectUrl": "https://dev.azure.com/org/p" } }""", "'synchronization/automation/enabled' is not set to true")]
        [InlineData("""{ "remote": { "projectUrl": "https://dev.azure.com/org/p" }, "synchronization": { "automation": { "enabled": true, "testExecutionStrategy": "assemblyBasedExecution" } } }""", "'synchronization/automation/testExecutionStrategy' is not set to 'testSuiteBasedExecutionWithScenarioOutlineWrappers'")]
        [InlineData("""{ "remote": { "projectUrl": "https://dev.azure.com/org/p" }, "synchronization": { "automation": { "enabled": true, "testExecutionStrategy": "testSuiteBasedExecutionWithScenarioOutlineWrappers" } }, "reqnroll": { "scenarioOutlineAutomationWrappers": "useTestCaseData" } }""", "'reqnroll/scenarioOutlineAutomationWrappers' is set to 'useTestCaseData'")]
        public void An_opt_out_warns_on_the_console_and_leaves_generation_unchanged(string specSyncJson, string expectedWarning)
        {
            var console = new StringWriter();
            var originalOut = Console.Out;
            // Console.Out is process-wide, so it is restored in finally even when generation
            // fails.
            Console.SetOut(console);
            string code;
            try
            {
                code = Generate("xunit", specSyncJson);
            }
            finally
            {
                Console.SetOut(originalOut);
            }

            // The warning names the setting that opts out, and the generated code is expected to
            // be Reqnroll's normal output, with the outline method but no SpecSync code.
            Assert.Contains("Warning: The SpecSync configuration " + expectedWarning + ", so the SpecSync plugin is ignored.", console.ToString());
            Assert.DoesNotContain("SpecSync", code);
            Assert.DoesNotContain("RunExample", code);
            Assert.Contains("public async global::System.Threading.Tasks.Task AddTwoNumbers(", code);
        }
    }
}
