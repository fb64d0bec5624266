/*
 * Dictionary with string keys compared case-insensitively under the invariant culture, so 'Name'
 * and 'name' address the same entry.
 */
using System.Collections.Generic;

namespace SpecSync.Configuration
{
    public class CaseInsensitiveKeyDictionary<TValue>
        : Dictionary<string, TValue>
    {
        public CaseInsensitiveKeyDictionary()
            : base(System.StringComparer.InvariantCultureIgnoreCase)
        { }

        public CaseInsensitiveKeyDictionary(IDictionary<string, TValue> dictionary)
            : base(dictionary, System.StringComparer.InvariantCultureIgnoreCase)
        { }

        /// <summary>
        /// A null value is skipped, so an existing entry for the key stays unchanged.
        /// </summary>
        public void SetIfNotNull(string key, TValue value)
        {
            if (value != null)
                this[key] = value;
        }
    }
}
