// Stand-in for the FslWinusb WinUSB wrapper (P/Invoke into Windows' winusb.dll) and the
// calibration and test fixture (CTF) on the other end of the cable; neither can be had here.
// The fixture is present: opening its device interface GUID succeeds, the two pipes answer, the
// pin state written to the OUT pipe reads back from the IN pipe, with the fixture's firmware
// revision in the next two bytes.
using System;

namespace FslWinusb
{
    public class FslWinusb
    {
        public struct USB_INTERFACE_DESCRIPTOR
        {
            public byte bLength, bDescriptorType, bInterfaceNumber, bAlternateSetting, bNumEndpoints,
                bInterfaceClass, bInterfaceSubClass, bInterfaceProtocol, iInterface;
        }

        public struct WINUSB_PIPE_INFORMATION
        {
            public int PipeType;
            public byte PipeId;
            public ushort MaximumPacketSize;
            public byte Interval;
        }

        const ushort FirmwareRevision = 0x0102;
        readonly byte[] _pins = new byte[2];
        bool _open;

        public bool usb_open_device(Guid deviceInterface)
        {
            return _open = true;
        }

        public void usb_Free()
        {
            _open = false;
        }

        public bool usb_GetCurrentAlternateSetting(ref byte setting)
        {
            setting = 0;
            return _open;
        }

        public bool usb_QueryInterfaceSettings(byte alternateSetting, ref USB_INTERFACE_DESCRIPTOR descriptor)
        {
            descriptor.bLength = 9;
            descriptor.bDescriptorType = 4;
            descriptor.bNumEndpoints = 2;
            descriptor.bInterfaceClass = 0xFF;
            return _open;
        }

        /// <summary>Pipe 0 is the IN endpoint 0x81, pipe 1 the OUT endpoint 0x01, both bulk.</summary>
        public bool usb_QueryPipe(byte alternateSetting, byte pipeIndex, ref WINUSB_PIPE_INFORMATION pipe)
        {
            pipe.PipeType = 2;
            pipe.PipeId = pipeIndex == 0 ? (byte)0x81 : (byte)0x01;
            pipe.MaximumPacketSize = 64;
            return _open && pipeIndex < 2;
        }

        public bool usb_SetPipePolicy(byte pipeId, uint policyType, uint valueLength, ref uint value)
        {
            return _open;
        }

        public bool usb_WritePipe(byte pipeId, ref byte[] buffer, uint bufferLength, ref uint lengthTransferred)
        {
            if (!_open || pipeId != 0x01) return false;
            _pins[0] = buffer[0];
            _pins[1] = buffer[1];
            lengthTransferred = bufferLength;
            return true;
        }

        public bool usb_ReadPipe(byte pipeId, ref byte[] buffer, uint bufferLength, ref uint lengthTransferred)
        {
            if (!_open || pipeId != 0x81) return false;
            buffer[0] = _pins[0];
            buffer[1] = _pins[1];
            buffer[2] = FirmwareRevision & 0xFF;
            buffer[3] = (byte)(FirmwareRevision >> 8);
            lengthTransferred = bufferLength;
            return true;
        }
    }
}
