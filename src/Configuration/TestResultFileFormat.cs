/*
 * Holds string constants naming test result file formats. Every constant except TrxDefault gets
 * its own member name as its value through nameof, so CucumberJson, for example, is the text
 * CucumberJson.
 */
namespace SpecSync.Configuration
{
    public static class TestResultFileFormat
    {
        /// <summary>
        /// Its value, Trx (default), contains a space and parentheses, so it differs from Trx and
        /// the two don't compare equal as strings.
        /// </summary>
        public const string TrxDefault = "Trx (default)";
        public const string Trx = nameof(Trx);
        public const string HiptestJson = nameof(HiptestJson);
        public const string PythonBehaveXml = nameof(PythonBehaveXml);
        public const string PyTestBddXml = nameof(PyTestBddXml);
        public const string CucumberJavaJUnitXml = nameof(CucumberJavaJUnitXml);
        public const string SpecFlowNUnitXml = nameof(SpecFlowNUnitXml);
        public const string SpecFlowNUnit2Xml = nameof(SpecFlowNUnit2Xml);
        public const string ReqnrollNUnitXml = nameof(ReqnrollNUnitXml);
        public const string ReqnrollNUnit2Xml = nameof(ReqnrollNUnit2Xml);
        public const string CypressCucumberJson = nameof(CypressCucumberJson);
        public const string CucumberJson = nameof(CucumberJson);
        public const string CucumberJsJson = nameof(CucumberJsJson);
        public const string CucumberJsJUnitXml = nameof(CucumberJsJUnitXml);
        public const string JestCucumberXml = nameof(JestCucumberXml);
        public const string CucumberJavaSurefireXml = nameof(CucumberJavaSurefireXml);
        public const string CucumberMessagesNdjson = nameof(CucumberMessagesNdjson);
    }
}
