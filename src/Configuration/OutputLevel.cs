/*
 * Unknown is zero and the default, numerically below Normal, Verbose and Debug.
 */
namespace SpecSync.Configuration
{
    public enum OutputLevel
    {
        Unknown,
        Normal,
        Verbose,
        Debug
    }
}
