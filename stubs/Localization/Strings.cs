// Stand-in for the library's hidden string table (Localization.Strings). The real texts are
// hidden from a reader and are not decoded here: every id gives a visible placeholder, "#" and
// the id, so what depends on a hidden text stays as it is.
namespace Localization
{
    internal static class Strings
    {
        internal static string Get(int id)
        {
            return "#" + id;
        }
    }
}
