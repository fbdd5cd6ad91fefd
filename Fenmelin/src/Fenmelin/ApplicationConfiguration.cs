/*
 * Holds application-wide settings as public fields; the sweep defaults and the sourcing and
 * sinking limits are preset by their initializers.
 */
namespace Fenmelin
{
    public class ApplicationConfiguration {
        public bool DisableLightIvCurrenLimiting;
        public string DutIdPopulationConnectionString;
        public string DutIdPopulationStoredProcedureName;
        public bool TurnOnAllLightsDuringRecipe;
        public int DefaultMeasurementTime;
        public float DefaultSweepStartVoltage = -1;
        public float DefaultSweepStopVoltage = 100;
        public float DefaultSweepPoints = 100;
        public float DefaultSourcingLimit = .2f;
        public float DefaultSinkingLimit = 5.0f;
        public bool LightIvOnly;
        public bool LampPidEnabled;
        /// <summary>
        /// Nullable, so an unset revision stays distinct from revision 0.
        /// </summary>
        public int? DatabaseRevision;
    }
}
