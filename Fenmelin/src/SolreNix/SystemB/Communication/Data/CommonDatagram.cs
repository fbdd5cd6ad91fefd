/*
 * An empty internal class with only a parameterless constructor and no state.
 */
namespace SolreNix.SystemB.Communication.Data
{
    internal class CommonDatagram
    {
        public CommonDatagram()
        {
        }
    }
}
