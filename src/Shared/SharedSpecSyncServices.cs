/*
 * Static helpers that split a project URL, find a test case ID among tags, and read scenario
 * outline parameters. Tag lookup builds a regex from a prefix, the separator pattern and an ID
 * group, and tries the branch tag prefix before the test case tag prefix.
 */
using Gherkin.Ast;
using Reqnroll.Parser;
using Reqnroll.Tracing;
using SpecSync.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace SpecSync.Shared
{
    public static class SharedSpecSyncServices
    {
        /// <summary>
        /// Example: a URL ending in "/org/My%20Project/" loses its trailing slash. The part before
        /// the last slash becomes the collection URL, and "My%20Project" is decoded to "My
        /// Project". Input without any slash throws.
        /// </summary>
        public static void ParseTfsProjectUrl(string tfsProjectUrl, out string tfsCollectionUrl, out string projectName)
        {
            var projectUrl = tfsProjectUrl.TrimEnd('/');
            var lastSlashIndex = projectUrl.LastIndexOf('/');
            if (lastSlashIndex < 0)
                throw new InvalidOperationException("Unable to parse Azure DevOps project URL: " + tfsProjectUrl);

            tfsCollectionUrl = projectUrl.Substring(0, lastSlashIndex);
            // A repository URL of the form ".../project/_git/repo" leaves a collection part ending
            // in "/_git", so it is rejected.
            if (tfsCollectionUrl.TrimEnd('/').EndsWith("/_git"))
                throw new InvalidOperationException($"The URL you have provided ('{tfsProjectUrl}') is a Git repository URL. Please specify the project URL instead.");
            projectName = projectUrl.Substring(lastSlashIndex + 1);
            projectName = WebUtility.UrlDecode(projectName);
        }

        public static KeyValuePair<string, string>? FindTestCaseIdFromTags(IEnumerable<Tag> tags, SpecSyncConfiguration config)
        {
            // Gherkin tag names keep their leading "@", which is stripped here.
            return FindTestCaseIdFromTags(tags.Select(t => t.Name.TrimStart('@')), config);
        }

        public static KeyValuePair<string, string>? FindTestCaseIdFromTags(IEnumerable<string> tags, SpecSyncConfiguration config, Action<string, string[]> onDuplicates = null)
        {
            // A disabled branch tag yields null, and that prefix is then skipped. The first prefix
            // that matches wins, so a branch tag beats the normal test case tag.
            var branchTagPrefix = config.Customizations.BranchTag.Enabled ? config.Customizations.BranchTag.Prefix : null;
            var testCaseTagPrefix = config.Synchronization.TestCaseTagPrefix;
            return FindTestCaseIdFromPriorityTags(tags.ToArray(), new[] { branchTagPrefix, testCaseTagPrefix }, onDuplicates, GetTagPrefixSeparatorRe(config));
        }

        private static KeyValuePair<string, string>? FindTestCaseIdFromPriorityTags(string[] tags, string[] prefixes, Action<string, string[]> onDuplicates, string tagPrefixSeparatorRe)
        {
            foreach (var prefix in prefixes.Where(p => p != null))
            {
                var id = FindTestCaseIdFromTags(prefix, tags, onDuplicates, tagPrefixSeparatorRe);
                if (id != null)
                    return new KeyValuePair<string, string>(prefix, id);
            }

            return null;
        }

        /// <summary>
        /// The default ":" has no regex meaning and is returned unchanged. A single custom
        /// separator is escaped, and several separators become an alternation: ":" and "#" give
        /// "(?::|\#)".
        /// </summary>
        internal static string GetTagPrefixSeparatorRe(SpecSyncConfiguration configuration)
        {
            var tagPrefixSeparators = configuration.Synchronization.TagPrefixSeparators;
            if (tagPrefixSeparators.Length == 1 && tagPrefixSeparators[0] == SynchronizationConfiguration.DEFAULT_TAG_PREFIX_SEPARATOR)
                return tagPrefixSeparators[0];
            if (tagPrefixSeparators.Length == 1)
                return Regex.Escape(tagPrefixSeparators[0]);
            return $@"(?:{String.Join("|", tagPrefixSeparators.Select(Regex.Escape))})";
        }

        private static string FindTestCaseIdFromTags(string testCaseTagPrefix, IEnumerable<string> tags, Action<string, string[]> onDuplicates, string tagPrefixSeparatorRe)
        {
            // With prefix "tc" and separator ":", the tag "tc:123" yields "123", while "tc:12 3"
            // and "xtc:123" do not match.
            var tcRe = new Regex("^" + Regex.Escape(testCaseTagPrefix) + tagPrefixSeparatorRe + @"(?<id>[\w-]+)$");
            var possibleIds = tags
                .Select(tag => tcRe.Match(tag))
                .Where(match => match.Success)
                .Select(match => match.Groups["id"].Value);
            // Without a callback, the first match is returned lazily. With one, all matches are
            // collected, the callback receives every ID when there is more than one, and the first
            // ID is still returned.
            if (onDuplicates == null)
                return possibleIds.FirstOrDefault();
            var ids = possibleIds.ToArray();
            if (ids.Length == 0)
                return null;
            if (ids.Length == 1)
                return ids[0];

            onDuplicates(testCaseTagPrefix, ids);
            return ids[0];
        }

        public static List<string> GetParams(ScenarioOutline scenarioOutline)
        {
            // Only the header of the first Examples block is read; First throws if the outline has
            // none.
            return scenarioOutline.Examples.First().TableHeader.Cells.Select(param => param.Value).ToList();
        }

        public static Dictionary<string, string> CreateParamToIdentifierMapping(ScenarioOutline scenarioOutline)
        {
            // ToDictionary throws when two header cells share the same name.
            return scenarioOutline.Examples.First().TableHeader.Cells.ToDictionary(param => param.Value, param => param.Value.ToIdentifierCamelCase());
        }

        public static Dictionary<string, string> CreateParamToMtmParamNameMapping(ScenarioOutline scenarioOutline)
        {
            return CreateParamToIdentifierMapping(scenarioOutline);
        }
    }
}
