/*
 * Checks the shared SpecSync helpers against fixed inputs: splitting a project URL into collection
 * URL and project name, picking a test case id out of scenario tags under a given configuration,
 * and reading Scenario Outline parameters. Each test builds its own configuration, either with the
 * defaults or from JSON through the Config helper, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Gherkin.Ast;
using Reqnroll.Parser;
using SpecSync.Configuration;
using SpecSync.Shared;
using Xunit;

namespace SpecSync.Tests
{
    public class SharedSpecSyncServicesTests
    {
        /// <summary>
        /// The project name is the last path segment, URL-decoded, so "My%20Project" becomes "My
        /// Project". The collection URL is everything before that segment, and the second case
        /// shows that a trailing slash is dropped first.
        /// </summary>
        [Theory]
        [InlineData("https://dev.azure.com/org/My%20Project", "https://dev.azure.com/org", "My Project")]
        [InlineData("https://tfs.example.org/tfs/DefaultCollection/Shop/", "https://tfs.example.org/tfs/DefaultCollection", "Shop")]
        public void ParseTfsProjectUrl_splits_collection_url_and_decoded_project_name(string url, string expectedCollection, string expectedProject)
        {
            SharedSpecSyncServices.ParseTfsProjectUrl(url, out var collectionUrl, out var projectName);

            Assert.Equal(expectedCollection, collectionUrl);
            Assert.Equal(expectedProject, projectName);
        }

        /// <summary>
        /// A URL with a "_git" segment is refused with a message naming a Git repository URL, and a
        /// bare "Shop" with no slash cannot be split at all.
        /// </summary>
        [Theory]
        [InlineData("https://dev.azure.com/org/Shop/_git/web", "Git repository URL")]
        [InlineData("Shop", "Unable to parse")]
        public void ParseTfsProjectUrl_refuses_a_repository_url_and_a_url_without_slash(string url, string expectedMessage)
        {
            var ex = Assert.Throws<InvalidOperationException>(() => SharedSpecSyncServices.ParseTfsProjectUrl(url, out _, out _));
            Assert.Contains(expectedMessage, ex.Message);
        }

        /// <summary>
        /// The JSON is read with strict validation, so the settings a test writes go through the
        /// same checks as a real configuration file.
        /// </summary>
        private static SpecSyncConfiguration Config(string json)
        {
            var config = new SpecSyncConfiguration();
            new JsonNetConfigDeserializer().DeserializeTo(json, config, strictValidation: true);
            return config;
        }

        [Fact]
        public void FindTestCaseIdFromTags_prefers_the_branch_tag_to_the_test_case_tag()
        {
            var config = Config("""{ "customizations": { "branchTag": { "enabled": true, "prefix": "tc.feature" } } }""");
            var location = new Location(1, 1);
            var tags = new[] { new Tag(location, "@tc:12"), new Tag(location, "@tc.feature:34") };

            var id = SharedSpecSyncServices.FindTestCaseIdFromTags(tags, config);

            Assert.Equal(new KeyValuePair<string, string>("tc.feature", "34"), id);
            Assert.Equal(new KeyValuePair<string, string>("tc", "12"), SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { tags[0] }, config));
        }

        /// <summary>
        /// A tag matches only as prefix, then one configured separator, then the id with nothing
        /// after it. "id=9" uses no listed separator, "id:9!" has trailing text, "xid:9" has extra
        /// text in front, and "tc:9" uses a prefix that is not configured here. With "." as the
        /// only separator, "idx4" does not match, so the dot is taken literally rather than as any
        /// character.
        /// </summary>
        [Fact]
        public void FindTestCaseIdFromTags_matches_the_whole_tag_with_any_configured_separator()
        {
            var config = Config("""{ "synchronization": { "testCaseTagPrefix": "id", "tagPrefixSeparators": [ ":", "#" ] } }""");

            Assert.Equal("7", SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { "smoke", "id#7" }, config)?.Value);
            Assert.Equal("8", SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { "id:8" }, config)?.Value);
            Assert.Null(SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { "id=9", "id:9!", "xid:9", "tc:9" }, config));
            var dotSeparated = Config("""{ "synchronization": { "testCaseTagPrefix": "id", "tagPrefixSeparators": [ "." ] } }""");
            Assert.Equal("5", SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { "idx4", "id.5" }, dotSeparated)?.Value);
        }

        /// <summary>
        /// Under the default configuration the prefix is "tc". When several tags match, the
        /// callback gets the prefix and every id in tag order, and the first id is returned. A
        /// single match never calls the callback.
        /// </summary>
        [Fact]
        public void FindTestCaseIdFromTags_reports_duplicates_to_the_callback_and_returns_the_first()
        {
            var config = new SpecSyncConfiguration();
            var reported = new List<(string, string[])>();

            var id = SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { "tc:1", "other", "tc:2" }, config, (prefix, ids) => reported.Add((prefix, ids)));

            Assert.Equal("1", id?.Value);
            var (reportedPrefix, reportedIds) = Assert.Single(reported);
            Assert.Equal("tc", reportedPrefix);
            Assert.Equal(new[] { "1", "2" }, reportedIds);
            SharedSpecSyncServices.FindTestCaseIdFromTags(new[] { "tc:3" }, config, (_, _) => reported.Add(default));
            Assert.Single(reported);
        }

        /// <summary>
        /// The outline has two Examples blocks. Parameters are taken from the first header, and
        /// each gets a camel-case name, so "item count" becomes "itemCount".
        /// </summary>
        [Fact]
        public void Outline_parameters_come_from_the_first_examples_header_with_camel_case_identifiers()
        {
            var document = new ReqnrollGherkinParser(new CultureInfo("en-US")).Parse(new StringReader("""
                Feature: Basket

                Scenario Outline: Add items
                    Given the basket has <item count> of <product name>

                Examples:
                    | item count | product name |
                    | 1          | apple        |

                Examples: more
                    | item count | product name |
                    | 2          | pear         |
                """), new ReqnrollDocumentLocation("basket.feature"));
            var outline = document.ReqnrollFeature.ScenarioDefinitions.OfType<ScenarioOutline>().Single();

            Assert.Equal(new[] { "item count", "product name" }, SharedSpecSyncServices.GetParams(outline));
            var expected = new Dictionary<string, string> { ["item count"] = "itemCount", ["product name"] = "productName" };
            Assert.Equal(expected, SharedSpecSyncServices.CreateParamToIdentifierMapping(outline));
            Assert.Equal(expected, SharedSpecSyncServices.CreateParamToMtmParamNameMapping(outline));
        }
    }
}
