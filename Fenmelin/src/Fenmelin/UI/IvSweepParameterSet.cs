/*
 * Holds one set of IV sweep settings as public fields and converts integration-time display names
 * to integer codes and back. Encode and decode are inverse switches over the same four name/code
 * pairs, and each throws FenmelinException for any other input. The combo-box helper adds the
 * names in a different order from their codes. As a result, the combo-box index it maps each name
 * to is not that name's code.
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace Fenmelin.UI {
   public class IvSweepParameterSet {
      public float StartVoltage;
      public float StopVoltage;
      public float StepSize;
      public int SweepCount;
      public float SinkingLimit;
      public float SourcingLimit;
      public int MeasurementTime;
      public bool Autoscale;
      public int CurrentScale;
      public int VoltageScale;
      public bool AreLightsOn;
      public bool HasBeenInitialized;

      /// <summary>
      /// Every field is a value type, so the copy shares no state with the original; the event-args
      /// constructors copy through this.
      /// </summary>
      public IvSweepParameterSet Clone () {
         return ( IvSweepParameterSet )MemberwiseClone ();
      }

      /// <summary>
      /// Encode a channel integration time name into a code for a channel set method.
      /// </summary>
      /// <param name="integrationTimeName">The display name of the integration time.</param>
      /// <returns>The integer code.</returns>
      public static int EncodeIntegrationTime ( string integrationTimeName ) {
         switch ( integrationTimeName ) {
            case "17+ ms":
               return 0;
            case "6.5 ms":
               return 1;
            case "13 ms":
               return 2;
            case "160 ms":
               return 3;
            default:
               throw new FenmelinException ( "Undefined IV sweep integration time: " + integrationTimeName );
         }
      }

      public static string DecodeItegrationTime ( int integrationTimeCode ) {
         switch ( integrationTimeCode ) {
            case 0:
               return "17+ ms";
            case 1:
               return "6.5 ms";
            case 2:
               return "13 ms";
            case 3:
               return "160 ms";
            default:
               throw new FenmelinException ( "Undefined IV Swep integration code: " + integrationTimeCode );
         }
      }
      public static Dictionary<string, int> InitializeIntegrationTimeComboBox ( ComboBox control ) {
         Dictionary<string, int> map = new Dictionary<string, int> ();
         foreach ( string integrationTimeName in new string[] { "6.5 ms", "13 ms", "17+ ms", "160 ms" } ) {
            // Items.Add returns the new item's index. In an empty list, "13 ms" gets index 1 while
            // its code is 2; if the list already holds items, every index is shifted by that
            // count.
            map [ integrationTimeName ] = control.Items.Add ( integrationTimeName );
         }

         return map;
      }
   }
}
