/*
 * Holds one configuration warning: its code, its message and, optionally, the file path and
 * formatted JSON it refers to.
 */
namespace SpecSync.Configuration
{
    public class ConfigurationWarning
    {
        public ConfigurationWarningCode WarningCode { get; set; }
        public string Message { get; set; } = null!;
        public string? FilePath { get; set; } = null;

        public string? FormattedJsonString { get; set; }

        /// <summary>
        /// True only for codes ordered after LastUnspecifiedWarningCode in the enum. Unspecified
        /// and every code up to that marker count as unspecified.
        /// </summary>
        public bool HasSpecifiedWarningCode => WarningCode > ConfigurationWarningCode.LastUnspecifiedWarningCode;

        public ConfigurationWarning()
        {
        }

        public ConfigurationWarning(ConfigurationWarningCode warningCode, string message, string? filePath = null, string? formattedJsonString = null)
        {
            WarningCode = warningCode;
            Message = message;
            FilePath = filePath;
            FormattedJsonString = formattedJsonString;
        }

        public ConfigurationWarning(string message, string? filePath = null, string? formattedJsonString = null)
            : this(ConfigurationWarningCode.Unspecified, message, filePath, formattedJsonString)
        {
        }
    }
}
