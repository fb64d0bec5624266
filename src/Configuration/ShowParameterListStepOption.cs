/*
 * WhenUnusedParameters is the zero member, so it is the default value.
 */
namespace SpecSync.Configuration
{
    public enum ShowParameterListStepOption
    {
        WhenUnusedParameters, Never, Always
    }
}
