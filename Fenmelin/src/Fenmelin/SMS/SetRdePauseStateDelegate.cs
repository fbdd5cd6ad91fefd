namespace Fenmelin.SMS
{
    /// <summary>
    /// Pauses or resumes the polling of the RDE at the address, so another window can talk to it.
    /// </summary>
    public delegate void SetRdePauseStateDelegate(string ipAddress, bool pause);
}
