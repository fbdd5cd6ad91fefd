using System.Net;
using SolreNix.SystemB;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// A window that works with one IV tester: FindIvSystems hands it the command interpreter of
    /// the tester the user picked, and the local address that the tester's answers come to.
    /// </summary>
    public interface Iv300Form
    {
        void SetUdpClient(BlockingCommandInterpreter bci, IPAddress hostAddress);

        void CloseUdpClient();
    }
}
