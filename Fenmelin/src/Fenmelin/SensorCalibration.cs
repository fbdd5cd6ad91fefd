/*
 * Windows Forms dialog for viewing and editing a sensor's calibration constants, dates, model and
 * serial number, and for talking to the sensor over a serial port on the PC. Lamp set N maps to
 * two in-memory constant sets, 2N-1 for photodiode 1 and 2N for photodiode 2, and to zero-based
 * device sets 2N-2 and 2N-1. Every hardware action goes through getSerialInterface, which keeps
 * one cached port interface and reopens it when closed. The monitor checkbox starts a background
 * thread that reads and logs in a loop, sharing the monitoring and monitoringDone flags with the
 * UI thread. Exiting must clear monitoring and wait for that thread before the port is closed.
 */
using System;
using System.Windows.Forms;

namespace Fenmelin
{
    public partial class SensorCalibration : Form
    {
        /// <summary>
        /// Object whose calibration this dialog shows and edits; the handlers write changes
        /// straight into it.
        /// </summary>
        Sensor _sensor;

        /// <summary>
        /// True when the PC talks to the sensor over serial; when false, the hardware handlers only
        /// update the cursor or the fields.
        /// </summary>
        bool serialOnPC;
        /// <summary>
        /// Cached port interface, built on demand by getSerialInterface.
        /// </summary>
        IntensitySensorSerialInterface _serialSensor = null;

        /// <summary>
        /// isCalibration shows the calibration panel and picks the taller window height. The new
        /// calibration date defaults to today and the due date to one year later.
        /// </summary>
        public SensorCalibration(Sensor sensor, bool isCalibration)
        {
            _sensor = sensor;
            this.InitializeComponent();
            serialOnPC = true;
            this.radioButtonPC.Checked = this.serialOnPC;
            this.radioButtonPLC.Checked = !this.serialOnPC;
            this.newCalDate.Text = DateTime.Today.ToShortDateString();
            this.newCalDueDate.Text = DateTime.Today.AddYears(1).ToShortDateString();
            this.loadCalibrationToUI();
            try
            {
                // The catch also covers a Value outside the control's range, which NumericUpDown
                // rejects with an exception; either way lamp set 1 is shown.
                this.currentLampSet.Value = System.Convert.ToDecimal(_sensor.whichCalibrationSet);
            }
            catch
            {
                this.currentLampSet.Value = 1.0M;
            }
            calPanel.Visible = isCalibration;
            if (isCalibration)
            {
                this.Height = 588;
            }
            else
            {
                this.Height = 242;
            }
            this.sensorAddress.Text = _sensor.Address.ToString();
        }

        /// <summary>
        /// True while no monitor thread runs; a new thread starts only when this is true, and exit
        /// waits for it.
        /// </summary>
        private bool monitoringDone = true;
        /// <summary>
        /// Log file that monitoring appends to; logBox_CheckedChanged replaces it.
        /// </summary>
        private string filepath = "c:\\IntensityMonitorLog.csv";

