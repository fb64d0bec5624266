/*
 * AutoDetect is the zero member, so it is the default value.
 */
namespace SpecSync.Configuration
{
    public enum JiraProduct
    {
        AutoDetect,
        Cloud,
        DataCenter
    }
}
