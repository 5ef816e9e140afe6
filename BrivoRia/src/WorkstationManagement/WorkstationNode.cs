namespace WorkstationManagement
{
    /// <summary>
    /// One saved terminal of the list that WorkstationManager serializes.
    /// </summary>
    public class WorkstationNode
    {
        public string IP;
        public int Port;
    }
}
