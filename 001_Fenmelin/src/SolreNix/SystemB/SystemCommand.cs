namespace SolreNix.SystemB
{
    /// <summary>
    /// The SysCmd byte of a System B datagram. Codes that the legacy CommandInterpreter sends as
    /// numbers keep those numbers: SWEEP_IV 0x54, HV_PS_ON 0x49, READ 0x61, TEMP_READ 0x64 and
    /// NVMCAL_WRITE_2 0xA9.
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

        MPP_TRACK = 0x30,
        ISC_TRACK = 0x31,
        VOC_TRACK = 0x32,
        SAMPLE_TRACK = 0x33,
        VOLTAGE_TRACK = 0x34,
        CURRENT_TRACK = 0x35,
        START_TRACK = 0x36,
        INTERVAL_IV = 0x37,

        HV_PS_ON = 0x49,
        SWEEP_IV = 0x54,
        READ = 0x61,
        TEMP_READ = 0x64,
        NVMCAL_WRITE_2 = 0xA9
    }
}
