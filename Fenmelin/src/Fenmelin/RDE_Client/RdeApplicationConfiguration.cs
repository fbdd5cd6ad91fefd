/*
 * Carries two application settings, fixed once the constructor assigns them.
 */
namespace Fenmelin.RDE_Client
{
    public class RdeApplicationConfiguration
    {
        public readonly bool EngineeringAccess;
        public readonly int PingTimeoutSeconds;
        /// <summary>
        /// No check here: zero or negative timeouts pass through unchanged.
        /// </summary>
        public RdeApplicationConfiguration(bool engineeringAccess, int pingTimeoutSeconds)
        {
            EngineeringAccess = engineeringAccess;
            PingTimeoutSeconds = pingTimeoutSeconds;
        }
    }
}
