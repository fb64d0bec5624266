/*
 * Holds state settings; CheckConfiguration performs no validation.
 */
namespace SpecSync.Configuration
{
    public class StateConfiguration
    {
        public string  SetValueOnChangeTo   { get; set; }

        public string Condition { get; set; }

        public void CheckConfiguration()
        {
        }
    }
}
