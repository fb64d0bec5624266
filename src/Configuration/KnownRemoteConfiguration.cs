using System;
using System.Collections.Generic;
using System.Net;

namespace SpecSync.Configuration
{
    /// <summary>
    /// Connection settings. The address is given either as projectUrl or as serverUrl plus project.
    /// </summary>
    public class KnownRemoteConfiguration
    {
        /// <summary>
        /// The project URL to connect to.
        /// Either this option (together with <c>User</c> and <c>Password</c> credentials) or <c>ServerUrl</c>, <c>Project</c> can be specified.
        /// Either <c>ProjectUrl</c> or <c>ServerUrl</c>+<c>Project</c> must be specified.
        /// </summary>
        /// <remarks>Synonymous with <c>ServerUrl</c>+<c>Project</c></remarks>
        public string? ProjectUrl { get; set; } = null!;

        /// <summary>
        /// The base URL of the Azure DevOps organization to connect to.
        /// Either <c>ProjectUrl</c> or <c>ServerUrl</c>+<c>Project</c> must be specified.
        /// </summary>
        /// <remarks>'serverUrl' + 'project' is synonymous with <c>ProjectUrl</c>.</remarks>
        public string? ServerUrl { get; set; } = null!;

        /// <summary>
        /// The name of the Azure DevOps project. (eg. 'MyTestProject')
        /// Must be specified, if <c>ServerUrl</c> is specified.
        /// </summary>
        /// <remarks>If <c>ServerUrl</c> + <c>Project</c> is specified instead of <c>ProjectUrl</c>, the project URL is formed as: <c>serverUrl.TrimEnd('/') + "/" + project</c>.</remarks>
        public string? Project { get; set; } = null!;

        /// <summary>
        /// Can be set to override automatic authentication method detection.
        /// Valid values: Default, Interactive, NoAuthentication, UserNamePassword, PAT, ServicePrincipal.
        /// Defaults to <c>null</c>.
        /// </summary>
        public string? AuthenticationMethod { get; set; } = null!;

        /// <summary>
        /// The user name for connecting to the Azure DevOps.
        /// </summary>
        public string? User { get; set; } = null!;

        /// <summary>
        /// The password or PAT for connecting to the Azure DevOps .
        /// </summary>
        public string? Password { get; set; } = null!;

        public string? TenantId { get; set; } = null!;

        public string? AuthenticationCertificateThumbprint { get; set; } = null!;

        /// <summary>
        /// If specified (e.g., <c>Tls12</c>), the runner will force the specified security protocol version for Azure DevOps network traffic.
        /// </summary>
        public SecurityProtocolType? SecurityProtocol { get; set; } = null;

        /// <summary>
        /// Comma separated SSL certificate thumbprints for which the certificate errors will be ignored. 
        /// Should be used with caution!
        /// </summary>
        public string? IgnoreCertificateErrorsForThumbprint { get; set; } = null!;

        /// <summary>
        /// True if either credential is given, even an empty string.
        /// </summary>
        public bool AreCredentialsSpecified => User != null || Password != null;

        public virtual void CheckConfiguration(List<ConfigurationWarning> warnings)
        {
            // Whitespace-only values count as not given.
            var projectUrlSpecified = !string.IsNullOrWhiteSpace(ProjectUrl);
            var serverUrlSpecified = !string.IsNullOrWhiteSpace(ServerUrl);
            var projectSpecified = !string.IsNullOrWhiteSpace(Project);
            if (projectUrlSpecified && (serverUrlSpecified || projectSpecified))
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteBothProjectUrlAndServerUrlSpecified,
                    "Either 'projectUrl' or 'serverUrl'+'project' has to be specified, but you cannot specify both.");
            }
            if (serverUrlSpecified && !projectSpecified)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteBothProjectMissing,
                    "If 'serverUrl' is specified, you must specify 'project' as well.");
            }
            if (!serverUrlSpecified && projectSpecified)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteServerUrlMissing,
                    "If 'project' is specified, you must specify 'serverUrl' as well.");
            }
            // Runs last, so it fires only when no address form was given at all.
            if (!projectUrlSpecified && !serverUrlSpecified)
            {
                throw new SpecSyncConfigurationException(ConfigErrorCode.RemoteProjectUrlMissing,
                    "'projectUrl' must be specified for 'remote' configuration unless both 'serverUrl' and 'project' is specified.");
            }
        }

        public string? GetCombinedProjectUrl()
        {
            return ProjectUrl ?? (ServerUrl != null ? ServerUrl.TrimEnd('/') + "/" + (Project ?? "<missing-project>") : null);
        }
    }
}
