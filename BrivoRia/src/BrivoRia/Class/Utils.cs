/*
 * Converts loosely typed values and turns any conversion exception into the caller's default.
 */
using System;

namespace BrivoRia.Class
{
    public static class Utils
    {
        public static int GetInt(object value, int def = 0)
        {
            try
            {
                // Convert maps null to 0 rather than to def, while text such as "12.5" throws and
                // gives def.
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return def;
            }
        }

        public static string GetString(object value, string def = "")
        {
            try
            {
                // A null value throws on ToString, so it yields def.
                return value.ToString().Trim();
            }
            catch (Exception)
            {
                return def;
            }
        }

        public static byte GetByte(object value, byte def = 0)
        {
            try
            {
                // Values outside 0 to 255, such as 300, overflow and give def.
                return Convert.ToByte(value);
            }
            catch (Exception)
            {
                return def;
            }
        }
    }
}
