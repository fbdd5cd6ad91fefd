/*
 * Builds a name-to-register map for the chamber PLC once, in the constructor, and hands out typed
 * registers by name. Integers take N7 words 0 to 14 in list order. Bits fill B3 word by word,
 * taking their bit numbers from their place in each array. Strings take ST9 elements 0 to 2, and
 * the PID blocks take PD10 elements 0 to 2. Each getter casts the stored register to the requested
 * type, so a name of another kind throws InvalidCastException and an unknown name throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Fenmelin
{
    /// <summary>
    /// The chamber PLC's registers by name: where in the MicroLogix data table each lives. The
    /// named registers sit in files the fixed addresses of AbMl1400Chamber leave free: integers in
    /// N7, bits in B3 words 0 to 2, strings in ST9, floats in F8 and the fan PIDs in PD10.
    /// </summary>
    public class PlcRegisterDirectory
    {
        private readonly AllenBradley _plc;
        /// <summary>
        /// Keyed by each register's name field; here every register's name and description are the
        /// same string.
        /// </summary>
        private readonly Dictionary<string, AbRegister> _registers = new Dictionary<string, AbRegister>();

        public PlcRegisterDirectory(AllenBradley plc)
        {
            _plc = plc;

            var integers = new AbFile(plc, 7, "N", "Integers");
            string[] integerNames = { "TASK_STATE", "MACHINE_MODE", "HMI_TEMP_SET_POINT", "CURRENT_PROFILE", "CURRENT_RECIPE", "RECIPE_TO_LOAD_PC",
                "CURRENT_TASK_DB_ID", "TASK_1", "CHAMBER_TEMP_WARNING", "CHAMBER_TEMP_LIMIT", "DEFAULT_TEMP_SETPNT",
                "READING_IS_1_A", "READING_IS_2_A", "TEMP_IS_1_A", "TEMP_IS_2_A" };
            for (int i = 0; i < integerNames.Length; i++)
                Add(new AbInteger(integers, i, integerNames[i], integerNames[i]));

            var bits = new AbFile(plc, 3, "B", "Bits");
            string[][] bitWords =
            {
                new[] { "RECIPE_RUNNING", "COOLDOWN_RUNNING", "RECIPE_NEEDS_IV", "IV_CONNECTED", "IV_SYS_INFO_COMPLETE", "IV_SYSTEM_READY", "IV_FINISHED", "IV_UDP_SHOULD_SEND" },
                new[] { "HMI_MADLI_POWER", "HMI_IS_POWER", "HMI_IV_SYS_POWER", "HMI_SAFETY", "HMI_RUN_RECIPE", "HMI_CANCEL_RECIPE", "HMI_START_COOLDOWN", "HMI_LD_RECPE_FROM_PC" },
                new[] { "PC_LOAD_NEEDED", "PC_LOAD_STARTED", "PC_LOAD_COMPLETE" }
            };
            // Words 0 and 1 use bits 0 to 7 and word 2 uses bits 0 to 2; for example, HMI_SAFETY
            // is B3:1/3.
            for (int word = 0; word < bitWords.Length; word++)
                for (int bit = 0; bit < bitWords[word].Length; bit++)
                    Add(new AbBit(bits, word, bit, bitWords[word][bit], bitWords[word][bit]));

            var strings = new AbFile(plc, 9, "ST", "Strings");
            string[] stringNames = { "CURRENT_PROFILE_NAME", "IV_SYSTEM_IP_ADDRESS", "NAME_RECIPE_TO_LOAD" };
            for (int i = 0; i < stringNames.Length; i++)
                Add(new AbString(strings, i, stringNames[i], stringNames[i]));

            var floats = new AbFile(plc, 8, "F", "Floats");
            Add(new AbFloat(floats, 0, "AVG_DUT_TMP", "AVG_DUT_TMP"));
            Add(new AbFloat(floats, 1, "UV_ACCUMULATION", "UV_ACCUMULATION"));
            Add(new AbFloat(floats, 2, "ANALOG_INPUTS", "ANALOG_INPUTS"));
            // The PID weights start at F8:10, so F8:3 to F8:9 have no name here. With fan in the
            // outer loop and source in the inner loop there are 3 × 9 = 27 floats: LS_DUT1 at 10,
            // LS_EC at 18, RS_DUT1 at 19 and EX_EC at 36.
            int offset = 10;
            foreach (string fan in new[] { "LS", "RS", "EX" })
                foreach (string source in new[] { "DUT1", "DUT2", "DUT3", "DUT4", "DUT5", "DUT6", "IN", "EX", "EC" })
                {
                    string name = fan + "_" + source + "_PID_WEIGHT";
                    Add(new AbFloat(floats, offset++, name, name));
                }

            var pids = new AbFile(plc, 10, "PD", "Fan PIDs");
            string[] pidNames = { "LS_FANS_PID", "RS_FANS_PID", "EX_FANS_PID" };
            for (int i = 0; i < pidNames.Length; i++)
                Add(new AbPid(pids, i, pidNames[i], pidNames[i]));
        }

        /// <summary>
        /// A later register with the same name replaces the earlier one instead of throwing.
        /// </summary>
        private void Add(AbRegister register)
        {
            _registers[register.name] = register;
        }

        public AllenBradley getPlc()
        {
            return _plc;
        }

        public AbInteger getIntRegister(string name)
        {
            return (AbInteger)_registers[name];
        }

        public AbBit getBitRegister(string name)
        {
            return (AbBit)_registers[name];
        }

        public AbFloat getFloatRegister(string name)
        {
            return (AbFloat)_registers[name];
        }

        public AbString getStringRegister(string name)
        {
            return (AbString)_registers[name];
        }

        public AbPid getPidRegister(string name)
        {
            return (AbPid)_registers[name];
        }
    }
}
