// Stand-in for the program's hidden images (BrivoRia.Properties.Resources). The real art is
// hidden from a reader and is not decoded here: every image the main window asks for is a blank
// 16x16 placeholder.
using System.Drawing;

namespace BrivoRia.Properties
{
    internal static class Resources
    {
        static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap BitmapResource02() { return Blank(); }
        internal static Bitmap BitmapResource05() { return Blank(); }
        internal static Bitmap BitmapResource06() { return Blank(); }
        internal static Bitmap BitmapResource09() { return Blank(); }
        internal static Bitmap BitmapResource10() { return Blank(); }
        internal static Bitmap BitmapResource11() { return Blank(); }
        internal static Bitmap BitmapResource12() { return Blank(); }
        internal static Bitmap BitmapResource13() { return Blank(); }
        internal static Bitmap BitmapResource15() { return Blank(); }
        internal static Bitmap BitmapResource16() { return Blank(); }
        internal static Bitmap BitmapResource17() { return Blank(); }
        internal static Bitmap PingImage() { return Blank(); }
    }
}
