/*
 * Holds settings pointing at a build pipeline run: build identity, stage, phase and job names with
 * attempt numbers, and a requester. The reference is enabled once a build ID or build number is
 * set, and validation rejects a platform or flavor given without either of them.
 */
namespace SpecSync.Configuration;

public class BuildPipelineReferenceConfiguration
{
    public string? BuildPlatform { get; set; }
    public string? BuildFlavor { get; set; }
    public string? BuildNumber { get; set; }
    public int? BuildId { get; set; }

    public string? StageName { get; set; }
    public int? StageAttempt { get; set; }
    public string? PhaseName { get; set; }
    public int? PhaseAttempt { get; set; }
    public string? JobName { get; set; }
    public int? JobAttempt { get; set; }

    public string? RequestedForId { get; set; }

    public bool IsEnabled()
    {
        // Only null is tested, so an empty BuildNumber string still enables the reference.
        return BuildId != null || BuildNumber != null;
    }

    public void CheckConfiguration()
    {
        if (BuildId == null && BuildNumber == null && !string.IsNullOrWhiteSpace(BuildPlatform))
            throw new SpecSyncConfigurationException(ConfigErrorCode.BuildPlatformWithoutBuildId,
                "The setting 'buildPlatform' can only be specified if a build number or ID is specified.");

        if (BuildId == null && BuildNumber == null && !string.IsNullOrWhiteSpace(BuildFlavor))
            throw new SpecSyncConfigurationException(ConfigErrorCode.BuildFlavorWithoutBuildId,
                "The setting 'buildFlavor' can only be specified if a build number or ID is specified.");
    }
}
