/*
 * Tests the printing helpers of JsonNetConfigDeserializer. GetConfigurationString serializes a
 * loaded configuration as indented JSON, drops null settings, and masks the user and password on
 * request. GetFormattedJson indents valid JSON and returns text that does not parse unchanged,
 * apart from masking.
 */
using SpecSync.Configuration;
using Xunit;

namespace SpecSync.Tests
{
    public class ConfigurationPrintingTests
    {
        [Fact]
        public void GetConfigurationString_prints_indented_json_without_nulls_and_masks_credentials_on_request()
        {
            var file = TestFiles.Write(TestFiles.NewFolder(), "specsync.json", """
                { "remote": { "projectUrl": "https://dev.azure.com/org/p", "user": "me@example.org", "password": "secret" } }
                """);
            var config = new SpecSyncConfigurationLoader().Load(file);

            var masked = JsonNetConfigDeserializer.GetConfigurationString(config, maskSensitiveData: true);
            var plain = JsonNetConfigDeserializer.GetConfigurationString(config, maskSensitiveData: false);

            Assert.Contains("\"projectUrl\": \"https://dev.azure.com/org/p\"", masked);
            Assert.Contains("\"user\": \"****\"", masked);
            Assert.Contains("\"password\": \"****\"", masked);
            Assert.DoesNotContain("secret", masked);
            Assert.DoesNotContain("me@example.org", masked);
            // configurationKey is absent because it is null, and null settings are left out.
            Assert.DoesNotContain("configurationKey", masked);
            Assert.DoesNotContain(": null", masked);
            Assert.Contains("\"password\": \"secret\"", plain);
            // outputLevel was not in the file but is printed, so defaults appear in the output.
            Assert.Contains("\"outputLevel\": \"normal\"", plain);
        }

        [Fact]
        public void GetFormattedJson_indents_json_and_returns_other_text_as_it_is_but_masked()
        {
            var deserializer = new JsonNetConfigDeserializer();

            // Indentation is two spaces, and line breaks follow the platform, hence the Replace.
            Assert.Equal("{\n  \"a\": 1\n}".Replace("\n", System.Environment.NewLine), deserializer.GetFormattedJson("""{"a":1}""", maskSensitiveData: false));
            // Masking still applies when the text is not valid JSON: the value after "password"
            // becomes four stars, and the rest is kept.
            Assert.Equal("""{ "password": "****", broken""", deserializer.GetFormattedJson("""{ "password": "p4ss", broken""", maskSensitiveData: true));
            Assert.Equal("""{ "password": "p4ss", broken""", deserializer.GetFormattedJson("""{ "password": "p4ss", broken""", maskSensitiveData: false));
        }
    }
}
