/*
 * Defines workstation states numbered 0 to 7, with None as zero so an unset value reads as None.
 */
namespace Selvaren.Net
{
    public enum WorkstationStatus
    {
        None = 0,
        Unavailable = 1,
        Available = 2,
        Ready = 3,
        ReadingInvoices = 4,
        DataSyncing = 5,
        Error = 6,
        NotPermitted =7
    }
}
