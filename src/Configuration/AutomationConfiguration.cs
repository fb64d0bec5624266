namespace SpecSync.Configuration
{
    /// <summary>
    /// Automation settings. CheckConfiguration currently accepts any combination of values.
    /// </summary>
    public class AutomationConfiguration
    {
        /// <summary>
        /// If <c>false</c>, the automation related tags are ignored.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// The condition to mark the test case automated.
        /// If it is <c>null</c>, (if automation is enabled) it will mark automatable scenarios as automated based on the scenarios last execution status.
        /// </summary>
        public string? Condition { get; set; } = null;
        /// <summary>
        /// The value of the automated test type field.
        /// If it is <c>null</c>, the system default is used.
        /// </summary>
        public string? AutomatedTestType { get; set; } = null;

        /// <summary>
        /// Defines how scenarios can be executed for refreshing the last execution status.
        /// If it is <c>null</c>, no automatic test execution is performed.
        /// </summary>
        public TestExecutionStrategy? TestExecutionStrategy { get; set; } = null;

        public void CheckConfiguration()
        {

        }
    }
}
