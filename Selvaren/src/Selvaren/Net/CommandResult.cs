/*
 * Defines result codes: zero for success, distinct positive values from 1 to 28 for kinds of
 * failure, and one negative value outside both ranges.
 */
namespace Selvaren.Net
{
    public enum CommandResult
    {
        /// <summary>
        /// An enum's default is zero, so an unset CommandResult reads as OK rather than None.
        /// </summary>
        None = -1,
        OK = 0,
        Failed = 1,
        Timeout = 2,
        ConnectionFailed = 3,
        BadFormatDataReceived = 4,
        SendingDataFailed = 5,
        ReceivingDataFailed = 6,
        BadFormatDataSending = 7,
        NullObject = 8,
        PLUListEmpty = 9,
        UserNameOrPasswordEmpty = 10,
        ListEmpty = 11,
        IncorrectNumberOfList = 12,
        Busy = 13,
        NoIvoice = 14,
        WorkstationUnavailable = 15,
        ReportListEmpty = 16,
        BadSendingDataLength = 17,
        InvalidIPFormat = 18,
        CanceledByUser = 19,
        ExceptionError = 20,
        DuplicatedHotkey = 21,
        InvalidIP = 22,
        NotPermitted = 23,
        MessageEmpty = 24,
        ReadInvoiceDisabled = 25,
        CommandDisabled = 26,
        DuplicateIP = 27,
        InvalidNumberOfItems = 28
    }
}
