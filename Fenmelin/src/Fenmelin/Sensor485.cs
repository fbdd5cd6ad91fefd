/*
 * Sensor485 treats a bus of addressed digital sensors as one Sensor. Each added address creates a
 * DigitalSensor in its own list and is also recorded in the inherited address list. Intensities
 * are averaged across the bus. Per-sensor calibration lookups find the DigitalSensor by address
 * with getSensor and forward the call to it. The NVM helpers pack a value into 32 bits, with a
 * base-10 exponent byte above a 24-bit fraction scaled by 2^23, and unpack it again.
 */
using System;
using System.Collections.Generic;

namespace Fenmelin
{
    public class Sensor485: Sensor
    {
        private string _name;
        /// <summary>
        /// This list is separate from the one the inherited Enabled property reads. It starts empty
        /// and is reached only through EnabledSensors.
        /// </summary>
        private List<bool> _isEnabled = new List<bool>();

        private List<DigitalSensor> sensorBus = new List<DigitalSensor>();

        public List<bool> EnabledSensors
        {
            get { return this._isEnabled; }
            set { this._isEnabled = value; }
        }
        public Sensor485(string name):base(name)
        {
            _name = name;
        }
        /// <summary>
        /// Adding the same address twice creates two bus entries, and getSensor then returns only
        /// the first of them.
        /// </summary>
        public override void addAddress(int addr)
        {
            sensorBus.Add(new DigitalSensor(addr));
            availableAddresses.Add(addr);
        }

        /// <summary>
        /// Clearing both lists together keeps the bus and availableAddresses the same length, which
        /// updateUV relies on for its divisor.
        /// </summary>
        public void clearAddresses()
        {
            sensorBus.Clear();
            availableAddresses.Clear();
        }

        
        public override void updateUV(out double uvab, out double uvb)
        {
            // The divisor is the address count, not the bus count; addAddress and clearAddresses
            // keep the two equal.
            int sensors = availableAddresses.Count;
            double tempuvb = 0;
            double tempuvab = 0;
            foreach (DigitalSensor ds in sensorBus)
            {
                tempuvb += ds.getIntensity((int)AbsorptionProfile.UV_B);
                tempuvab += ds.getIntensity((int)AbsorptionProfile.UV_AB);
            }
            if (sensors > 0)
            {
                tempuvb = tempuvb/sensors;
                tempuvab = tempuvab / sensors;
            }
              
            // The UV-B average leaves through uvab and the UV(A+B) average through uvb, the same
            // crossed assignment that Sensor.updateUV makes.
            uvab = tempuvb;
            uvb = tempuvab;

        }

        public string getCalibrationConstants(int sensorAddress, int sensor)
        {
            DigitalSensor ds = getSensor(sensorAddress);
            if (ds != null)
            {
                return ds.getCalibrationConstants(sensor);
            }
                
            
            // An unknown address returns this text with the set number in it, not the address.
            return string.Format("Invalid Sensor {0}", sensor);
            
        }

        public DigitalSensor getSensor(int address)
        {
            foreach (DigitalSensor ds in this.sensorBus)
            {
                if (ds.Address == address)
                {
                    return ds;
                }
            }
            return null;
        }

        /// <summary>
        /// Averages one channel over every bus sensor; an empty bus returns 0.
        /// </summary>
        public override double getIntensity(int sensorLocation)
        {
            double sum = 0;
            foreach (DigitalSensor ds in this.sensorBus)
            {
                sum = sum + ds.getIntensity(sensorLocation);
            }
            if (this.sensorBus.Count > 0)
            {
                sum = sum / this.sensorBus.Count;
            }
            return sum;
        }

        public void getSensorValues(ref List<string> sensorValues)
        {
            foreach (DigitalSensor ds in this.sensorBus)
            {
                sensorValues.Add(string.Format("ID: {0}, PD1: {1},{2}, PD2: {3},{4}", ds.Address, ds.ThermistorVoltageUVB, ds.PhotodioideVoltageUVB,
                    ds.ThermistorVoltageUVAB, ds.PhotodioideVoltageUVAB));
            }
        }

        public uint getCalibrationConstantCode(int sensorAddress, int sensor, string constant)
        {
            DigitalSensor ds = getSensor(sensorAddress);
            if (ds != null)
            {
                return ds.getCalibrationConstantCode(sensor, constant);
            }
            // An unknown address gives 0, the same result DigitalSensor gives for an out-of-range
            // set.
            return 0;
        }

        public new static uint convertToNVMCode(double value)
        {
            uint multiplier = 8388608; //2^23
            uint signedOffset = 16777215;
            double power = 1;
            if (value != 0)
            {
                if (Math.Abs(value) > 1)
                {
                    // For 64.8, power climbs from 1 to 2 because 100 > 64.8. That gives 5435817 in
                    // the low 24 bits and exponent byte 0x02, and decoding 5435817*100/2^23
                    // returns about 64.8.
                    while (Math.Pow(10, power) <= Math.Abs(value))
                    {
                        power++;
                    }
                }
                else
                {
                    while (Math.Pow(10, power) > Math.Abs(value))
                    {
                        power--;
                    }
                    // For |value| up to 1 the loop stops one power too low, so this step back
                    // restores 10^power > |value|; 0.00101 ends at power -2.
                    power++;
                }
            }


            double powerValue = Math.Pow(10, power);
            uint code = (uint)((multiplier / powerValue) * value);
            code = code | 0xff000000;//setting the MSB to 0xff to store the exponent

            //here we are packing to exponent byte and return the value.    This is a packed exponent with the actual value, converted into a 32-bit exponent.
            if (power > 0)
            {
                code = code & ((uint)(Convert.ToByte(power) << 24) + signedOffset);
            }
            else
            {
                // A negative exponent is stored as 255 plus the exponent, so -2 becomes 0xFD.
                power = 255 + power;
                code = code & ((uint)(Convert.ToByte(power) << 24) + signedOffset);
            }

            return code;

        }//end convert to NVMCode

        public new static double convertToNVMVoltage(int code)
        {
            double multiplier = 8388608; //2^23
            byte power = (byte)(code >> 24);// take the MSB of the code
            double decodeDouble = Convert.ToDouble(power);

            code = (code & 0x00ffffff); //clear the exponent, but maintain sign

            // A fraction at or above 2^23 is read as negative by sign-extending it into the top
            // byte.
            if (code >= multiplier)
            {
                code = (int)(code | 0xff000000); //set sign of number
            }

            double powerValue = 10;

            if (power > 127)
            {
                // A byte above 127 means a negative exponent, so 0xFD gives -2 and 847249 decodes
                // to about 0.00101.
                decodeDouble = -(Convert.ToDouble(255 - power));
            }

            powerValue = Math.Pow(10, decodeDouble);

            return (double)(code * powerValue) / multiplier;
        }
    }
}