        /// <summary>
        /// Asks for confirmation showing the old and new dates, then stores the entered constants
        /// for the selected lamp set in _sensor and, in PC mode, writes them and the metadata to
        /// the device.
        /// </summary>
        private void storeSensorButton_Click(object sender, EventArgs e)
        {
            
            string txtConfirmText = string.Format("You are about to change the Sensor Calibration from\r\n" +
                "\r\n   Calibration Date: {0} and Next Calibration Due: {1}\r\n" +
                "\r\nto\r\n"+"\r\n   Calibration Date: {2} and Next Calibration Due: {3}\r\n"+
                "\r\nDo you want to continue?", _sensor.CalibrationDate.ToShortDateString(),
                _sensor.NextCalibrationDate.ToShortDateString(),
                this.newCalDate.Text, this.newCalDueDate.Text);

            if (MessageBox.Show(txtConfirmText, "Change Sensor Calibration", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
                == DialogResult.Yes)
            {
                try
                {
                    double pd1a = Convert.ToDouble(this.sensorPD1A.Text);
                    double pd1b = Convert.ToDouble(this.sensorPD1B.Text);
                    double pd1c = Convert.ToDouble(this.sensorPD1C.Text);
                    double pd1d = Convert.ToDouble(this.sensorPD1D.Text);

                    double pd2a = Convert.ToDouble(this.sensorPD2A.Text);
                    double pd2b = Convert.ToDouble(this.sensorPD2B.Text);
                    double pd2c = Convert.ToDouble(this.sensorPD2C.Text);
                    double pd2d = Convert.ToDouble(this.sensorPD2D.Text);

                    // Every entry is parsed before the sensor object changes, so bad text is
                    // reported below and leaves the object as it was.
                    uint newModelNumber = Convert.ToUInt32(this.modelNumber.Text);
                    uint newSerialNumber = Convert.ToUInt32(this.serialNumber.Text);
                    DateTime newCalibrationDate = DateTime.Parse(this.newCalDate.Text);
                    DateTime newNextCalibrationDate = DateTime.Parse(this.newCalDueDate.Text);

                    // Device sets are zero-based: lamp set 2 gives device sets 2 and 3, while the
                    // in-memory sets below are 3 and 4.
                    int setIndex1 = Convert.ToInt32(this.lampSet.Value)*2 - 2;
                    int setIndex2 = setIndex1 + 1;

                    // The photodiode fields are parsed again here; they already passed parsing
                    // above, so this cannot throw on bad text.
                    _sensor.setCalibrationConstants(Convert.ToInt32(this.lampSet.Value)*2 - 1,
                        Convert.ToDouble(this.sensorPD1A.Text),
                        Convert.ToDouble(this.sensorPD1B.Text),
                        Convert.ToDouble(this.sensorPD1C.Text),
                        Convert.ToDouble(this.sensorPD1D.Text),
                        0.0);

                    _sensor.setCalibrationConstants(Convert.ToInt32(this.lampSet.Value)*2,
                        Convert.ToDouble(this.sensorPD2A.Text),
                        Convert.ToDouble(this.sensorPD2B.Text),
                        Convert.ToDouble(this.sensorPD2C.Text),
                        Convert.ToDouble(this.sensorPD2D.Text),
                        0.0);

                    _sensor.ModelNumber = newModelNumber;
                    _sensor.SerialNumber = newSerialNumber;
                    _sensor.CalibrationDate = newCalibrationDate;
                    _sensor.NextCalibrationDate =  newNextCalibrationDate;

                    // The serial write follows the in-memory update, so a failed write leaves
                    // _sensor already holding the new values.
                    if (this.serialOnPC)
                    {
                        IntensitySensorSerialInterface serialInterface = this.getSerialInterface();

                        bool metaWrote = serialInterface.writeCalibrationMetaData(_sensor);
                        bool calPow1Wrote = serialInterface.writeCalibrationData(_sensor, (byte)setIndex1, pd1a, pd1b, pd1c, pd1d);
                        bool calPow2Wrote = serialInterface.writeCalibrationData(_sensor, (byte)setIndex2, pd2a, pd2b, pd2c, pd2d);
                        // All three writes are attempted before checking; any false result gives
                        // one combined message.
                        if (!(metaWrote && calPow1Wrote && calPow2Wrote))
                        {
                            MessageBox.Show("Writing calibration to sensor failed.");
                        }
                    }
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            // Readings appended by internalReadingsButton_Click accumulate until cleared here.
            this.SensorData.Clear();
        }

        private void exitSensorCal_Click(object sender, EventArgs e)
        {
            // Monitoring ends its pass first, so it neither reopens the port nor calls into the
            // disposed form.
            this.monitoring = false;
            // The monitor thread updates labels through Invoke, which waits for the UI thread;
            // pumping messages here lets that call finish, so the loop can see monitoring is false
            // and set monitoringDone.
            while (!this.monitoringDone)
            {
                Application.DoEvents();
            }
            // Only in PC mode is the port closed and the form disposed; otherwise the form is just
            // hidden.
            if (this.serialOnPC)
            {
                this.wait(true);
                this.getSerialInterface().Close();
                this.Dispose();
                this.wait(false);
            }
            this.Hide();
        }

        /// <summary>
        /// In PC mode, reads device sets 0 to 5 into in-memory sets 1 to 6, then the metadata. A
        /// null result skips that set or the metadata and keeps what _sensor already holds.
        /// </summary>
        private void buttonLoadFromSensor_Click(object sender, EventArgs e)
        {
            if (this.serialOnPC)
            {
                this.wait(true);
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                for (byte calSet = 0; calSet < 6; calSet++)
                {
                    double[] calConstants = serialInterface.readCalibration(calSet);
                    if (calConstants != null)
                    {
                        this._sensor.setCalibrationConstants(calSet + 1, calConstants);
                    }
                }
                CalibrationMetaData metaData = serialInterface.readCalibrationMetaData();
                if (metaData != null)
                {
                    this._sensor.CalibrationDate = metaData.calibrationDate;
                    this._sensor.NextCalibrationDate = metaData.calibrationDueDate;
                    this._sensor.ModelNumber = metaData.modelNumer;
                    this._sensor.SerialNumber = metaData.serialNumber;
                    this.serialNumber.Text = metaData.serialNumber.ToString();
                    this.modelNumber.Text = metaData.modelNumer.ToString();
                    this.calibrationDate.Text = metaData.calibrationDate.ToShortDateString();
                    this.newCalDueDate.Text = metaData.calibrationDueDate.ToShortDateString();
                }
                // Refreshes the fields from _sensor, so they show what was actually stored.
                this.loadCalibrationToUI();
                this.wait(false);
            }
            else
            {
                this.loadCalibrationToUI();
            }
        }

        private void internalReadingsButton_Click(object sender, EventArgs e)
        {
            if (serialOnPC)
            {
                this.wait(true);
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                // readCalibrated chooses whether calibrated readings are requested.
                this._sensor.setVoltages(serialInterface.readSensors(0xFF, this.readCalibrated.Checked));
                this.calibratedValue.Text = this._sensor.CalibratedSensorValue.ToString();
                // Appends rather than replaces, so earlier readings stay until Clear.
                this.SensorData.Text = this.SensorData.Text + this._sensor.formatSensorValues();
                this.wait(false);
            }
        }

        /// <summary>
        /// Shows the constants for lampSet: in-memory set 2N-1 fills the photodiode 1 fields and
        /// set 2N the photodiode 2 fields, e.g. lamp set 3 reads sets 5 and 6.
        /// </summary>
        private void loadCalibrationToUI()
        {
            // getCalibrationConstants returns comma-separated text; only its first four fields are
            // shown, and fewer than four would throw.
            string[] calibrationConstants = _sensor.getCalibrationConstants((int)((this.lampSet.Value)*2 - 1)).Split(',');
            this.sensorPD1A.Text = calibrationConstants[0];
            this.sensorPD1B.Text = calibrationConstants[1];
            this.sensorPD1C.Text = calibrationConstants[2];
            this.sensorPD1D.Text = calibrationConstants[3];

		
		    calibrationConstants = _sensor.getCalibrationConstants((int)(this.lampSet.Value*2)).Split(',');
            this.sensorPD2A.Text = calibrationConstants[0];
            this.sensorPD2B.Text = calibrationConstants[1];
            this.sensorPD2C.Text = calibrationConstants[2];
            this.sensorPD2D.Text = calibrationConstants[3];
		

            this.calibrationDate.Text = _sensor.CalibrationDate.ToShortDateString();
            this.nextCalibrationDate.Text = this._sensor.NextCalibrationDate.ToShortDateString();

            this.serialNumber.Text = this._sensor.SerialNumber.ToString();
            this.modelNumber.Text = this._sensor.ModelNumber.ToString();
        }

        private void SensorCalibration_Load(object sender, EventArgs e)
        {
        }

        private void lampSet_ValueChanged(object sender, EventArgs e)
        {
            // Passes the lamp set's photodiode 1 set number, e.g. lamp set 2 gives 3, then
            // refreshes the fields.
            _sensor.changeCalibrationConstants((int)(this.lampSet.Value)*2 - 1);
            this.loadCalibrationToUI();
        }

        private void currentLampSet_ValueChanged(object sender, EventArgs e)
        {
            // The fields still follow lampSet, because loadCalibrationToUI reads only that
            // control.
            _sensor.changeCalibrationConstants((int)(this.currentLampSet.Value)*2 - 1);
            this.loadCalibrationToUI();
        }

        /// <summary>
        /// Sends the LED state only in PC mode.
        /// </summary>
        private void checkBoxLedOnOff_CheckedChanged(object sender, EventArgs e)
        {
            this.wait(true);
            if (this.serialOnPC)
            {
                this.getSerialInterface().setLed(this.checkBoxLedOnOff.Checked);
            }
            this.wait(false);

        }

        /// <summary>
        /// The same interface is reused while its port is open. A new one is built from the
        /// selected COM port whenever none exists or the port has closed. An open failure is only
        /// wrapped in a FenmelinException, and the unopened interface is still returned.
        /// </summary>
        private IntensitySensorSerialInterface getSerialInterface()
        {
            if ((_serialSensor == null) || (!_serialSensor.isOpen()))
            {
                // The port name is read from comPortName each time a new interface is built, so a
                // changed name takes effect once the old port is closed.
                _serialSensor = new IntensitySensorSerialInterface(this.comPortName.Text, 160);
                try
                {
                    _serialSensor.Open();
                }
                catch (Exception err)
                {
                    new FenmelinException(err);
                    
                }
            }
            return _serialSensor;
        }

        private void buttonQueryDeviceAddress_Click(object sender, EventArgs e)
        {
            this.wait(true);
            if (this.serialOnPC)
            {
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                // A negative result means the read failed.
                int deviceAddress = serialInterface.readAddress();
                if (deviceAddress >= 0)
                {
                    serialInterface.setAddress((byte)deviceAddress);
                    this.textBoxDeviceAddress.Text = deviceAddress.ToString();
                }
                else
                {
                    this.textBoxDeviceAddress.Text = "Read Error";
                }
            }
            this.wait(false);
        }

        /// <summary>
        /// Callers set the wait cursor before a device call and restore the default after it.
        /// </summary>
        private void wait(bool waiting)
        {
            this.Cursor = waiting ? Cursors.WaitCursor : Cursors.Default;
        }

        private void buttonProgramDeviceAddress_Click(object sender, EventArgs e)
        {
            this.wait(true);
            if (this.serialOnPC)
            {
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                try
                {
                    // Byte.Parse accepts only 0 to 255; text such as "300" throws and its message
                    // is shown below.
                    byte newDeviceAddress = Byte.Parse(this.textBoxDeviceAddress.Text);
                    int deviceAddress = serialInterface.writeAddress(newDeviceAddress);
                    // Only a positive result counts as success, so a returned 0 is reported as a
                    // failure.
                    if (deviceAddress > 0)
                    {
                        MessageBox.Show("Device address programmed to " + deviceAddress.ToString() + ".");
                    }
                    else
                    {
                        MessageBox.Show("Device address programming failed.");
                    }
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }
            this.wait(false);
        }

        private void checkboxMonitorOnOff_CheckedChanged(object sender, EventArgs e)
        {
            // Monitoring starts only when the box is checked while the LED box is checked and the
            // previous monitor thread has finished. Any other change just asks a running loop to
            // stop.
            if (this.checkboxMonitorOnOff.Checked && this.checkBoxLedOnOff.Checked && monitoringDone)
            {
                // Both flags are set before Start, so exit waits for this thread even if it has
                // not begun running.
                this.monitoringDone = false;
                this.monitoring = true;
                this.monitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.monitorSensors));
                // A background thread does not keep the process alive after the forms close.
                this.monitorThread.IsBackground = true;
                this.monitorThread.Start();
            }
            else
            {
                this.monitoring = false;
            }
        }

        private System.Threading.Thread monitorThread;
        private bool monitoring = false;
        /// <summary>
        /// Runs on the monitor thread. With logging on, it appends a timestamp once, then reads,
        /// shows and logs values on every pass until monitoring is cleared.
        /// </summary>
        private void monitorSensors()
        {
            if (logBox.Checked)
            {
                try
                {
                    System.IO.StreamWriter log = System.IO.File.AppendText(filepath);
                    log.WriteLine(System.DateTime.Now);
                    log.Close();
                }
                catch (Exception e)
                {
                    SetMonitorText(e.ToString());
                }
            }

            while (monitoring)
            {
                // Called on every pass, so a port that closed is reopened here.
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                this._sensor.setVoltages(serialInterface.readSensors(16, this.readCalibrated.Checked));
                SetMonitorText(this._sensor.formatSensorValues());
                if (logBox.Checked)
                {
                    try
                    {
                        // The file is opened and closed on each pass, so it is not held open
                        // between readings.
                        System.IO.StreamWriter log = System.IO.File.AppendText(filepath);
                        log.WriteLine(this._sensor.formatSensorValuesExcel());
                        log.Close();
                    }
                    catch (Exception e)
                    {
                       // Log errors are shown in the monitor label and the loop keeps going.
                       SetMonitorText(e.ToString());
                    }
                }
            }
            monitoringDone = true;
        }
        delegate void SetTextCallback(string text);
        /// <summary>
        /// Sets the monitor label to the given text and calibratedValue to the sensor's current
        /// calibrated value. On the monitor thread both checks are true, so the method runs twice
        /// on the UI thread, each run setting both labels.
        /// </summary>
        private void SetMonitorText(string text)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.monitorLabel.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetMonitorText);
                // Invoke waits until the UI thread has run the call, which is why exit keeps
                // pumping messages.
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.monitorLabel.Text = text;
            }
            if (this.calibratedValue.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetMonitorText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.calibratedValue.Text = this._sensor.CalibratedSensorValue.ToString();
            }
        }

