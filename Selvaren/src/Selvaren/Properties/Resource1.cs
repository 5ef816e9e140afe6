namespace Selvaren
{
    /// <summary>
    /// The library's message texts.
    /// </summary>
    internal static class Resource1
    {
        /// <summary>
        /// {0} is the saved file's name.
        /// </summary>
        internal const string FileSaveSuccessful = "فایل {0} با موفقیت ذخیره شد";
    }
}
