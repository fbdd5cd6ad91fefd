namespace SolreNix.SystemB
{
    /// <summary>
    /// The SysCmd byte of a System B datagram. Codes that the legacy CommandInterpreter sends as
    /// numbers keep those numbers: SWEEP_IV 0x54, HV_PS_ON 0x49, READ 0x61, TEMP_READ 0x64 and
    /// NVMCAL_WRITE_2 0xA9, with its reading twin NVMCAL_READ 0xA1. The tracking modes keep the codes that RecipeDownloadForm writes into a
    /// channel's block for the PLC to send: 0x70 interval IV only, 0x74 MPPT, 0x78 fixed voltage,
    /// 0x7A VOC, 0x7C fixed current, 0x7E ISC.
    /// </summary>
    public enum SystemCommand : byte
    {
        DO_NOTHING = 0x00,
        HEARTBEAT = 0x01,
        DEBUG_MESSAGE = 0x02,
        DEVICE_REPLY_READY = 0x03,

        SW_REV = 0x10,
        GET_IP_ADDR = 0x11,
        GET_MAC_ADDRESS = 0x12,
        READ_CONTROLLER_BOARD_TEMPERATURE = 0x13,
        GET_THERM_TRIP = 0x14,
        GET_BATT_TRIP = 0x15,
        GET_BATT_RECHARGE = 0x16,
        RST_SW = 0x17,
        FIRMWARE_CHECK = 0x18,
        LED_ON = 0x19,
        LED_OFF = 0x1A,

        TURN_OUTPUT_ON = 0x20,
        TURN_OUTPUT_OFF = 0x21,
        SET_V_OUT = 0x22,
        SET_V_OUT_PHYSICAL = 0x23,
        SET_OUTPUT_CHANNEL_HVPSM = 0x24,
        ADC_DIRECT_ENG = 0x25,
        SWEEP_ENG = 0x26,
        SET_V_RAMP = 0x27,
        NVMCAL_WRITE_CRC = 0x28,
        NVMCAL_RELOAD = 0x29,
        SET_SENSE_RESISTOR_ENG = 0x2A,
        READ_RAILS = 0x2B,
        READ_VF = 0x2C,
        READ_HEATSINK_THERMISTORS = 0x2D,
        ENTER_MODE = 0x2E,
        EXIT_TRACK = 0x2F,

        REF_CELL_READ = 0x30,
        REF_CELL_RTD_READ = 0x31,
        GET_AC_POWER = 0x32,
        SET_AC_POWER = 0x33,
        GET_SPI_BAUD = 0x34,
        SET_SPI_BAUD = 0x35,
        GET_I2C_BAUD = 0x36,
        SET_I2C_BAUD = 0x37,
        SET_BATT_TRIP = 0x38,
        SET_BATT_RECHARGE = 0x39,
        SET_MAC_ADDRESS = 0x3A,

        HV_PS_ON = 0x49,
        SWEEP_IV = 0x54,
        READ = 0x61,
        TEMP_READ = 0x64,
        INTERVAL_IV = 0x70,
        SAMPLE_TRACK = 0x72,
        MPP_TRACK = 0x74,
        START_TRACK = 0x76,
        VOLTAGE_TRACK = 0x78,
        VOC_TRACK = 0x7A,
        CURRENT_TRACK = 0x7C,
        ISC_TRACK = 0x7E,
        NVMCAL_READ = 0xA1,
        NVMCAL_WRITE_2 = 0xA9
    }
}
