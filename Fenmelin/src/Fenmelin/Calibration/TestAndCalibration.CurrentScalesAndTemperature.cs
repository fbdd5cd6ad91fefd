/*
 * Runs the current-scale and temperature actions of the test and calibration form. Two menu
 * handlers go through every entry in the scale list, selecting each one in turn before running the
 * external power supply routine to calibrate or only verify. When all entries are done, they
 * disconnect once and report whether any scale failed. A click on a run cell in the temperature
 * grid reads the channel repeatedly, averages the plausible readings, shows the result and records
 * it. A context menu then writes either a calibration built from the measured calibration points
 * or the default calibration for the grid's location.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SolreNix;
using Fenmelin.Database;
using Fenmelin.UI;
using SolreNix.SystemB;

namespace Fenmelin.Calibration
{
   public partial class TestAndCalibration : Form, Iv300Form
   {
      private void autocalibrateAndVerifyCurrentScalesToolStripMenuItem_Click( object sender, EventArgs e )
      {
         if( DialogResult.No == MessageBox.Show( "Are you sure you want to calibrate all current scales?",
            "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
         { return; }
         bool anyFailed = false;


         Cursor = Cursors.WaitCursor;
         SetTestPlan( "Agilent Calibration" );

         // The item is selected and the list focused before each call. The first argument, true
         // here, is the only argument that differs from the autoverify handler, which passes
         // false.
         for( int index = 0; index < listViewScales.Items.Count; index++ )
         {
            listViewScales.Items[index].Selected = true;
            listViewScales.Select();

            // A failure resets _running and _canceled and restores the cursor, but the loop still
            // goes on to the remaining scales. anyFailed keeps the final message accurate.
            if( !executeExternalPowerSupplyCalibration( true, true, false ) )
            {
               anyFailed = true;
               _running = false;
               _canceled = true;
           
               setCursor( Cursors.Default );
            }
         }
         // Disconnection happens once, after every scale has been attempted, whatever the
         // outcomes.
         DisconnectCtf();
         Cursor = Cursors.Default;
         MessageBox.Show( anyFailed ? "Autocalibration completed, but one or more scales failed." : "Autocalibration has successfully completed." );
      }

      private void cTFInterfaceToolStripMenuItem_Click( object sender, EventArgs e )
      {
         CtfUserInterface interfaceForm = new CtfUserInterface( _ctf );
         interfaceForm.Show();

      }

      private void autoverifyCurrentScaleToolStripMenuItem_Click( object sender, EventArgs e )
      {
         if( DialogResult.No == MessageBox.Show( "Are you sure you want to verify all current scales?",
            "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
         { return; }
         bool anyFailed = false;


         Cursor = Cursors.WaitCursor;
         SetTestPlan( "Agilent Calibration" );

         for( int index = 0; index < listViewScales.Items.Count; index++ )
         {
            listViewScales.Items[index].Selected = true;
            listViewScales.Select();

            // This is the same loop as autocalibration, except that false is passed as the first
            // argument.
            if( !executeExternalPowerSupplyCalibration( false, true, false ) )
            {
               anyFailed = true;
               _running = false;
               _canceled = true; 
               setCursor( Cursors.Default );
            }
         }
         DisconnectCtf();
         Cursor = Cursors.Default;
         MessageBox.Show( anyFailed ? "Autoverification completed, but one or more scales failed." : "Autoverification has successfully completed." );
      }

      private void dataGridViewTempCal_CellClick( object sender, DataGridViewCellEventArgs e )
      {
         // Only clicks on the run-point column of a data row act; header clicks arrive with
         // RowIndex -1.
         if( e.ColumnIndex != ColumnRunPoint.Index || e.RowIndex < 0 ) return;

         var point = (ScaleTestPoint) dataGridViewTempCal.Rows[e.RowIndex].Tag;
         string scaleName = OutputChannelScale.GetOutputChannelScaleName( _dl, point.ScaleId );
         // TC_CALIBRATED is the default, so any scale name other than RTD3, RTD4 or TC reads the
         // thermocouple value.
         ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings source = ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.TC_CALIBRATED;
         switch ( scaleName )
         {
            case "RTD3":
               source = ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.RTD_3_WIRE_CALIBRATED;
               break;
            case "RTD4":
               source = ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.RTD_4_WIRE_CALIBRATED;
               break;
            case "TC":
               source = ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.TC_CALIBRATED;
               break;
         }

         // This returns when no connection exists, so the check below it always passes.
         if ( _bci == null ) { MessageBox.Show( "Please connect to IV system." ); return; }

         if ( _bci != null )
         {
            _bci.Execute( new EnterModeCommand( IvSystemMode.Engineering ) );

            var resultsList = new List<double>();
            double lastResult = 0;
            // Both limits come from the row's cells, so a null or non-numeric cell throws here.
            double max = double.Parse( dataGridViewTempCal[ColumnMaxPlausibleTempReading.Index, e.RowIndex].Value.ToString() );
            double min = double.Parse( dataGridViewTempCal[ColumnMinPlausibleTempReading.Index, e.RowIndex].Value.ToString() );

            // Counts below 1 become 1, so a count of 0 gives one reading and 5 gives five. A null
            // count compares false in both places, so no reading is taken.
            int? repeatCount = point.RepeatCount < 1 ? 1 : point.RepeatCount;
            for ( int i = 0; i < repeatCount; i++ )
            {
               double result =
                  ReadTemperatureCommand
                     .ParseResponse( _bci.Execute( new ReadTemperatureCommand( _zeroBasedChannel ) ) )[source];

               // Because && binds tighter than ||, calibration points keep every reading. Other
               // points keep only readings strictly between the limits: with min 20 and max 30, 25
               // is kept and 30 is dropped.
               if ( result > min && result < max || point.IsCalibrationPoint)
               {//filter out bad readings so they dont impact the average
                  resultsList.Add( result );
               }
               lastResult = result;
            }

            if( resultsList.Count > 0 )
            {
               dataGridViewTempCal[RawTemperatureMeasurement.Index, e.RowIndex].Value = resultsList.Average();

               // The average is stored on the point, paired with its VfVoltage, which lets the
               // context menu sort points by it later.
               point.LastReading = new TestReading { RawValue = resultsList.Average(), ReferenceReading = point.VfVoltage };
               RecordMeasurement( point.DatabaseId, point.LastReading );
            }
            else
            {
               // When no reading passed, the grid shows the last raw reading and nothing is
               // recorded.
               dataGridViewTempCal[RawTemperatureMeasurement.Index, e.RowIndex].Value = lastResult;
               MessageBox.Show( "No readings within limits." );
            }
         }
      }

      private void contextMenuStripTemperatureCal_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
      {
         try
         {
            // The location comes from the first row's scale, and channel 255 selects controller
            // board locations. An empty grid or an unknown scale name throws and ends in the catch
            // below.
            var firstPoint = (ScaleTestPoint) dataGridViewTempCal.Rows[0].Tag;

            CalibrationLocation location = 
                    ( _zeroBasedChannel == 255 )
                    ? CalibrationLocation.GetIv300ControllerBoardCalibrationLocations()[OutputChannelScale.GetOutputChannelScaleName( _dl, firstPoint.ScaleId )]
                    : CalibrationLocation.GetIv300OutputChannelCalibrationLocations()[OutputChannelScale.GetOutputChannelScaleName( _dl, firstPoint.ScaleId )] ;

            switch ( e.ClickedItem.Name )
            {
               case "toolStripMenuItemProgramTempCalibration":

                  // Keying by the averaged raw value hands the points over in ascending order of
                  // reading. Two points with equal values keep only the later row.
                  var points = new SortedList<double, ScaleTestPoint>();
                  foreach ( DataGridViewRow row in dataGridViewTempCal.Rows )
                  {
                     var p = (ScaleTestPoint) row.Tag;
                     if ( p.IsCalibrationPoint ) points[p.LastReading.RawValue] = p;
                  }

                  writeCalibrationFromPoints( points.Values );
                  break;

               case "toolStripMenuItemSetDefaultTempCalibration":
                  // The default calibration for the location is given its memory location before
                  // it is written.
                  var calNow = TwoPointCalibration.GetDefaultCalibration( location );
                  calNow.MemoryLocation = location;
                  WriteCalibration( calNow );


                  break;
            }
         }
         catch ( Exception ex )
         {
            // Any failure, including a failed write, is shown in full rather than propagated.
            MessageBox.Show( ex.ToString() );
         }
      }

      protected override void Dispose( bool disposing )
      {
         // Designer components are released only on explicit disposal, while the base disposal
         // always runs.
         if( disposing && ( components != null ) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }
   }
}
