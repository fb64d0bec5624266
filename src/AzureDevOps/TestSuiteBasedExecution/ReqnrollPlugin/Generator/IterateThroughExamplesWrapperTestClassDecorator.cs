/*
 * Turns each scenario outline into one async wrapper test that runs every example row in order,
 * using the outline's generated test method for each row. Each row runs through a RunExample
 * helper added to the class by OnMethodsAdded. The helper collects failures in a list, and once
 * all rows have run the wrapper throws an AggregateException if that list is not empty. The invoke
 * snippet for each row is kept in _invokedMethods under the outline's method name. When the method
 * decorator side later finds that the generated outline method has more parameters than expected,
 * it adds null arguments to those snippets. The snippets are changed in place, so the statements
 * already in the wrapper change with them.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Linq;
using System.Runtime.CompilerServices;
using Reqnroll.Generator;
using Reqnroll.Generator.CodeDom;
using Reqnroll.Generator.Generation;
using Reqnroll.Parser;
using Reqnroll.Tracing;

namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public class IterateThroughExamplesWrapperTestClassDecorator : AdoWrapperTestClassDecoratorBase
    {
        private readonly Reqnroll.Generator.Configuration.ReqnrollProjectConfiguration _reqnrollProjectConfiguration;

        public IterateThroughExamplesWrapperTestClassDecorator(CodeDomHelper codeDomHelper, ReqnrollPluginConfiguration config, UnitTestDecoratorDetails decoratorDetails, Reqnroll.Generator.Configuration.ReqnrollProjectConfiguration reqnrollProjectConfiguration) : base(codeDomHelper, config, decoratorDetails)
        {
            this._reqnrollProjectConfiguration = reqnrollProjectConfiguration;
            // This has to be filled before any decorating starts, because DecorateScenarioOutline
            // and the method decorator's DecorateFrom both read and write it.
            _invokedMethods = new Dictionary<string, InvokedMethodInformation>();
        }

        /// <summary>
        /// These are delegate targets in the wrapper that run the class's test initialize and
        /// cleanup between examples. They are virtual so that a subclass can point them at other
        /// method names.
        /// </summary>
        protected virtual string TestClassInitializeMethodName                        
        {
            get
            {
                return GeneratorConstants.TEST_INITIALIZE_NAME;
            }
        }

        protected virtual string TestClassCleanupMethodName
        {
            get
            {
                return GeneratorConstants.TEST_CLEANUP_NAME;
            }
            
        }

        protected override bool DecorateScenarioOutline(ScenarioOutline scenarioOutline, TestClassGenerationContext generationContext, string scenarioOutlineMethodName)
        {
            // Errors are collected in a local list instead of being thrown, so a failing row does
            // not stop the remaining rows from running.
            var testMethod = CreateMtmWrapperTestMethod(scenarioOutline, generationContext, scenarioOutlineMethodName);
            testMethod.Statements.Add(new CodeVariableDeclarationStatement(typeof(List<Exception>), "errors", new CodeObjectCreateExpression(typeof(List<Exception>))));
            var errors = new CodeVariableReferenceExpression("errors");
            var initialize = new CodeDelegateCreateExpression(new CodeTypeReference(typeof(Func<System.Threading.Tasks.Task>)), new CodeThisReferenceExpression(), TestClassInitializeMethodName);
            var cleanup = new CodeDelegateCreateExpression(new CodeTypeReference(typeof(Func<System.Threading.Tasks.Task>)), new CodeThisReferenceExpression(), TestClassCleanupMethodName);
            // The header of the first Examples table gives the column list for the rows of every
            // table. The rows of all tables are merged into one sequence, so two tables with 2 and
            // 1 rows give 3 example sets.
            string[] parameters = scenarioOutline.Examples.First().TableHeader.Cells.Select(c => c.Value).ToArray();
            string[][] exampleSets = scenarioOutline.Examples.SelectMany(e => e.TableBody.Select(r => r.Cells.Select(c => c.Value).ToArray())).ToArray();
            // The provider may ask for extra invoke arguments through an optional delegate. If
            // there is no delegate, the count is 0.
            int additionalInvokeParams = _decoratorDetails.GetAdditionalInvokeParams?.Invoke(parameters, _reqnrollProjectConfiguration) ?? 0;
            for (int i = 0; i < exampleSets.Length; i++)
            {
                string[] example = exampleSets[i];
                // For the row (1, 2), paramText is "1, 2", which is the text the helper prints in
                // its "Running Example" and failure lines.
                var paramText = string.Join(", ", parameters.Select((_, index) => example[index]));
                // The first row starts a fresh entry, so an outline of the same name in a class
                // decorated earlier does not leave its already reset counts here.
                if (i == 0 || !_invokedMethods.TryGetValue(scenarioOutlineMethodName, out var invokedMethodInformation))
                {
                    invokedMethodInformation = new InvokedMethodInformation
                    {
                        ParameterCount = parameters.Length + 1,
                        AdditionalInvokeParams = additionalInvokeParams
                    };
                    _invokedMethods[scenarioOutlineMethodName] = invokedMethodInformation;
                }
                
                var exampleRunCreateExpression = GetExampleRunCreateExpression(i, exampleSets, scenarioOutlineMethodName, out var invokeExpression);
                // The snippet object is kept here as well as in the wrapper's statements, so that
                // changing it later also changes the generated call.
                invokedMethodInformation.InvokeExpression.Add(invokeExpression);
                var invokeExpr = new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "RunExample",
                    new[] { exampleRunCreateExpression,
                        i!=0 ? initialize :  new CodePrimitiveExpression(null),
                        i!=exampleSets.Length-1 ? cleanup :  new CodePrimitiveExpression(null),
                        new CodePrimitiveExpression(paramText),
                        errors });
                testMethod.Statements.Add(_codeDomHelper.MarkCodeMethodInvokeExpressionAsAwait(invokeExpr));
            }

            // The exception is thrown only after every row has run, and it carries all the row
            // failures together.
            testMethod.Statements.Add(
                new CodeConditionStatement(
                    new CodeBinaryOperatorExpression(
                        new CodePropertyReferenceExpression(errors, "Count"),
                        CodeBinaryOperatorType.GreaterThan,
                        new CodePrimitiveExpression(0)),
                    new CodeThrowExceptionStatement(new CodeObjectCreateExpression(typeof(AggregateException), errors))));
            return true;
        }

        private CodeExpression GetExampleRunCreateExpression(int exampleIndex, string[][] examples, string scenarioOutlineMethodName, out CodeSnippetExpression invokeExpression)
        {
            // For the row (1, 2) and the method "AddNumbers", this builds "() =>
            // this.AddNumbers(@"1", @"2", new string[0])". The last comma in that text is what the
            // method decorator later uses to place any extra null arguments.
            var snippetExpression = $"() => this.{scenarioOutlineMethodName}({String.Join(", ", examples[exampleIndex].Select(ToCSharpString))}, new string[0])";
            invokeExpression = new CodeSnippetExpression(snippetExpression);
            return new CodeObjectCreateExpression(typeof(Func<System.Threading.Tasks.Task>), invokeExpression);
        }

        private string GetAdditionalParams(int additionalInvokeParams)
        {
            // This returns one ", null" for each missing argument, so a count of 2 gives ", null,
            // null" and a count of 0 gives an empty string.
            return string.Join("", Enumerable.Range(0, additionalInvokeParams).Select(_ => ", null"));
        }

        private string ToCSharpString(string arg)
        {
            // The value is written as a verbatim literal, with embedded quotes doubled, so a"b
            // becomes @"a""b" and backslashes stay as they are.
            return "@\"" + arg.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Only the named placeholders are replaced. The {0} and {1} markers are left in place for
        /// the format calls in the generated code. The second overload runs one example and returns
        /// the wrapped exception, or null if the example passed. Because cleanup is in a finally
        /// block, it still runs when the example itself throws.
        /// </summary>
        protected override void OnMethodsAdded(TestClassGenerationContext generationContext)
        {
            const string template = @"
        private async System.Threading.Tasks.Task RunExample(System.Func<System.Threading.Tasks.Task> exampleRunner, System.Func<System.Threading.Tasks.Task> initialize, System.Func<System.Threading.Tasks.Task> cleanup, string paramsText, System.Collections.Generic.List<System.Exception> result)
        {
            var ex = await RunExample(exampleRunner, initialize, cleanup, paramsText);
            if (ex != null)
                result.Add(ex);
        }

        private async System.Threading.Tasks.Task<System.Exception> RunExample(System.Func<System.Threading.Tasks.Task> exampleRunner, System.Func<System.Threading.Tasks.Task> initialize, System.Func<System.Threading.Tasks.Task> cleanup, string paramsText)
        {
            {OutputWriteLineMethod}(""----------------"");
            {OutputWriteLineMethod}(""Running Example: ({0})"", paramsText);
            try
            {
                if (initialize != null)
                    await initialize();
                try
                {
                    await exampleRunner();
                }
                finally
                {
                    if (cleanup != null)
                        await cleanup();
                }
                {OutputWriteLineMethod}(""Example passed"");
                return null;
            }
            catch (System.Exception ex)
            {
                {OutputWriteLineMethod}(""Example ({0}) failed: {1}"", paramsText, ex);
                return new {AssertFailedException}(string.Format(""Example ({0}) failed: {1}"", paramsText, ex.Message), ex);
            }
        }
";
            // The names of the exception type and the output method come from the unit test
            // provider's details, so the same template works for every supported provider.
            var code = template
                .Replace("{AssertFailedException}", _decoratorDetails.AssertFailedException)
                .Replace("{OutputWriteLineMethod}", _decoratorDetails.OutputWriteLineMethod);
            generationContext.TestClass.Members.Add(new CodeSnippetTypeMember(code));
        }

        /// <summary>
        /// One shared instance per decorator. Entries persist across classes decorated by the same
        /// instance, keyed only by method name, until an outline of the same name replaces them.
        /// </summary>
        private readonly Dictionary<string, InvokedMethodInformation> _invokedMethods;

        /// <summary>
        /// This holds the expected parameter count, the invoke snippets for every row, and the
        /// extra arguments still owed for one outline method.
        /// </summary>
        private class InvokedMethodInformation
        {
            public int ParameterCount { get; set; }
            public List<CodeSnippetExpression> InvokeExpression { get; } = new List<CodeSnippetExpression>();
            public int AdditionalInvokeParams { get; set; }
        }

        /// <summary>
        /// This accepts every test method, because the following DecorateFrom looks through the
        /// whole class rather than just the method it is given.
        /// </summary>
        public override bool CanDecorateFrom(TestClassGenerationContext generationContext, CodeMemberMethod testMethod)
        {
            return true;
        }

        public override void DecorateFrom(TestClassGenerationContext generationContext, CodeMemberMethod testMethod)
        {
            // Only methods that have an entry in _invokedMethods are kept, and only those whose
            // parameter count, leaving out any parameter named "notUsed6248", differs from the
            // expected count or that still owe extra arguments. Methods that have already been
            // adjusted drop out here on later calls.
            var testMethods = generationContext.TestClass.Members.OfType<CodeMemberMethod>()
                .Select(m => new
                {
                    ParameterCount = m.Parameters.OfType<CodeParameterDeclarationExpression>().Count(p => p.Name != "notUsed6248"),
                    InvokedMethod = _invokedMethods.TryGetValue(m.Name, out var invokedMethod) ? invokedMethod : null
                })
                .Where(m => m.InvokedMethod != null)
                .Where(m => m.ParameterCount != m.InvokedMethod.ParameterCount || m.InvokedMethod.AdditionalInvokeParams > 0)
                .ToArray();

            foreach (var testMethodInfo in testMethods)
            {
                // If the generated method has 4 parameters and 3 were expected, one ", null" goes
                // in front of the last argument. A snippet ending in "@"2", new string[0])" then
                // becomes "@"2", null, new string[0])". If the method has fewer parameters than
                // expected, nothing is changed.
                var paramDifferences = testMethodInfo.ParameterCount - testMethodInfo.InvokedMethod.ParameterCount;
                if (paramDifferences == 0 && testMethodInfo.InvokedMethod.AdditionalInvokeParams > 0)
                {
                    paramDifferences = testMethodInfo.InvokedMethod.AdditionalInvokeParams;
                }
                if (paramDifferences > 0)
                {
                    var additionalParams = GetAdditionalParams(paramDifferences);
                    foreach (var invokeExpression in testMethodInfo.InvokedMethod.InvokeExpression)
                    {
                        var lastIndexOf = invokeExpression.Value.LastIndexOf(',');
                        if (lastIndexOf != -1)
                        {
                            var beforeLastParam = invokeExpression.Value.Substring(0, lastIndexOf);
                            var lastParam = invokeExpression.Value.Substring(lastIndexOf+1);
                            invokeExpression.Value = beforeLastParam + additionalParams + "," + lastParam;
                        }
                    }
                    // Setting the expected count to the real count and clearing the extra
                    // arguments marks the entry as done, so the next call does not add the nulls a
                    // second time.
                    testMethodInfo.InvokedMethod.ParameterCount = testMethodInfo.ParameterCount;
                    testMethodInfo.InvokedMethod.AdditionalInvokeParams = 0;
                }
            }
        }
    }
}
