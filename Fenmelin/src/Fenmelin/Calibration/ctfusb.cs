using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FslWinusb;
using System.Threading;

namespace Fenmelin.Calibration
{
    public class CTFUSB
    {
        public enum CTFpins
        {
            Position1 = 0x1,
            Position2 = 0x2,
            Position3 = 0x4,
            Position4 = 0x8,
            Position5 = 0x10,
            Position6 = 0x20,
            Position7 = 0x40,
            Position8 = 0x80,
            Position9 = 0x100,
            Position10 = 0x200,
            Disconnect = 0x400,
            DMM = 0x800,
            VSRC = 0x1000,
            DCDC = 0x2000
        };

        /// <summary>
        /// Builds the 14-bit pin pattern matching CTFpins and drives the fixture to it.
        /// </summary>
        public void SetState(int resistor, bool connected, bool _100mA, bool dcdcOff)
        {
            UInt16 state = 0;

            // resistor is a number between 0 and 10.. 0 means no resistor
            if (resistor > 0)
            {
                // Resistor n from 1 to 10 sets bit n-1. Values of 0 or below set no resistor bit.
                state = (UInt16)(1 << (resistor - 1));
            }

            // what do I want this 16 bit pattern to be..
            state |= (UInt16)((connected ? 0 : 1) << 10); // Disconnect pin, set when not connected
            state |= (UInt16)((_100mA ? 1 : 0) << 11);
            state |= (UInt16)((dcdcOff ? 0 : 1) << 12);
            // Bits 12 and 13 are always opposite, so exactly one of them is set. For example,
            // resistor 3, connected, 100 mA off and DC-DC on gives 0x4 | 0x1000 = 0x1004.
            state |= (UInt16)((dcdcOff ? 1 : 0) << 13); // DCDC off status

            SetState(state);
        }

        /// <summary>
        /// Same layout as the resistor overload, but any mix of positions 1 to 10 can be closed at
        /// once.
        /// </summary>
        public void SetState(bool p1, bool p2, bool p3, bool p4, bool p5, bool p6, bool p7, bool p8, bool p9, bool p10, bool disconnected, bool _100mA, bool dcdcOff)
        {
            UInt16 state = 0;

            // what do I want this 16 bit pattern to be..
            state |= (UInt16)(p1 ? 1 : 0);
            state |= (UInt16)((p2 ? 1 : 0) << 1);
            state |= (UInt16)((p3 ? 1 : 0) << 2);
            state |= (UInt16)((p4 ? 1 : 0) << 3);
            state |= (UInt16)((p5 ? 1 : 0) << 4);
            state |= (UInt16)((p6 ? 1 : 0) << 5);
            state |= (UInt16)((p7 ? 1 : 0) << 6);
            state |= (UInt16)((p8 ? 1 : 0) << 7);
            state |= (UInt16)((p9 ? 1 : 0) << 8);
            state |= (UInt16)((p10 ? 1 : 0) << 9);
            state |= (UInt16)((disconnected ? 1 : 0) << 10);
            state |= (UInt16)((_100mA ? 1 : 0) << 11);
            state |= (UInt16)((dcdcOff ? 0 : 1) << 12);
            state |= (UInt16)((dcdcOff ? 1 : 0) << 13); // DCDC off status

            SetState(state);
        }

        // This will cache the last state so calls to this function are much faster.  
        // If we want a different state, we need to reset the last state value and set a new value.  
        // Otherwise, we just return with no error.
        // This will enforce a timeout on the cached value... calling this function after 1 minute with 
        // the same value should bypass the cache and actually set the requested value in hardware

        private void SetState(UInt16 state)
        {
            // skip the retrieving of the state since we are just going to overwrite it
            // this should make our calls to Set much faster..

			// some sleeps are required to give the CPLD time to settle since we are now using Method 1
            
            if (_cache == null || _cache.needSet(state))
            {
                // Each attempt sends the state, waits 25 ms, then reads it back up to 10 times. At
                // worst that is 10 sends and 100 reads before the exception is thrown.
                const int max_attempts = 10; int count = 0;
                bool state_correct = false; int ret_state = 0;

                while ((count++ < max_attempts) && (state_correct == false))
                {
                    SendState(state);

					System.Threading.Thread.Sleep(25);

                    // attempt many times to get the right answer back -- the CPLD can be slow reporting back sometimes
                    for (int scount = 0; scount < 10; scount++)
                    {
                        // Only the 14 defined pin bits are compared. A reading of 0 is treated as
                        // "not reported yet", so an all-zero target state is confirmed only after
                        // all 10 reads.
                        ret_state = ReadState() & 0x3fff;
                        if (ret_state != 0)
                            break;
                    }
                    state_correct = (ret_state == state);
                }

                if (state_correct == false)
                {
                    throw new Exception(string.Format("Calibration and Test Fixture did not go to desired state within {0} attempts", count));
                }

            }
            // The cache is refreshed even when the hardware write was skipped, so the one-minute
            // window restarts on every call.
            _cache = new CtfCache() { State = state, Timestamp = DateTime.Now };
        }


