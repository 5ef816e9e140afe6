namespace Selvaren.Model
{
    /// <summary>
    /// Weight units a workstation can be set to.
    /// </summary>
    public enum WeightUnit
    {
    }

    /// <summary>
    /// The model assembly's name and version, and the weight unit in use.
    /// </summary>
    public static class Global
    {
        public static string DllName
        {
            get { return typeof(Global).Assembly.GetName().Name; }
        }

        public static string DllVersion
        {
            get { return typeof(Global).Assembly.GetName().Version.ToString(); }
        }

        public static WeightUnit ActiveWeightUnit;
    }
}
