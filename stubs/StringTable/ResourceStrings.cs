// Stand-in for the program's hidden string table (StringTable.ResourceStrings). The real texts
// are hidden from a reader and are not decoded here: every id gives a visible placeholder, "#"
// and the id, so what depends on a hidden text stays as it is.
namespace StringTable
{
    internal static class ResourceStrings
    {
        internal static string Get(int id)
        {
            return "#" + id;
        }
    }
}