        private void buttonGetRevision_Click(object sender, EventArgs e)
        {
            this.wait(true);
            if (this.serialOnPC)
            {
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                MessageBox.Show(serialInterface.readRevision().ToString());

            }
            this.wait(false);
        }

        private void radioButtonPC_CheckedChanged(object sender, EventArgs e)
        {
            // serialOnPC follows only the PC button; PLC mode is any state in which that button is
            // unchecked.
            this.serialOnPC = this.radioButtonPC.Checked;
        }

        /// <summary>
        /// In PC mode, reads the device address and then the revision, each with up to five tries.
        /// </summary>
        private void buttonInitializeConnection_Click(object sender, EventArgs e)
        {
            if (this.serialOnPC)
            {
                IntensitySensorSerialInterface serialInterface = this.getSerialInterface();
                // get the device address
                int deviceAddress = -1;
                int tryCount = 0;
                int tryLimit = 5;
                // Post-increment lets tryCount 0 to 4 pass, so readAddress runs at most five
                // times.
                while ((deviceAddress < 0) && (tryCount++ < tryLimit))
                {
                    deviceAddress = serialInterface.readAddress();
                }
                // Unlike programming, address 0 is accepted here.
                if (deviceAddress > -1)
                {
                    serialInterface.deviceAddress = (byte)deviceAddress;
                    this.textBoxDeviceAddress.Text = deviceAddress.ToString();
                }
                else
                {
                    MessageBox.Show("Error communication with device");
                    // Closes the port before giving up; the revision is not read.
                    serialInterface.Close();
                    return;
                }
                int revisionNumber = -1;
                tryCount = 0;
                while ((revisionNumber < 0) && (tryCount++ < tryLimit))
                {
                    revisionNumber = serialInterface.readRevision();
                }
                // If all five reads fail, the stored revision stays unchanged.
                if (revisionNumber > -1)
                {
                    this._sensor.Revision = (uint)revisionNumber;
                }

            }
        }

