/*
 * Describes where test results are read from. The obsolete single-file and file-list settings sit
 * beside the Sources list that replaces them. CheckConfiguration only turns a null Sources into an
 * empty list, and the loader fills in each source's BaseFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SpecSync.Configuration
{
    public class TestResultSource
    {
        public string Value { get; set; }

        public string BaseFolder { get; set; }

        /// <summary>
        /// A null Value gives null. A missing BaseFolder falls back to ".", which GetFullPath
        /// resolves against the current directory, and a rooted Value ignores the base entirely.
        /// </summary>
        public string AsPath()
        {
            if (Value == null)
                return null;

            return Path.GetFullPath(Path.Combine(BaseFolder ?? ".", Value));
        }
    }

    public class TestResultConfiguration
    {
        [Obsolete("Use 'publishTestResults/testResults/sources'")]
        public string FilePath { get; set; }

        [Obsolete("Use 'publishTestResults/testResults/sources'")]
        public List<string> Files { get; set; }

        [Obsolete("Use 'publishTestResults/testResults/resultFormat'")]
        public string FileFormat { get; set; }

        public string ResultFormat { get; set; } = TestResultFileFormat.TrxDefault;

        public string[] AttachedFiles { get; set; } = Array.Empty<string>();

        public List<TestResultSource> Sources { get; set; } = new List<TestResultSource>();

        /// <summary>
        /// Case-insensitive, and the unset "Trx (default)" value also counts as Trx; it throws if
        /// the argument is null.
        /// </summary>
        public bool IsResultFormat(string resultFormat) => resultFormat.Equals(this.ResultFormat, StringComparison.InvariantCultureIgnoreCase) ||
            (this.ResultFormat == TestResultFileFormat.TrxDefault && resultFormat.Equals(TestResultFileFormat.Trx, StringComparison.InvariantCultureIgnoreCase));

        private void FixEmptyContainers()
        {
            if (Sources == null) Sources = new List<TestResultSource>();
        }

        public void CheckConfiguration()
        {
            FixEmptyContainers();
        }
    }
}
