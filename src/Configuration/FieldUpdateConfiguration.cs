/*
 * Maps field names to their update settings and validates each one.
 */
using System.Collections.Generic;
using System.Linq;

namespace SpecSync.Configuration
{
    public class FieldUpdateConfiguration : Dictionary<string, FieldUpdateValueConfiguration>
    {
        public void CheckConfiguration()
        {
            // A null value here would make the call throw, so FixEmptyContainers replaces such
            // entries first.
            foreach (var v in Values)
            {
                v.CheckConfiguration();
            }
        }

        public void FixEmptyContainers()
        {
            // The keys are copied to an array so the loop never enumerates the dictionary while it
            // assigns entries.
            foreach (var k in this.Keys.ToArray())
            {
                if (this[k] == null)
                    this[k] = new FieldUpdateValueConfiguration { Value = "" };
            }
        }
    }
}
