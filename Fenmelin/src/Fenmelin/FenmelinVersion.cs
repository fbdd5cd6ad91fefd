using System;

namespace Fenmelin
{
    /// <summary>
    /// The version of the Fenmelin assembly, shown in the programs' windows and stored with test
    /// readings.
    /// </summary>
    public static class FenmelinVersion
    {
        private static Version AssemblyVersion
        {
            get { return typeof(FenmelinVersion).Assembly.GetName().Version; }
        }

        /// <summary>
        /// The assembly version as "a.b.c.d".
        /// </summary>
        public static string GetVersion()
        {
            return AssemblyVersion.ToString();
        }

        /// <summary>
        /// The revision, the last part of the assembly version.
        /// </summary>
        public static int GetRevision()
        {
            return AssemblyVersion.Revision;
        }
    }
}
