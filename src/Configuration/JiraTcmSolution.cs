/*
 * Undefined is the zero member, so an unset value reads as Undefined.
 */
namespace SpecSync.Configuration
{
    public enum JiraTcmSolution
    {
        Undefined,
        Ignore,
        ConnectionCheck,
        JiraTcmCustomization,
        ZephyrScale,
        ZephyrSquad,
        Xray
    }
}
