using System;
using System.IO;

namespace WorkstationFileSync
{
    /// <summary>
    /// The send folder, next to the program, and the lower-case endings of the files dropped in it.
    /// </summary>
    internal static class Constants
    {
        internal static readonly string DIR_SEND = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Send");
        internal const string FILE_PLU_ALL = ".pluall";
        internal const string FILE_PLU_SINGLE = ".plusingle";
        internal const string FILE_SETTING = ".setting";
        internal const string FILE_USER = ".user";
    }
}
