/*
 * Runs a request/reply exchange of 22-byte frames with a sensor device over a serial port. Each
 * public operation sets waitingForResponse, installs a callback in responseHandler and stores the
 * command object in a field so the callback can decode with it. It then sends the frame and polls
 * waitForResponse. DataReceivedHandler gathers bytes into responseBuffer, cuts out a frame ending
 * in the terminator, records its checksum result and invokes the callback, which parses into
 * responseData and clears the flag. These fields are shared, so only one request can be
 * outstanding at a time.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace Fenmelin
{
    public class IntensitySensorSerialInterface
    {
        public delegate void ResponseHandler(byte[] response);

        /// <summary>
        /// Replaced before every send. A received frame goes to whichever handler was set last.
        /// </summary>
        private ResponseHandler responseHandler { get; set; }

        private SerialPort serialPort;

        /// <summary>
        /// Number of bytes of an unfinished frame held at the start of responseBuffer. It is also
        /// the offset where the next read writes.
        /// </summary>
        private Int32 bytesSinceLastCommand = 0;

        private byte[] response;
        /// <summary>
        /// Boxed values decoded by the last callback. Each public read method unboxes them by
        /// position, so their order and types must match that callback.
        /// </summary>
        private Object[] responseData;

        /// <summary>
        /// Address put into byte 1 of most commands built here. It changes only through setAddress.
        /// </summary>
        public byte deviceAddress;

        /// <summary>
        /// Set true just before a send and cleared by the callback. waitForResponse polls it.
        /// </summary>
        private Boolean waitingForResponse;

        /// <summary>
        /// Checksum result of the last extracted frame. waitForResponse reports failure when it is
        /// false, even if a callback has already filled responseData.
        /// </summary>
        private Boolean responseValid;

        /// <summary>
        /// Kept in fields so each callback can decode the reply with the same command type that was
        /// sent.
        /// </summary>
        private ReadSensorCommand readSensorCommand;
        private ReadDeviceAddressCommand readDeviceAddressCommand;
        private ReadDeviceRevisionCommand readDeviceRevisionCommand;
        private ReadCalibrationCommand readCalibrationCommand;
        private WriteDeviceAddressCommand writeDeviceAddressCommand;
        private WriteCalibrationCommand writeCalibrationCommand;

        /// <summary>
        /// Uses port COM4 and the value 0xA0 for the second constructor argument.
        /// </summary>
        public IntensitySensorSerialInterface() : this("COM4", 0xA0)
        {
        }

        private byte[] responseBuffer = new byte[1024];

        // command characters can be no less than 10 ms apart
        private int characterWriteSleepTime = 10;

        /// <summary>
        /// A value of zero or less makes sendCommand write all 22 bytes at once. Otherwise each
        /// byte is followed by a sleep of this many ms, so with the default of 10 a frame takes at
        /// least 220 ms to send.
        /// </summary>
        public void setCharacterWriteSleepTime( int ms )
        {
            characterWriteSleepTime = ms;
        }

        /// <summary>
        /// Compared with the current time to drop a partial frame after a 200 ms gap.
        /// </summary>
        private DateTime lastTimeBytesReceived = DateTime.Now;


        /// <summary>
        /// Sets 9600 baud (0x2580), 8 data bits, no parity, one stop bit, no handshake and a 500 ms
        /// write timeout. The port is not opened here, so call Open before any command.
        /// </summary>
        public IntensitySensorSerialInterface(String comPort, Int32 deviceAddress)
        {
            serialPort = new SerialPort();

            serialPort.StopBits = StopBits.One;
            serialPort.BaudRate = 0x2580;
            serialPort.DataBits = 0x8;
            serialPort.Parity = Parity.None;
           

            serialPort.PortName = comPort;

            
            serialPort.Handshake = Handshake.None;
            serialPort.WriteTimeout = 500;
            serialPort.DataReceived += DataReceivedHandler;
        }

        

        /// <summary>
        /// Closes the port when the object is collected and swallows any exception from Close.
        /// </summary>
        ~IntensitySensorSerialInterface()
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
                
            }
        }

        public void setAddress(byte address)
        {
            deviceAddress = address;
        }

        public void Open()
        {
            serialPort.Open();
        }

        public Boolean isOpen()
        {
            return serialPort.IsOpen;
        }

        public void Close()
        {
            serialPort.Close();
        }

        /// <summary>
        /// Can be raised by the port's DataReceived event or called directly from waitForResponse.
        /// A frame is taken only once at least 22 bytes are buffered and a 255 is found at index 21
        /// or later. After such a check, found or not, the count returns to zero, so bytes after
        /// the terminator or without one are overwritten.
        /// </summary>
        private void DataReceivedHandler( object sender, SerialDataReceivedEventArgs e )
        {
            int timeOut = 200; // ms

            // if we haven't received data in a while, reset count
            if ( DateTime.Now > lastTimeBytesReceived + new TimeSpan( 0, 0, 0, 0, timeOut ) )
            {
                // A partial frame older than 200 ms is dropped by writing new bytes from offset 0
                // again.
                bytesSinceLastCommand = 0;
            }

            lastTimeBytesReceived = DateTime.Now;

            Boolean lastBytesSet = false;

            int bytesToRead = serialPort.BytesToRead;
            // Appends the available bytes after the partial frame already held. The total counts
            // both.
            int newTotalBytes = serialPort.Read( responseBuffer, bytesSinceLastCommand, bytesToRead ) + bytesSinceLastCommand;

            int terminatorByteIndex = -1;

            // The search starts at index 21, the first place a full frame can end. Example: with
            // 25 bytes and a 255 first at index 23, the frame is bytes 2 to 23.
            if ( newTotalBytes >= IntensitySensorCommand.COMMAND_SIZE )
            {
                for ( int i = IntensitySensorCommand.COMMAND_SIZE - 1; i < newTotalBytes; i++ )
                {
                    if ( responseBuffer[i] == IntensitySensorCommand.COMMAND_TERMINATOR )
                    {
                        terminatorByteIndex = i;
                        break;
                    }
                }
                if ( terminatorByteIndex > -1 )
                {
                    lastBytesSet = true;
                }

                //set count back to zero
                bytesSinceLastCommand = 0;

            }
            else
            {
                //less bytes than full command have been sent, increment the counter
                bytesSinceLastCommand = newTotalBytes;
            }

            if ( lastBytesSet )
            {
                response = new byte[IntensitySensorCommand.COMMAND_SIZE];
                // Start of the frame: terminator index minus 21.
                int newBytesIndex = terminatorByteIndex - IntensitySensorCommand.COMMAND_SIZE + 1;

                for ( int i = 0; i < IntensitySensorCommand.COMMAND_SIZE; i++ )
                {
                    response[i] = responseBuffer[newBytesIndex++];
                }

                // Zeroes the whole buffer so stale bytes cannot be mistaken for a later
                // terminator.
                clearBuffer( responseBuffer );

                // Set before the callback runs, because callbacks and waitForResponse read it.
                responseValid = IntensitySensorCommand.validateChecksum( response );

                if ( responseHandler != null )
                {
                    responseHandler.Invoke( response );
                }
            }
        }

        private void clearBuffer( byte[] buffer )
        {
            for ( int i = 0; i < buffer.Length; i++ )
            {
                buffer[i] = 0x0;
            }
        }

        /// <summary>
        /// Always writes exactly 22 bytes from the command's own array. The per-byte path is needed
        /// when characterWriteSleepTime is positive.
        /// </summary>
        private void sendCommand(IntensitySensorCommand command)
        {
            //must add delay to commands
            if ( characterWriteSleepTime > 0 )
            {
                for ( var i = 0; i < IntensitySensorCommand.COMMAND_SIZE; i++ )
                {
                    serialPort.Write( command.getBytes(), i, 1 );
                    System.Threading.Thread.Sleep( characterWriteSleepTime );        
                }
            }
            else
            {
                serialPort.Write( command.getBytes(), 0, IntensitySensorCommand.COMMAND_SIZE );                
            }                
        }

        /// <summary>
        /// Returns {thermistor, photodiode, calibrated} for the chosen sensor, or null on timeout
        /// or a bad checksum. calibratedRead only changes the command code sent.
        /// </summary>
        public Int32[] readSensor(byte sensor, byte averages, bool calibratedRead)
        {
            Int32[] readings = null;
            waitingForResponse = true;
            responseHandler = readSensorCallback;
            readSensorCommand = new ReadSensorCommand( deviceAddress, sensor, averages, calibratedRead );
            sendCommand(readSensorCommand);
            if ( waitForResponse() )
            {
                readings = new Int32[3];

                readings[0] = (Int32)responseData[0];
                readings[1] = (Int32)responseData[1];
                readings[2] = (Int32)responseData[2];                
            }
            return readings;
        }

        /// <summary>
        /// Returns the four constants stored for the sensor index, or null on failure.
        /// </summary>
        public Double[] readCalibration(byte sensor)
        {            
            Double[] calibrationConstants = null;       
            waitingForResponse = true;
            responseHandler = readCalibrationCallback;            
            readCalibrationCommand = new ReadCalibrationCommand(deviceAddress,sensor);
            sendCommand(readCalibrationCommand);
            if (waitForResponse())
            {
                calibrationConstants = new Double[4];
                for (int i = 0; i < 4; i++)
                {
                    Double value = (Double)responseData[i];
                    calibrationConstants[i] = value;
                }                
            }            
            return calibrationConstants;
        }

        /// <summary>
        /// Reads the info record by using the one-argument ReadCalibrationCommand, which asks for
        /// index 7.
        /// </summary>
        public CalibrationMetaData readCalibrationMetaData()
        {
            CalibrationMetaData md = null;

            waitingForResponse = true;
            responseHandler = readCalibrationMetaDataCallback;
            readCalibrationCommand = new ReadCalibrationCommand(deviceAddress);
            sendCommand(readCalibrationCommand);
            if (waitForResponse())
            {
                md = (CalibrationMetaData)responseData[0];
            }
            return md;
        }

        /// <summary>
        /// True only when a reply with a valid checksum arrives within the timeout. The reply's
        /// content is not checked.
        /// </summary>
        public Boolean writeCalibrationData(Sensor sensor, byte sensorIndex,Double A,Double B,Double C,Double D)
        {
            waitingForResponse = true;
            responseHandler = writeCalibrationDataCallback;            
            writeCalibrationCommand = new WriteCalibrationCommand(deviceAddress,sensorIndex);

            writeCalibrationCommand.setConstants(A, B, C, D);
            sendCommand(writeCalibrationCommand);
            if (waitForResponse())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an info-record frame from the sensor's serial number, model number and two dates.
        /// The result is true only when a valid reply arrives in time.
        /// </summary>
        public Boolean writeCalibrationMetaData(Sensor sensor)
        {
            waitingForResponse = true;
            responseHandler = writeCalibrationMetaDataCallback;
            writeCalibrationCommand = new WriteCalibrationCommand(deviceAddress);
            writeCalibrationCommand.setCalibrationInfo(sensor.SerialNumber, (UInt32)sensor.ModelNumber, sensor.CalibrationDate, sensor.NextCalibrationDate); 
            sendCommand(writeCalibrationCommand);
            if (waitForResponse())
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Sent with address 0 rather than deviceAddress. Returns the address byte of the reply, or
        /// -1 on timeout or a bad checksum.
        /// </summary>
        public Int32 readAddress()
        {
            Int32 address = -1;
            waitingForResponse = true;
            responseHandler = readAddressCallback;
            readDeviceAddressCommand = new ReadDeviceAddressCommand();
            sendCommand(readDeviceAddressCommand);
            if (waitForResponse())
            {
                address = (byte)responseData[0];               
            }
            return address;
        }

        /// <summary>
        /// Returns the revision byte, 0 to 255, or -1 on failure.
        /// </summary>
        public Int32 readRevision()
        {
            Int32 revision = -1;
            waitingForResponse = true;
            responseHandler = readRevisionCallback;
            readDeviceRevisionCommand = new ReadDeviceRevisionCommand(deviceAddress);
            sendCommand(readDeviceRevisionCommand);
            if ( waitForResponse() )
            {
                revision = (Int32)responseData[0];
            }            
            return revision;
        }

        /// <summary>
        /// Returns the address echoed in the reply, or -1. deviceAddress is not changed here, so
        /// later commands keep the old address until setAddress is called.
        /// </summary>
        public Int32 writeAddress(byte address)
        {
            Int32 newAddress = -1;
            waitingForResponse = true;
            responseHandler = writeAddressCallback;
            writeDeviceAddressCommand = new WriteDeviceAddressCommand(address);
            sendCommand(writeDeviceAddressCommand);
            if ( waitForResponse() )
            {
                newAddress = (byte)responseData[0];
            }
            return newAddress;
        }


        #region callbacks
        /// <summary>
        /// Fills responseData only for a valid frame. On a bad frame waitForResponse returns false,
        /// so the stale data is never read.
        /// </summary>
        private void readAddressCallback(byte[] bytes)
        {
            if ( responseValid )
            {
                responseData = new Object[1];
                responseData[0] = readDeviceAddressCommand.getDevice( bytes );
            }
            waitingForResponse = false;
        }

        /// <summary>
        /// Write replies carry nothing used, so clearing the flag is all that is needed.
        /// </summary>
        private void writeCalibrationMetaDataCallback(byte[] bytes)
        {            
            waitingForResponse = false;
        }


        private void writeCalibrationDataCallback(byte[] bytes)
        {            
            waitingForResponse = false;
        }

        /// <summary>
        /// Boxes the four constants as Double, which readCalibration unboxes.
        /// </summary>
        private void readCalibrationCallback(byte[] bytes)
        {
            responseData = new Object[4];
            Double[] calibrationConstants = readCalibrationCommand.getCalibrationConstants(bytes);
            for (int i = 0; i < 4; i++)
            {
                responseData[i] = calibrationConstants[i];
            }
            waitingForResponse = false;
        }

        private void readCalibrationMetaDataCallback(byte[] bytes)
        {
            responseData = new Object[1];
            responseData[0] = readCalibrationCommand.getCalibrationMetaData(bytes);
            waitingForResponse = false;
        }

        private void writeAddressCallback(byte[] bytes)
        {
            responseData = new Object[1];
            responseData[0] = writeDeviceAddressCommand.getDevice(bytes);
            waitingForResponse = false;
        }

        /// <summary>
        /// The order thermistor, photodiode, calibrated is the order readSensor copies into its
        /// array.
        /// </summary>
        private void readSensorCallback(byte[] bytes)
        {            
            responseData = new Object[3];
            responseData[0] = readSensorCommand.GetThermistorReading(bytes);
            responseData[1] = readSensorCommand.GetPhotodiodeVoltage(bytes);
            responseData[2] = readSensorCommand.GetCalibratedReading(bytes);
            waitingForResponse = false;
        }

        private void readRevisionCallback(byte[] bytes)
        {                     
            responseData = new Object[1];           
            responseData[0] = readDeviceRevisionCommand.getRevision( bytes );
            waitingForResponse = false;
        }
        #endregion

        /// <summary>
        /// The reply only ends the wait. Success or timeout is not reported to the caller.
        /// </summary>
        public void setLed(bool on)
        {
            waitingForResponse = true;
            responseHandler = bytes => waitingForResponse = false;
            LedCommand led = new LedCommand(deviceAddress);
            led.turnOn( on );
            sendCommand(led);
            waitForResponse();                    
        }

        /// <summary>
        /// Like setLed, this sends, waits up to the timeout and reports no result.
        /// </summary>
        public void SetThermostatParamaters(bool on, Double lowerLimit, Double upperLimit)
        {        
            waitingForResponse = true;
            responseHandler = bytes => waitingForResponse = false;
            ThermostatParametersCommand thermostatParamaters = new ThermostatParametersCommand(deviceAddress, on, lowerLimit, upperLimit);            
            sendCommand(thermostatParamaters);
            waitForResponse();
        }

        /// <summary>
        /// Polls every 10 ms for up to about 2 s. It is true only if a callback cleared the flag in
        /// time and the last frame's checksum was valid.
        /// </summary>
        private Boolean waitForResponse()
        {
            Int32 sleepTime = 10;
            Boolean timedOut = false;
            var timeoutTime = DateTime.Now + new TimeSpan( 0, 0, 2 );            
            while (waitingForResponse && !timedOut)
            {                              
                System.Threading.Thread.Sleep(sleepTime);
                // Mono's SerialPort never raises DataReceived, so bytes that have arrived are
                // handed to its handler here.
                if (serialPort.IsOpen && serialPort.BytesToRead > 0)
                {
                    DataReceivedHandler(serialPort, null);
                }
                if ( DateTime.Now > timeoutTime ) {
                    timedOut = true;
                }                
            }
            return !timedOut && responseValid;
        }

        /// <summary>
        /// Reads both sensors
        /// </summary>
        public Dictionary<Int32, Int32[]> readSensors(Int32 numberOfAverages, bool calibratedRead)
        {
            // Values 1 to 254 are used as given. Zero, negatives and anything from 255 up become
            // 255; for example 300 gives 255 and 0 gives 255.
            byte averages = 0xFF; // max 8 bit value

            if (numberOfAverages < averages && numberOfAverages > 0)
            {
                averages = (byte)numberOfAverages;
            }

            Dictionary<Int32, Int32[]> results = new Dictionary<Int32, Int32[]>();

            // Reads sensor 0 and then sensor 1, pausing 100 ms after each. If either read fails,
            // null is returned and any earlier reading is discarded.
            for (byte sensor = 0; sensor < 2; sensor++)
            {
                Int32[] reading = readSensor(sensor, averages, calibratedRead);
                if (reading == null)
                {
                    return null;
                }
                results.Add((Int32)sensor, reading);
                // sleep for 100 ms between reads
                System.Threading.Thread.Sleep( 100 );
            }
            return results;
        }          
    }
}
