/*
 * Drives an SPI-style transfer in software. A mode number from 0 to 3 sets the CPOL and CPHA
 * flags, and SendSPI walks the send buffer bit by bit, pausing between steps. The caller supplies
 * the mode object and a pause in milliseconds that paces the whole transfer.
 */
using System;
using System.Threading;
using System.Diagnostics.CodeAnalysis;


namespace Fenmelin.Algorithms
{
    class SpiDriver
    {
        public class SpiClockPolarityPhase
        {
            public bool CPOL;
            public bool CPHA;
            /// <summary>
            /// Mode 0 leaves both flags false, 1 sets CPHA, 2 sets CPOL, and 3 or any other value,
            /// such as 5 or -1, sets both.
            /// </summary>
            public SpiClockPolarityPhase(int mode)
            {
                switch (mode)
                {
                    case 0:
                        break;
                    case 1:
                        CPHA = true;
                        break;
                    case 2:
                        CPOL = true;
                        break;
                    case 3:
                    default:
                        CPHA = true;
                        CPOL = true;
                        break;

                }
            }
        }

        /// <summary>
        /// Thread.Sleep throws for a negative pause other than -1, and -1 blocks forever.
        /// </summary>
        private static void Sleep(int pause)
        {
            Thread.Sleep(pause);
        }
        private static void SetChipSelect()
        {

        }
       
        /// <summary>
        /// Requires sendBuffer to hold at least length bytes and clock to be non-null. The total
        /// sleep is 2 + 8 × length pauses, so length 2 with pause 1 sleeps 18 ms.
        /// </summary>
        public static void SendSPI(byte[] sendBuffer, byte[] receiveBuffer, int length, SpiClockPolarityPhase clock,int pause)
        {

            int bufferIndex, bitOut;
            byte clocksPerWord;
            bool dataLineState = false;
            bool CPOL = clock.CPOL;

            Sleep(pause);
            SetChipSelect();
            Sleep(pause);
           

            for (bufferIndex = 0; bufferIndex < length; bufferIndex++)
            {

               
                //Send each bit of the send buffer				
                for (bitOut = 0; bitOut < 8; bitOut++)
                {
                    // Bits are taken least significant first, so for 0x05 bits 0 and 2 are true.
                    bool currentBit = ((sendBuffer[bufferIndex] & (byte)(1 << bitOut)) > 0);
                    for (clocksPerWord = 0; clocksPerWord < 4; clocksPerWord++)
                    {
                        // If we don't need to sample at all, then break out of the bit cycling immediately.
                        
                        if (clock.CPHA == false)
                            break;

                        if (clock.CPOL)
                        {
                          
                          
                            if ((clocksPerWord > 1) && (clocksPerWord != 2) && (clocksPerWord != 3))
                            {
                            }
                           
                                        
                        }
                        else
                        {
                            // Within the 0 to 3 range, only the last two clock steps pass this
                            // test.
                            if (clocksPerWord > 1)
                            {
                            }
                        }
                    }	// Clocks/word for
                  
                    // Set the data line state for the next set of clocks
                    dataLineState = currentBit;
                    Sleep(pause);

                }	// Bits/byte for

            } // Buffer copy for Loop
        }

        public void SetBit(bool clock, bool val)
        {
        }
    }

}
