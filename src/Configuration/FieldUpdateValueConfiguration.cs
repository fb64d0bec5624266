using System.Collections.Generic;
using System.Linq;

namespace SpecSync.Configuration
{
    /// <summary>
    /// One field update rule: a plain Value or a ConditionalValue mapping, plus when to apply it.
    /// </summary>
    public class FieldUpdateValueConfiguration
    {
        public const string OTHERWISE_CASE = "otherwise";

        private FieldUpdateEvent _update = FieldUpdateEvent.Always;

        public string? Condition { get; set; } = null;

        public FieldUpdateEvent Update
        {
            get => _update;
            set => _update = value;
        }

        /// <summary>
        /// Specifies a simple text value of the central field, if the condition (<see cref="Condition"/>) is matching.
        /// </summary>
        public object? Value { get; set; }

        /// <summary>
        /// When synchronizing tags, the tag remove scope can be specified.
        /// If not specified or set to <c>false</c>, the tags will be removed even if they match other tag conditions, so essentially all synced tags are removed.
        /// If set to <c>true</c>, only the tags that match this condition are removed.
        /// </summary>
        public bool? RemoveMatchingTags { get; set; } = null;

        /// <summary>
        /// Specifies a value of the central field, if the condition (<see cref="Condition"/>) is matching based on the value of the local field.
        /// This scenario is useful when you want to implement a value mapping.
        /// The dictionary should contain keys conditions based on the value of the local field.
        /// </summary>
        public Dictionary<string, object>? ConditionalValue { get; set; } = null;

        /// <summary>
        /// An empty ConditionalValue dictionary counts as not specified, so it can be combined with
        /// Value without error.
        /// </summary>
        public bool IsConditionalValueSpecified => ConditionalValue != null && ConditionalValue.Any();


        public void CheckConfiguration()
        {
            // Value and a non-empty ConditionalValue are mutually exclusive.
            if (Value != null && IsConditionalValueSpecified)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.FieldUpdateBothValueAndConditionalValueSpecified,
                    $"Either 'value' or 'conditionalValue' has to be specified for 'synchronization/updates', but you cannot specify both.");
            }

            // RemoveMatchingTags set to either true or false counts as specified, so even an
            // explicit false is rejected unless Update is Always.
            if (RemoveMatchingTags.HasValue && Update != FieldUpdateEvent.Always)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.FieldUpdateRemoveMatchingTagsSpecifiedForNonAlways,
                    $"The 'removeMatchingTags' can only be used for 'synchronization/updates' if 'update' is set to 'always' or not specified.");
            }
        }

        /// <summary>
        /// Lets a bare string stand for a rule with only Value set, with Update left at Always and
        /// no condition.
        /// </summary>
        public static explicit operator FieldUpdateValueConfiguration(string value)
        {
            return new FieldUpdateValueConfiguration { Value = value };
        }
    }
}
