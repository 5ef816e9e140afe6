/*
 * Converts between the device's wire formats and the model objects in three ways: binary records
 * built from little-endian integers and zero-padded code page 1256 text fields, text records
 * parsed with regular expressions whose patterns and group names come from the localized string
 * table, and raw struct marshalling through temporary unmanaged memory. NetworkSettingToBytes and
 * ReadNetworkSetting use the same field order and widths. FormatPluRecord and ParsePluRecord form
 * a matching text pair. The binary writers build on EncodeFixedString and EncodeLittleEndianInt.
 * The Try parsers fill their outputs with -1 or empty strings first, so callers see those values
 * whenever a pattern does not match.
 */
namespace Protocol
{
    using Localization;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;

    internal class PacketCodec
    {
        internal static bool TryParseHeader(string input, out int id, out string name, out string value)
        {
            // These defaults stay in place when the match fails, so a false result comes with id
            // -1 and an empty name and value.
            id = -1;
            name = value = string.Empty;
            Match m = Regex.Match(input, Strings.Get(824));
            if (!m.Success)
            {
                return false;
            }
            id = Convert.ToInt32(m.Groups[Strings.Get(934)].Value);
            name = m.Groups[Strings.Get(942)].Value;
            value = m.Groups[Strings.Get(954)].Value;
            return true;
        }

        /// <summary>
        /// Copies the first size bytes of data into a temporary unmanaged block and marshals a new
        /// object of the given type from it; Marshal.Copy throws when data holds fewer than size
        /// bytes, and the block is still freed.
        /// </summary>
        internal static object BytesToStruct(byte[] data, int size, Type type)
        {
            IntPtr ptr = Marshal.AllocHGlobal(size);
            object obj;
            try
            {
                Marshal.Copy(data, 0, ptr, size);
                obj = Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                // Freed whether or not the copy and the marshalling succeed.
                Marshal.FreeHGlobal(ptr);
            }
            return obj;
        }

