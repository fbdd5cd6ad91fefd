/*
 * Turns one measured point from a tracking command into result parameters without any curve
 * fitting. The constructor picks which values to record from the command, and Fit hands back that
 * same list.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin
{
    class TrackingAnalyzer : DataAnalyzer
    {
        /// <summary>
        /// Filled only in the constructor; Fit returns this list itself rather than a copy.
        /// </summary>
        List<AnalysisParameter> analysisParametersList = new List<AnalysisParameter>();

        /// <summary>
        /// Tracking commands return one measured point, so only the first entry in dataPoints is
        /// read; an empty list throws.
        /// </summary>
        public TrackingAnalyzer( List<MeasurementPoint> dataPoints, SystemCommand command ) 
        {
            // Commands other than the three tracking ones match no case and leave the list empty,
            // so Fit returns no parameters.
            switch( command )
            {
                case SystemCommand.MPP_TRACK:
                    AnalysisParameter VMaxPParameter = new AnalysisParameter( "VMAXP", "V", dataPoints[ 0 ].Voltage );
                    AnalysisParameter IMaxPParameter = new AnalysisParameter( "IMAXP", "I", dataPoints[ 0 ].Current );
                    // Power is the product of that one point's voltage and current; for example
                    // 0.5 V and 2 A give 1.
                    AnalysisParameter PMaxParameter = new AnalysisParameter( "PMAX", "W", dataPoints[ 0 ].Voltage * dataPoints[ 0 ].Current );
                    analysisParametersList.Add( VMaxPParameter );
                    analysisParametersList.Add( IMaxPParameter );
                    analysisParametersList.Add( PMaxParameter );
                    break;
                case SystemCommand.ISC_TRACK:
                    AnalysisParameter IscParameter = new AnalysisParameter("ISC", "A", dataPoints[0].Current);
                    analysisParametersList.Add(IscParameter);
                    break;
                case SystemCommand.VOC_TRACK:
                    AnalysisParameter VocParameter = new AnalysisParameter("VOC", "V", dataPoints[0].Voltage);
                    analysisParametersList.Add(VocParameter);
                    break;
            }
        }

        public override List<AnalysisParameter> Fit()
        {
            return analysisParametersList;
        }
    }
}
