/*
 * Turns numeric fault codes into message text. GetFaultCodeMessage looks in the static FaultCodes
 * table first, then falls back to a generic SD card message for unlisted codes from 400 to 699,
 * and returns an empty string for everything else.
 */
using System;
using System.Collections.Generic;

namespace Fenmelin.RDE_Client
{
    class Rde300FaultCodes
    {
        public static String GetFaultCodeMessage(UInt16 code)
        {
            // An exact match wins first, so listed SD card codes keep their own text; for example
            // 402 gives "SDCard File Not Found".
            if (FaultCodes.ContainsKey(code))
            {
                return FaultCodes[code];
            }
            else if (code >= 400 && code < 700)
            {
                // Unlisted codes from 400 up to 699 get this text, so 404 does; 700 falls through
                // to the empty string.
                return "SDCard Filesystem Error";
            }
            else
                return "";
        }

        


           /// <summary>
           /// Public and static, so every caller shares one table; code 0 maps to an empty string,
           /// the same result an unknown code gets.
           /// </summary>
           public static Dictionary<UInt16,string> FaultCodes = new Dictionary<UInt16,string>()
        {
                               {0,"" },
        {1,"Supply voltage out of range" },
        {2,"PCB Temperature out of range" },
        {4,"5V supply low" },
        {7,"Default ethernet mode" },
        {8, "Communication timeout"},
        {16,"PV Ch. 1 - Irradiance out of range" },
        {17,"PV Ch. 2 - Irradiance out of range" },
        {32,"PV Ch. 1 - Current out of range" },

        {33,"PV Ch. 2 - Current out of range" },
        {64,"PV Ch. 1 - Temperature out of range" },
        {65,"PV Ch. 2 - Temperature out of range" },

        {68, "PV Ch. 1 - Measurement period increased"},
        {69,"PV Ch. 2 - Measurement period increased"},

       {72, "PV Ch. 1 - Over power detected, IV sweep aborted"},
        {73,"PV Ch. 2 - Over power detected, IV sweep aborted"},

        {128,"PV Ch. 1 - Voltage out of Range" },
        {129, "PV Ch. 2 - Voltage out of Range"},
        {201,"PV Ch. 1 - Configuration error" },
        {202,"PV Ch. 2 - Configuration error" },
        {300,"Washer min flow error" },
        {301,"Washer max flow error" },

         //sd card error faultcodes
        {401,"SDCard Invalid Function Code" },
        {402,"SDCard File Not Found" },
        {403,"SDCard File Path Not Found" },
        {405,"SDCard Access Denied" },
        {408,"SDCard Insufficient Memory" },
        {416,"SDCard Cannot remove current directory" },
        {419,"SDCard is Write Protected" },
        {420,"SDCard Bad Disk" },
        {424,"SDCard Invalid Length in disk Operation" },
        {426,"SDCard Not a DOS disk" },
        {427,"SDCard Sector not found" },
        {429,"SDCard Write Failure" },
        {430,"SDCard Read Failure" },
        {432,"SDCard Sharing Violation" },
        {480,"SDCard File Already Exists" },
        {501,"SDCard Disk Full" },
        {502,"SDCard Root directory Full" },
        {503,"SDCard EOF" },
        {551,"SDCard Not Initialized" },

        };

    }
}
