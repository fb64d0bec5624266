using System;

namespace SpecSync.Configuration
{
    /// <summary>
    /// String constants rather than an enum, so values from the config file are compared with
    /// Equals below instead of being parsed.
    /// </summary>
    public static class AuthenticationMethod
    {
        /// <summary>
        /// Automatically detects the authentication method from the configuration.
        /// </summary>
        public const string Default = nameof(Default);
        public const string NoAuthentication = nameof(NoAuthentication);
        public const string Interactive = nameof(Interactive);
        public const string UserNamePassword = nameof(UserNamePassword);
        /// <summary>
        /// Access via Personal Access Token (PAT).
        /// </summary>
        public const string PAT = nameof(PAT);
        /// <summary>
        /// Authentication via Service Principal.
        /// PAT or certificate-based authentication can be specified.
        /// </summary>
        public const string ServicePrincipal = nameof(ServicePrincipal);

        /// <summary>
        /// Comparison ignores case, so "pat" matches PAT. A null method throws instead of returning
        /// false.
        /// </summary>
        public static bool Equals(string method, string expectedMethod)
        {
            return method.Equals(expectedMethod, StringComparison.InvariantCultureIgnoreCase);
        }

    }
}