        /// <summary>
        /// Works in the opposite direction to BytesToStruct: size must be at least the marshalled
        /// size of type, because StructureToPtr writes that many bytes into the block, and only the
        /// first size bytes are copied out.
        /// </summary>
        internal static byte[] StructToBytes(object structure, int size, Type type)
        {
            byte[] buffer = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // fDeleteOld is false: the block is fresh from AllocHGlobal and holds no old
                // fields to release.
                Marshal.StructureToPtr(structure, ptr, false);
                Marshal.Copy(ptr, buffer, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return buffer;
        }

        /// <summary>
        /// Builds the network record from nine fixed fields (16+4+20+16+16+20+16+16+16 = 140 bytes)
        /// followed by one zero byte, 141 bytes in all. On a malformed address it returns null with
        /// result InvalidIPFormat; otherwise result is OK.
        /// </summary>
        internal static byte[] NetworkSettingToBytes(Selvaren.Model.netNetworkSetting setting, out Selvaren.Net.CommandResult result)
        {
            List<byte> bytes = new List<byte>();
            result = Selvaren.Net.CommandResult.OK;
            // All four addresses are checked before any byte is added, so no partial record is
            // returned.
            if (!IsValidIp(setting._server_ip) || !IsValidIp(setting._network_ip_mask) || !IsValidIp(setting._local_ip) || !IsValidIp(setting._defult_getway))
            {
                result = Selvaren.Net.CommandResult.InvalidIPFormat;
                return null;
            }
            bytes.AddRange(EncodeFixedString(setting._server_ip, 0x10));
            bytes.AddRange(EncodeLittleEndianInt(setting._port, 4));
            bytes.AddRange(EncodeFixedString(setting._ssid, 20));
            // Security mode and encryption type are sent upper-cased; the other text fields are
            // sent as given.
            bytes.AddRange(EncodeFixedString(setting._security_mode.ToUpper(), 0x10));
            bytes.AddRange(EncodeFixedString(setting._encrypt_type.ToUpper(), 0x10));
            bytes.AddRange(EncodeFixedString(setting._wskey, 20));
            bytes.AddRange(EncodeFixedString(setting._local_ip, 0x10));
            bytes.AddRange(EncodeFixedString(setting._network_ip_mask, 0x10));
            bytes.AddRange(EncodeFixedString(setting._defult_getway, 0x10));
            // ReadNetworkSetting stops after the nine fields and does not read this trailing zero.
            bytes.Add(0);
            return bytes.ToArray();
        }

        private static bool IsValidIp(string address)
        {
            // The pattern from the string table decides the overall shape; the loop below then
            // rejects any dot-separated part above 255, so a part such as 300 fails even when the
            // pattern accepts it.
            if (!Regex.IsMatch(address, Strings.Get(0x3c6)))
            {
                return false;
            }
            string[] parts = address.Split(new char[] { '.' });
            foreach (string part in parts)
            {
                if (Convert.ToInt32(part) > 0xff)
                {
                    return false;
                }
            }
            return true;
        }

        internal static Selvaren.Model.netNetworkSetting ReadNetworkSetting(BinaryReader reader)
        {
            Selvaren.Model.netNetworkSetting setting = new Selvaren.Model.netNetworkSetting();
            // Mirrors NetworkSettingToBytes field for field.
            setting._server_ip = ReadFixedString(reader, 0x10);
            byte[] bytes = reader.ReadBytes(4);
            setting._port = (bytes[0] + (bytes[1] * 0x100)) + (bytes[2] * 0x10000);
            setting._ssid = ReadFixedString(reader, 20);
            setting._security_mode = ReadFixedString(reader, 0x10);
            setting._encrypt_type = ReadFixedString(reader, 0x10);
            setting._wskey = ReadFixedString(reader, 20);
            setting._local_ip = ReadFixedString(reader, 0x10);
            setting._network_ip_mask = ReadFixedString(reader, 0x10);
            setting._defult_getway = ReadFixedString(reader, 0x10);
            return setting;
        }

        /// <summary>
        /// Reads a fixed-width text field as EncodeFixedString writes it: code page 1256, with the
        /// zero padding trimmed off.
        /// </summary>
        private static string ReadFixedString(BinaryReader reader, int length)
        {
            byte[] bytes = reader.ReadBytes(length);
            // A short read at the end of the stream gives fewer bytes. Trimming removes only
            // trailing zeros, so a zero inside the field stays in the string.
            return Encoding.GetEncoding(0x4e8).GetString(bytes, 0, bytes.Length).TrimEnd('\0');
        }

        internal static byte[] FormatPluRecord(Selvaren.Model.netPLU plu)
        {
            // Memory is written one lower than the model value, as in PluToBytes, and
            // ParsePluRecord adds the one back. Unit and attrib are written as characters.
            // change_price picks one of two table strings, and its true string is the one
            // ParsePluRecord compares against.
            string record = string.Format(Strings.Get(0x40c), new object[] { plu.memory - 1, plu.prod_id, plu.price, plu.discount, plu.name, plu.barcode, (char)plu.unit, (char)plu.attrib, plu.tax, plu.change_price ? Strings.Get(0x48c) : Strings.Get(0x47e), plu.purchase_price, plu.stock, plu.point_order });
            return Encoding.GetEncoding(0x4e8).GetBytes(record);
        }

        internal static byte[] EncodeIntAsText(int value)
        {
            // Writes the decimal digits as text, so 42 becomes the two bytes of "42", and a
            // negative value keeps its minus sign.
            return Encoding.GetEncoding(0x4e8).GetBytes(value.ToString());
        }

        /// <summary>
        /// Binary PLU record: four 4-byte integers, the 30-byte name, the barcode field, four
        /// single bytes, six 4-byte integers (the first three always zero), then the reserve byte
        /// and three zero bytes, for 78 bytes plus the barcode width. Any exception during
        /// encoding, such as a byte conversion overflowing, turns into a null return.
        /// </summary>
        internal static byte[] PluToBytes(Selvaren.Model.netPLU plu)
        {
            try
            {
                // The null barcode is replaced on the caller's own object, so the change remains
                // after this call.
                if (plu.barcode == null)
                {
                    plu.barcode = "";
                }
                List<byte> bytes = new List<byte>();
                bytes.AddRange(EncodeLittleEndianInt(plu.memory - 1, 4));
                bytes.AddRange(EncodeLittleEndianInt(plu.prod_id, 4));
                bytes.AddRange(EncodeLittleEndianInt(Convert.ToInt32(plu.price), 4));
                bytes.AddRange(EncodeLittleEndianInt(Convert.ToInt32(plu.discount), 4));
                bytes.AddRange(EncodeFixedString(plu.name, 30));
                // The field is one byte longer than the barcode length because EncodeFixedString
                // always zeroes the final byte of a field.
                bytes.AddRange(EncodeFixedString(plu.barcode, Selvaren.Net.Workstation.BarcodeLength + 1));
                bytes.Add(Convert.ToByte(plu.unit));
                bytes.Add(plu.attrib);
                bytes.Add(Convert.ToByte(plu.tax));
                bytes.Add(Convert.ToByte(plu.change_price));
                bytes.AddRange(EncodeLittleEndianInt(0, 4));
                bytes.AddRange(EncodeLittleEndianInt(0, 4));
                bytes.AddRange(EncodeLittleEndianInt(0, 4));
                bytes.AddRange(EncodeLittleEndianInt(plu.purchase_price, 4));
                bytes.AddRange(EncodeLittleEndianInt(plu.stock, 4));
                bytes.AddRange(EncodeLittleEndianInt(plu.point_order, 4));
                bytes.Add(Convert.ToByte(plu.reserve));
                bytes.Add(0);
                bytes.Add(0);
                bytes.Add(0);
                return bytes.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the record once through the binary encoder and discards the bytes.
        /// </summary>
        internal static void Warmup(Selvaren.Model.netPLU plu)
        {
            // This call can still change plu, because PluToBytes replaces a null barcode with an
            // empty one.
            PluToBytes(plu);
        }

        /// <summary>
        /// Writes the low byte first: 258 with length 4 gives 2, 1, 0, 0. Bytes beyond length are
        /// dropped, so 0x12345 with length 2 gives 0x45, 0x23.
        /// </summary>
        internal static byte[] EncodeLittleEndianInt(int value, int length)
        {
            byte[] buffer = new byte[length];
            for (int i = 0; i < length; i++)
            {
                buffer[i] = (byte)(value % 0x100);
                value /= 0x100;
            }
            return buffer;
        }

        /// <summary>
        /// Returns exactly length bytes, zero-padded, with the last byte always zero, so at most
        /// length - 1 characters survive. Longer text is cut to length - 1 characters. Text of
        /// exactly length characters is not cut, but its last character is overwritten by the final
        /// zero. For example, "ABC" with length 5 gives 41 42 43 00 00.
        /// </summary>
        internal static byte[] EncodeFixedString(string text, int length)
        {
            if (text.Length > length)
            {
                text = text.Substring(0, length - 1);
            }
            byte[] bytes = Encoding.GetEncoding(0x4e8).GetBytes(text);
            byte[] field = new byte[length];
            for (int i = 0; i < length; i++)
            {
                if (i < bytes.Length)
                {
                    field[i] = bytes[i];
                }
                else
                {
                    field[i] = 0;
                }
            }
            field[length - 1] = 0;
            return field;
        }

        internal static byte CharToByte(char value)
        {
            // In an unchecked context the cast keeps only the low 8 bits of the character.
            return (byte)value;
        }

        internal static byte BoolToByte(bool value)
        {
            return (byte)(value ? 1 : 0);
        }

        internal static bool IsTrimmedMatch(string text)
        {
            // Leading and trailing white space are removed before an ordinal, case-sensitive
            // comparison.
            return text.Trim().Equals(Strings.Get(0x498));
        }

        internal static bool TryParseCount(string text, out int count)
        {
            // The text is trimmed before matching; on failure count is -1.
            Match match = Regex.Match(text.Trim(), Strings.Get(0x4a8));
            if (match.Success)
            {
                count = Convert.ToInt32(match.Groups[Strings.Get(0x4da)].Value);
                return true;
            }
            count = -1;
            return false;
        }

        internal static Selvaren.Model.netPLU ParsePluRecord(string record)
        {
            Selvaren.Model.netPLU plu = new Selvaren.Model.netPLU();
            Match match = Regex.Match(record, Strings.Get(0x4e8));
            if (!match.Success)
            {
                return null;
            }
            // attrib gets a fixed value instead of one from the record; fields that have no group
            // here keep their defaults.
            plu.attrib = 0x4e;
            plu.barcode = match.Groups[Strings.Get(0x668)].Value;
            plu.change_price = match.Groups[Strings.Get(0x67a)].Value == Strings.Get(0x48c);
            plu.discount = Convert.ToInt32(match.Groups[Strings.Get(0x696)].Value);
            plu.name = match.Groups[Strings.Get(0x3ae)].Value;
            // The group holds the zero-based memory written by FormatPluRecord, so one is added
            // back.
            plu.memory = Convert.ToInt32(match.Groups[Strings.Get(0x6aa)].Value) + 1;
            plu.price = Convert.ToInt32(match.Groups[Strings.Get(0x6c0)].Value);
            plu.purchase_price = Convert.ToInt32(match.Groups[Strings.Get(0x6ce)].Value);
            plu.prod_id = Convert.ToInt32(match.Groups[Strings.Get(0x6ee)].Value);
            plu.tax = Convert.ToByte(match.Groups[Strings.Get(0x706)].Value);
            // Only the first character of the unit group is kept, as a byte, matching the
            // character written by FormatPluRecord.
            plu.unit = (byte)match.Groups[Strings.Get(0x710)].Value[0];
            return plu;
        }

        internal static bool TryParseIntPair(string text, out int first, out int second)
        {
            first = second = -1;
            Match match = Regex.Match(text, Strings.Get(0x71c));
            if (!match.Success)
            {
                return false;
            }
            first = Convert.ToInt32(match.Groups[Strings.Get(0x76e)].Value);
            second = Convert.ToInt32(match.Groups[Strings.Get(0x780)].Value);
            return true;
        }

        internal static bool TryParseLongTriple(string text, out long first, out long second, out long third)
        {
            // All three outputs are -1 when the pattern does not match.
            first = third = second = -1L;
            Match match = Regex.Match(text, Strings.Get(0x78e));
            if (!match.Success)
            {
                return false;
            }
            first = Convert.ToInt64(match.Groups[Strings.Get(0x824)].Value);
            second = Convert.ToInt64(match.Groups[Strings.Get(0x83e)].Value);
            third = Convert.ToInt64(match.Groups[Strings.Get(0x85a)].Value);
            return true;
        }

        internal static bool ParseDailyReport(string report, IList<Selvaren.Model.netDailyReportDetail> details)
        {
            // Drops the last three characters, splits the rest on carriage returns and skips the
            // first line. Each later line that matches the detail pattern becomes one entry
            // appended to details, and lines that do not match are passed over. A report shorter
            // than three characters makes Substring throw, and every run that does not throw
            // returns true.
            report = report.Substring(0, report.Length - 3);
            Match match;
            string[] lines = report.Split(new char[] { '\r' });
            for (int index = 1; index < lines.Length; index++)
            {
                match = Regex.Match(lines[index], Strings.Get(0x87a));
                if (match.Success)
                {
                    Selvaren.Model.netDailyReportDetail item = new Selvaren.Model.netDailyReportDetail();
                    item.Discount = Convert.ToInt32(match.Groups[Strings.Get(0x696)].Value);
                    item.Name = match.Groups[Strings.Get(0x3ae)].Value;
                    item.Price = Convert.ToInt32(match.Groups[Strings.Get(0x6c0)].Value);
                    item.Product_id = Convert.ToInt32(match.Groups[Strings.Get(0x6ee)].Value);
                    item.Weight_quantity = Convert.ToInt32(match.Groups[Strings.Get(0x936)].Value);
                    item.Unit = (byte)match.Groups[Strings.Get(0x710)].Value[0];
                    details.Add(item);
                }
            }
            return true;
        }

        internal static bool ContainsChar(string text, byte character)
        {
            // The byte is formatted as a character into the pattern template from the string
            // table, and the result is whether text matches that pattern.
            return Regex.Match(text, string.Format(Strings.Get(0x94a), (char)character)).Success;
        }
    }
}
