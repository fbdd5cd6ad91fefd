/*
 * Defines the common 12-byte command packet. The constructor allocates a zeroed buffer, and each
 * derived command's constructor writes its code into byte 0 and its fields into later bytes.
 * Callers then read the bytes, the timeout and the retry settings through the getters. Any byte a
 * command leaves unset goes out as zero.
 */
using System.Text;

namespace SolreNix_System
{
    public class IvSystemCommand
    {
        /// <summary>
        /// Always COMMAND_BYTE_COUNT long. Derived constructors run after this class's constructor,
        /// so they can index it directly.
        /// </summary>
        protected byte[] data;
        protected int timeout = 10;      //in seconds.
        /// <summary>
        /// Derived constructors may change these defaults, as the demo and voltage ramp commands do
        /// with the timeout.
        /// </summary>
        protected int retryAttempts = 3;
        protected int timeBetweenRetries = 5;

        public const int COMMAND_BYTE_COUNT = 12;

        public IvSystemCommand()
        {
            this.data = new byte[COMMAND_BYTE_COUNT];
        }

        public int Timeout
        {
            get { return this.timeout; }
        }
        public int RetryAttempts
        {
            get { return this.retryAttempts; }
        }
        public int TimeBetweenRetries
        {
            get { return this.timeBetweenRetries; }
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that changes it changes this command.
        /// </summary>
        public byte[] getCommandData()
        {
            return data;
        }

        /// <summary>
        /// Writes each byte in decimal followed by a space, including after the last one, so a read
        /// command with byte 1 = 1 starts "4 1 0 ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            foreach (byte b in data)
            {
                s.Append(b);
                s.Append(" ");
            }
            return s.ToString();
        }


        /// <summary>
        /// The value of each member is what byte 0 receives through a byte cast, and all of them
        /// fit in one byte.
        /// </summary>
        public enum CommandCode
        {
            COMMAND_DONOTHING = 0x00,
            COMMAND_VOLTAGERAMP = 0x01,
            COMMAND_SET_VOUT = 0x02,
            COMMAND_READ = 0x04,
            COMMAND_TURNON_HV = 0x05,
            COMMAND_TURNOFF_HV = 0x06,
            COMMAND_BOARD_REV = 0x07,
            COMMAND_OC_NVMCAL_W = 0x0A,
            COMMAND_OC_NVMCAL_R = 0x0B,
            COMMAND_OC_NVMCAL_ERASE = 0x0C,
            COMMAND_READ_TEMP_CARD = 0x11,
            COMMAND_FAST_READ = 0x13,
            COMMAND_SET_AUTORANGE_LOW = 0x15,
            COMMAND_SET_AUTORANGE_HIGH = 0x16,
            COMMAND_SET_OC_CHANNEL = 0x18,
            COMMAND_SET_READ_REF = 0x19,
            COMMAND_OC_NVMCAL_WRITE_2 = 0x1F,
            COMMAND_OC_NVMCAL_WRITEZEROS = 0x20,
            COMMAND_OC_NVMCAL_READ = 0x21,
            COMMAND_OC_READ_VERSION = 0x25,
            COMMAND_OC_RIPPLE = 0x32,
            COMMAND_UC_NVM_WRITE = 0x40,
            COMMAND_UC_NVM_READ = 0x41,
            COMMAND_SET_REFERENCE_VOLTAGE = 0x55,
            COMMAND_SET_CURRENT_LIMIT = 0x1A,
            COMMAND_TOGGLE_LED = 0x90,
            COMMAND_OC_NVMCAL_WRITE_5S = 0xCF,
            COMMAND_DEMO_LIGHT_IV = 0x66,
            COMMAND_USB_RESET = 0xAA,
            COMMAND_REBOOT = 0x69,
            COMMAND_SET_IP_ADDRESS = 0xee


        }

    }
}
