namespace SolreNix.SystemB
{
    /// <summary>
    /// Channel numbers that address the tester itself rather than one output channel.
    /// </summary>
    public static class ModuleCommand
    {
        public const int DUMMY_MODULE = 0xFF;
    }
}
