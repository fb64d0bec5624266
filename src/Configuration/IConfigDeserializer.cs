/*
 * Declares filling an existing configuration object from JSON text and formatting JSON, optionally
 * masking sensitive data.
 */
namespace SpecSync.Configuration
{
    public interface IConfigDeserializer
    {
        void DeserializeTo(string jsonString, SpecSyncConfiguration configuration, bool strictValidation);
        string GetFormattedJson(string jsonString, bool maskSensitiveData);
    }
}