        /// <summary>
        /// Checking the box asks for a log file; cancelling keeps the current path. Unchecking
        /// restores the default path.
        /// </summary>
        private void logBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            if (logBox.Checked)
            {
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = "csv";
                // The label names CSV, but the pattern lists all files.
                saveFileDialog.Filter = "Comma Separated(*.csv)|*.*";
                if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
                {
                    this.filepath = saveFileDialog.FileName;
                }
            }
            else
            {
                this.filepath = "c:\\IntensityMonitorLog.csv";
            }

        }

        /// <summary>
        /// Sends the temperature control flag and both limits whatever the PC or PLC choice,
        /// without a wait cursor.
        /// </summary>
        private void buttonProgramThermostat_Click(object sender, EventArgs e)
        {
            IntensitySensorSerialInterface sit = getSerialInterface();
            sit.SetThermostatParamaters(this.checkBoxTemperatureControl.Checked,
                (double)this.numericUpDownLowerLimit.Value, (double)this.numericUpDownUpperLimit.Value);
        }

        #region Static Methods
        /// <summary>
        /// Windows Forms and its common dialogs need a single-threaded apartment. This entry point
        /// opens the dialog modally in calibration mode for a Sensor485 built with "Test".
        /// </summary>
        [STAThread]
        public static void Main()
        {
            SensorCalibration sc = new SensorCalibration(new Sensor485("Test"),true);
            sc.ShowDialog();
        }
        #endregion

    }
}
