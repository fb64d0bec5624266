/*
 * Undefined is the zero member, so an unset value reads as Undefined.
 */
namespace SpecSync.Configuration
{
    public enum FieldUpdateEvent
    {
        Undefined,
        Always,
        OnChange,
        OnCreate,
        OnCreateOrChange
    }
}
