namespace SpecSync.Configuration
{
    /// <summary>
    /// Relink task source. CheckConfiguration does not check the either/or rule described on these
    /// properties.
    /// </summary>
    public class ReLinkConfiguration
    {
        /// <summary>
        /// <para>The clone operation ID used as the filter to download work item versions with connection details.</para>
        /// <para>Either <c>CloneOpId</c> or <c>WorkItemClonesFile</c> must be specified for 'relink' task.</para>
        /// </summary>
        public int? CloneOpId { get; set; } = null!;

        /// <summary>
        /// <para>The link information is gathered from a local file containing work item versions with connection details.</para>
        /// <para>Either <c>CloneOpId</c> or <c>WorkItemClonesFile</c> must be specified for 'relink' task.</para>
        /// </summary>
        public string? WorkItemClonesFile { get; set; } = null!;

        public void CheckConfiguration()
        {
        }
    }
}
