namespace Session
{
    /// <summary>
    /// States of an invoice exchange's channel, kept by InvoiceSession.
    /// </summary>
    enum ChannelState
    {
        Send,
        Receive,
        Transmit,
        Established
    }
}
