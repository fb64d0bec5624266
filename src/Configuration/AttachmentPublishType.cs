/*
 * None is zero and therefore the default; All and Files are one and two.
 */
namespace SpecSync.Configuration
{
    public enum AttachmentPublishType
    {
        None, All, Files
    }
}