        /// <summary>
        /// Remembers the last confirmed state so that repeated identical requests skip the USB
        /// round trip.
        /// </summary>
        private class CtfCache
        {
            public UInt16? State;      // 1, 10 bits for up to 10 pins on the board, 1 extra bit for disconnect & another extra bit for dmm disconnect
            public DateTime Timestamp; // when was this value stored?
            public TimeSpan Timeout = new TimeSpan(0, 1, 0);  // default = 1 minute
            public bool needSet(UInt16 newState)
            {
                // Returns true if the state differs or the stored value is older than Timeout.
                if (newState == State && (DateTime.Now <= Timestamp + Timeout))
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Applied as a pipe policy to both endpoints in EndPointInit.
        /// </summary>
        public const UInt32 PIPE_TRANSFER_TIMEOUT = 3; // mSec

        public void Open()
        {
            // Calling this again while connected does nothing. If opening fails, Connected stays
            // false and no exception is raised.
            if (Connected.Equals(false))
            {
                if (myDevice.usb_open_device(myGuid))
                {
                    EndPointInit();
                    Connected = true;
                }
                else
                {
                    Connected = false;
                }
            }
        }

        public void Close()
        {
            if (Connected.Equals(true))
            {
                myDevice.usb_Free();
                Connected = false;
            }
        }

        /// <summary>
        /// The state goes out little-endian in bytes 0 and 1. For example, 0x1404 becomes 0x04,
        /// 0x14.
        /// </summary>
        private void SendState(UInt16 newState)
        {
            UInt32 TransferLength = new UInt32();
            Byte[] stateSendBuffer = new Byte[64];

            // initialize the buffer with STUFF so the firmware that asserts on reception of 0xff doesn't fail :(
            for (Byte stuff = 0; stuff < 64; stuff++)
            {
                // Filled with 0 to 63 so that none of the transmitted bytes is 0xff, which the
                // firmware rejects.
                stateSendBuffer[stuff] = (Byte)stuff; // incrementing stuff just for extra breathing room
            }
            stateSendBuffer[0] = (Byte)(newState & 0xff);
            stateSendBuffer[1] = (Byte)((newState >> 8) & 0xff);

            // Only the first 16 bytes of the buffer are written.
            myDevice.usb_WritePipe(usb_ep1.PipeId, ref stateSendBuffer, 16, ref TransferLength);
        }

        /// <summary>
        /// Returns all 16 bits, unmasked, and as a side effect refreshes the value returned by
        /// GetFirmwareRevision.
        /// </summary>
        public UInt16 GetState()
        {
            return ReadState();
        }

        public bool IsConnected()
        {
            return Connected;
        }

        // /////////////////////////////////////////////////////
        // EndPointInit

        public bool EndPointInit()
        {
            // The same millisecond value is used for both pipes.
            UInt32 Policy = PIPE_TRANSFER_TIMEOUT;
            FslWinusb.FslWinusb.USB_INTERFACE_DESCRIPTOR InterfaceDescriptor = new FslWinusb.FslWinusb.USB_INTERFACE_DESCRIPTOR();
            Byte[] deviceDescriptor = new Byte[255];
            Byte alternateInterfaceSetting = 255;

            //  Your device probably has more interfaces this just uses the first one

            myDevice.usb_GetCurrentAlternateSetting(ref alternateInterfaceSetting);

            // Get the interface descriptor

            myDevice.usb_QueryInterfaceSettings(0, ref InterfaceDescriptor);

            // Get the pipe info

            myDevice.usb_QueryPipe(0, 0, ref usb_ep0);
            // Pipe 1 carries the state writes and pipe 0 carries the state reads.
            myDevice.usb_QueryPipe(0, 1, ref usb_ep1);

            // you really don't need to set policies as the firmware will time out eventually
            // just so I don't get caught in the web.. lets just bail :)

            myDevice.usb_SetPipePolicy(usb_ep0.PipeId, 3, 4, ref Policy);

            return myDevice.usb_SetPipePolicy(usb_ep1.PipeId, 3, 4, ref Policy);
        }


        /// <summary>
        /// Returns 0 until ReadState has run at least once.
        /// </summary>
        public UInt16 GetFirmwareRevision()
        {
            return _version;
        }

        // ///////////////////////////////////////////////////////
        // ReadState

        private UInt16 ReadState()
        {
            UInt32 TransferLength = new UInt32();

            // send the request for state
            Byte[] RetBuffer = new Byte[4];
            bool success = false;

            // Tries up to 99 reads. If all of them fail, the buffer stays zeroed, so both the
            // returned state and _version come back as 0.
            for (int wcount = 1; (success == false) && (wcount < 100); wcount++)
            {
                success = myDevice.usb_ReadPipe(usb_ep0.PipeId, ref RetBuffer, 4, ref TransferLength);
            }

            // Bytes 2 and 3 hold the firmware revision and bytes 0 and 1 hold the pin state, both
            // little-endian.
            _version = ((UInt16)(RetBuffer[3] << 8 | RetBuffer[2]));
            Byte high = RetBuffer[1];
            Byte low = RetBuffer[0];

            return (UInt16)((high << 8) | low);
        }

        private bool Connected;

        FslWinusb.FslWinusb myDevice = new FslWinusb.FslWinusb();

        FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION usb_ep0;  // Endpoint zero
        FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION usb_ep1;

        // As defined in the firmware sketch

        Guid myGuid = new Guid("b08b4510-200d-419f-b113-243327a3d932");

        private CtfCache _cache = null;

        private UInt16 _version = 0;
    }
}
