/*
 * Holds settings referencing a release pipeline run; enabled when either URI is non-null, and its
 * check accepts every combination.
 */
namespace SpecSync.Configuration;

public class ReleasePipelineReferenceConfiguration
{
    public string? ReleaseUri { get; set; }
    public string? ReleaseEnvironmentUri { get; set; }

    public string? RequestedForId { get; set; }

    public bool IsEnabled()
    {
        return ReleaseUri != null || ReleaseEnvironmentUri != null;
    }

    public void CheckConfiguration()
    {
    }
}
