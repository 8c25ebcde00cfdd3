namespace VsColorManager
{
    /// <summary>
    /// Broadcast messages that the shell passes on to IVsBroadcastMessageEvents; each value is the
    /// Windows message it stands for.
    /// </summary>
    internal enum __VSBROADCASTMESSAGE
    {
        BroadcastMsg_SystemColorChange = 0x0015
    }
}
