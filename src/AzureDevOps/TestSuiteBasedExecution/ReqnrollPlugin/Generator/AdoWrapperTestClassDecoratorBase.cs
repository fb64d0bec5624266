/*
 * Generates an extra test method that stands in for each scenario outline of a feature, and plugs
 * into the Reqnroll generator as both a class decorator and a method decorator. DecorateFrom goes
 * through the feature's outlines and hands each one to the subclass through
 * DecorateScenarioOutline. If at least one wrapper was added, it calls OnMethodsAdded once for the
 * class, so the class gets its shared helper members only once. Subclasses can build their
 * wrappers with CreateMtmWrapperTestMethod and report problems with GenerateError.
 */
using System.CodeDom;
using System.Linq;
using System.Runtime.CompilerServices;
using Reqnroll.Generator;
using Reqnroll.Generator.CodeDom;
using Reqnroll.Generator.UnitTestConverter;
using Reqnroll.Parser;
using Reqnroll.Tracing;

namespace SpecSync.AzureDevOps.TestSuiteBasedExecution.ReqnrollPlugin.Generator
{
    public abstract class AdoWrapperTestClassDecoratorBase : ITestClassDecorator, ITestMethodDecorator
    {
        protected readonly CodeDomHelper _codeDomHelper;
        protected readonly ReqnrollPluginConfiguration _config;
        protected readonly UnitTestDecoratorDetails _decoratorDetails;

        protected AdoWrapperTestClassDecoratorBase(CodeDomHelper codeDomHelper, ReqnrollPluginConfiguration config, UnitTestDecoratorDetails decoratorDetails)
        {
            _codeDomHelper = codeDomHelper;
            _config = config;
            _decoratorDetails = decoratorDetails;
        }

        public virtual bool CanDecorateFrom(TestClassGenerationContext generationContext)
        {
            // Classes whose feature has no scenario outline are left alone, because they have
            // nothing to wrap.
            return generationContext.Feature.ScenarioDefinitions.OfType<ScenarioOutline>().Any();
        }

        public virtual void DecorateFrom(TestClassGenerationContext generationContext)
        {
            bool methodsAdded = false;
            foreach (var scenarioOutline in generationContext.Feature.ScenarioDefinitions.OfType<ScenarioOutline>())
            {
                var scenarioOutlineMethodName = scenarioOutline.Name.ToIdentifier();
                // Every outline is visited even after one returns false, so a single outline that
                // is skipped does not stop the others from being wrapped.
                if (DecorateScenarioOutline(scenarioOutline, generationContext, scenarioOutlineMethodName))
                {
                    methodsAdded = true;
                }
            }

            if (methodsAdded)
            {
                OnMethodsAdded(generationContext);
            }
        }

        protected abstract bool DecorateScenarioOutline(ScenarioOutline scenarioOutline, TestClassGenerationContext generationContext, string scenarioOutlineMethodName);

        protected void GenerateError(TestClassGenerationContext generationContext, string message)
        {
            // Inserting at index 0 places the error statement at the top of the generated class,
            // ahead of every other member.
            generationContext.TestClass.Members.Insert(0, new CodeSnippetTypeMember(_codeDomHelper.GetErrorStatementString(message)));
        }

        protected abstract void OnMethodsAdded(TestClassGenerationContext generationContext);

        /// <summary>
        /// The method is added to the class before it is given a name and attributes; because the
        /// same object is changed afterwards, the member in the class still ends up fully set. With
        /// a prefix "W" and a method name "AddNumbers", the wrapper is named "WAddNumbers".
        /// </summary>
        protected virtual CodeMemberMethod CreateMtmWrapperTestMethod(ScenarioOutline scenarioOutline, TestClassGenerationContext generationContext, string scenarioOutlineMethodName)
        {
            var wrapperMethod = new CodeMemberMethod();
            generationContext.TestClass.Members.Add(wrapperMethod);
            wrapperMethod.Name = _config.WrapperMethodPrefix + scenarioOutlineMethodName;
            wrapperMethod.Attributes = MemberAttributes.Public;

            _codeDomHelper.MarkCodeMemberMethodAsAsync(wrapperMethod);

            _decoratorDetails.DecorateAsTest(scenarioOutline, wrapperMethod, _codeDomHelper, _config.WrapperMethodCategory);

            return wrapperMethod;
        }
        /// <summary>
        /// The method decorator side does nothing by default, so only subclasses that override this
        /// take part in decorating test methods.
        /// </summary>
        public virtual bool CanDecorateFrom(TestClassGenerationContext generationContext, CodeMemberMethod testMethod)
        {
            return false;
        }

        public virtual void DecorateFrom(TestClassGenerationContext generationContext, CodeMemberMethod testMethod)
        {
        }

        public int Priority { get; } = 1;
    }
}
