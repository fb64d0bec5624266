using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace SpecSync.Configuration
{
    /// <summary>
    /// Loads configuration JSON onto an existing object with Json.NET, so properties missing from
    /// the JSON keep their current values.
    /// </summary>
    public class JsonNetConfigDeserializer : IConfigDeserializer
    {
        public void DeserializeTo(string jsonString, SpecSyncConfiguration configuration, bool strictValidation)
        {
            JsonConvert.PopulateObject(jsonString, configuration, GetJsonDeserializerSettings(strictValidation));
        }

        /// <summary>
        /// Pretty-prints for display. Unparsable input is returned unchanged (still masked if
        /// requested) rather than failing.
        /// </summary>
        public string GetFormattedJson(string jsonString, bool maskSensitiveData)
        {
            string? formattedJsonString;
            try
            {
                using var reader = new JsonTextReader(new StringReader(jsonString));
                var token = JToken.Load(reader);
                formattedJsonString = token.ToString(Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception)
            {
                formattedJsonString = jsonString;
            }

            if (maskSensitiveData)
            {
                formattedJsonString = MaskSensitiveData(formattedJsonString);
            }

            return formattedJsonString;
        }

        /// <summary>
        /// Masks only quoted "user"/"password" keys with quoted values; the lazy match stops at the
        /// first quote, so an escaped quote inside a value leaves the rest of that value visible.
        /// </summary>
        private static string MaskSensitiveData(string jsonString)
        {
            // To mask sensitive data, we cannot simply delete the lines that contain password, as the file has to be in a valid JSON format.
            // So, we need to replace it with some dummy value.
            // We cannot simply use a property name based filter (user, password, etc), as some hierarchies and configurations may contain a 'user' field name. 
            // Therefore, we pass this modified configuration to a function that can handle some well-known structures.
            return Regex.Replace(jsonString, "(?<before>[\"'](user|password)[\"']\\s*\\:\\s*[\"'])(?<value>.*?)(?<after>[\"'])", m => $"{m.Groups["before"].Value}****{m.Groups["after"].Value}");
        }

        private static JsonSerializerSettings GetJsonCommonSerializerSettings()
        {
            var settings = new JsonSerializerSettings();
            var contractResolver = new CamelCasePropertyNamesContractResolver();
            // Dictionary keys such as field names and plugin parameters keep their case; only
            // property names become camelCase.
            contractResolver.NamingStrategy.ProcessDictionaryKeys = false;
            settings.ContractResolver = contractResolver;
            settings.Converters = new List<JsonConverter>
            {
                new StringEnumConverter { NamingStrategy = new CamelCaseNamingStrategy() }
            };
            return settings;
        }

        private static JsonSerializerSettings GetJsonSerializerSettings(bool indented)
        {
            var settings = GetJsonCommonSerializerSettings();
            settings.Formatting = indented ? Formatting.Indented : Formatting.None;
            // Output omits null settings to keep printed configurations short.
            settings.NullValueHandling = NullValueHandling.Ignore;
            return settings;
        }

        private static JsonSerializerSettings GetJsonDeserializerSettings(bool strictValidation)
        {
            var settings = GetJsonCommonSerializerSettings();
            // Explicit JSON nulls are assigned, so "key": null clears a default value while
            // loading.
            settings.NullValueHandling = NullValueHandling.Include;
            settings.Converters.Add(new CompatibilityVersionReader());

            if (strictValidation)
            {
                // Strict mode rejects trailing content and unknown properties.
                settings.CheckAdditionalContent = true;
                settings.MissingMemberHandling = MissingMemberHandling.Error;
                settings.Error = (_, args) =>
                {
                    // Workaround for fixing active bug, where the reserved JSON properties starting with '$' are not properly supported when strict validation is used.
                    // See: https://github.com/JamesNK/Newtonsoft.Json/issues/2311
                    if (args.ErrorContext.Path.Contains("$schema"))
                    {
                        // Only errors whose path contains "$schema" are suppressed; all other
                        // strict errors still throw.
                        args.ErrorContext.Handled = true;
                    }
                };
            }

            return settings;
        }

        /// <summary>
        /// Workaround for parsing versions with a single component
        /// </summary>
        class CompatibilityVersionReader : JsonConverter<Version>
        {
            public override void WriteJson(JsonWriter writer, Version? value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override Version? ReadJson(JsonReader reader, Type objectType, Version? existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Non-string tokens and empty strings give null instead of an error.
                if (reader.Value is not string versionString || string.IsNullOrEmpty(versionString))
                {
                    return null;
                }

                // Version needs to have at least two components
                if (!versionString.Contains("."))
                {
                    // Version needs at least two parts, so "3" becomes "3.0". Other malformed
                    // strings still throw from the constructor.
                    versionString += ".0";
                }

                return new Version(versionString);
            }
        }

        /// <summary>
        /// Serializes the effective configuration as indented JSON without nulls, optionally
        /// masking credentials.
        /// </summary>
        public static string GetConfigurationString(SpecSyncConfiguration configuration, bool maskSensitiveData)
        {
            var jsonString = JsonConvert.SerializeObject(configuration, GetJsonSerializerSettings(true));
            if (maskSensitiveData)
            {
                jsonString = MaskSensitiveData(jsonString);
            }
            return jsonString;
        }
    }
}
