namespace Fenmelin.Hardware
{
    /// <summary>
    /// One lamp ballast as the PLC reports it. PlcMemoryOffset is its word in the ballast status,
    /// error, power and address files and its bit in the on and enabled files, counted row-major
    /// over the lamp grid.
    /// </summary>
    public class Ballast
    {
        private readonly Chamber _chamber;

        public Ballast(string name, int index, Chamber chamber)
        {
            Name = name;
            PlcMemoryOffset = index;
            _chamber = chamber;
        }

        public string Name { get; private set; }
        public int PlcMemoryOffset { get; private set; }
        public short DigitalAddress { get; private set; }
        public short State { get; private set; }
        public short Error { get; private set; }
        public short Power { get; private set; }
        public bool On { get; private set; }
        public bool Enabled { get; private set; }

        /// <summary>
        /// Codes 0 and 5 are not errors, and no code counts while the status is 0.
        /// </summary>
        public bool HasError
        {
            get { return Error != 0 && Error != 5 && State != 0; }
        }

        public void SetDigitalAddress(short address)
        {
            DigitalAddress = address;
        }

        /// <summary>
        /// An error is recorded on the chamber once, on the poll where the ballast first reports it
        /// or reports a different code.
        /// </summary>
        public void UpdateBallastStatus(short status, short error, short power, bool on, bool enabled)
        {
            bool hadError = HasError;
            short lastError = Error;
            State = status;
            Error = error;
            Power = power;
            On = on;
            Enabled = enabled;
            if (HasError && (!hadError || error != lastError))
            {
                // This runs on the PLC update loop, which a failed log or alert must not stop.
                try
                {
                    _chamber.RecordBallastError(PlcMemoryOffset, (MadliError)error);
                }
                catch (System.Exception e)
                {
                    new FenmelinException(e);
                }
            }
        }
    }
}
