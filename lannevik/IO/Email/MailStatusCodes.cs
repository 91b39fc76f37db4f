namespace lannevik.IO.Email
{
    /// <summary>
    /// The outcome of a Mail call: Ok, or the step that failed first.
    /// </summary>
    public enum MailStatusCodes
    {
        Ok = 0,
        SenderEmailAddressFailed,
        ReceiverEmailAddressFailed,
        AttachmentFailed,
        SendingFailed,
        ConnectionFailed,
        StatusFailed,
        ReceivingFailed,
        DeleteFailed,
        DisconnectFailed
    }
}
