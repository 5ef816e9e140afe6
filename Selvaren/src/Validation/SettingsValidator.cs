/*
 * Checks settings, users and PLU records against range and length limits, stopping at the first
 * rule that fails. Each method returns OK with an empty message, or an error result with a
 * localized message from the string table, some with the limit appended. Several limits match the
 * packet encoder's fixed field widths: a PLU name under 30 characters fits its 30-byte field,
 * whose last byte is always zero. ValidatePluList runs ValidatePlu on each item in turn.
 */
namespace Validation
{
    using Selvaren.Model;
    using Selvaren.Model.ConstDefines;
    using Localization;
    using System.Collections.Generic;

    internal class SettingsValidator
    {
        internal static Selvaren.Net.CommandResult ValidateSystemSetting(netSystemSetting setting, out string message)
        {
            message = "";
            // A name of up to 29 characters passes; 30 or more fails, and 29 is appended to the
            // message.
            if (setting.GorfehName.Length > 0x1d)
            {
                message = Strings.Get(0x95c) + 0x1d.ToString();
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            // The accepted range is 0 to 255, the span of one byte.
            if ((setting.WorkstationNumber > 0xff) || (setting.WorkstationNumber < 0))
            {
                message = Strings.Get(0x9a6);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            if ((setting.TaxAmount > 0x63) || (setting.TaxAmount < 0))
            {
                message = Strings.Get(0x9f2);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            // Only these two currency codes pass.
            if ((setting.Currency != 3) && (setting.Currency != 4))
            {
                message = Strings.Get(0xa3c);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            return Selvaren.Net.CommandResult.OK;
        }

        internal static Selvaren.Net.CommandResult ValidatePrinterSetting(netPrinterSetting setting, out string message)
        {
            message = "";
            foreach (string title in setting.FooterTitle)
            {
                // A title of 32 characters or more fails, so 31 is the longest allowed and is the
                // number appended to the message; footers are checked before headers.
                if (title.Length >= 0x20)
                {
                    message = Strings.Get(0xaac) + 0x1f.ToString();
                    return Selvaren.Net.CommandResult.ExceptionError;
                }
            }
            foreach (string title in setting.HeaderTitle)
            {
                if (title.Length >= 0x20)
                {
                    message = Strings.Get(0xaac) + 0x1f.ToString();
                    return Selvaren.Net.CommandResult.ExceptionError;
                }
            }
            return Selvaren.Net.CommandResult.OK;
        }

        internal static Selvaren.Net.CommandResult ValidateUsers(IList<netUser> users, out string message)
        {
            message = "";
            // One to four users are accepted; an empty list fails here.
            if ((users.Count == 0) || (users.Count > 4))
            {
                message = Strings.Get(0xaf8);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            foreach (netUser user in users)
            {
                // Each password must have 1 to 5 characters, and each role must be one of the two
                // listed.
                if ((user.Password.Length == 0) || (user.Password.Length > 5))
                {
                    message = Strings.Get(0xb30);
                    return Selvaren.Net.CommandResult.ExceptionError;
                }
                if ((user.Role != UserRole.NormalUser) && (user.Role != UserRole.AdminUser))
                {
                    message = Strings.Get(0xb72);
                    return Selvaren.Net.CommandResult.ExceptionError;
                }
            }
            return Selvaren.Net.CommandResult.OK;
        }

        internal static Selvaren.Net.CommandResult ValidatePlu(netPLU plu, out string message)
        {
            message = string.Empty;
            // The null barcode is replaced on the passed object itself, as PluToBytes also does.
            if (plu.barcode == null)
            {
                plu.barcode = string.Empty;
            }
            // A barcode of up to 19 characters passes, and 19 is appended to the message.
            if (plu.barcode.Length >= 20)
            {
                message = Strings.Get(0xc34) + 0x13.ToString();
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            if ((plu.discount < 0) || !FitsInBytes(plu.discount, 4))
            {
                message = Strings.Get(0xc6e);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            if ((plu.price < 0) || !FitsInBytes(plu.price, 4))
            {
                message = Strings.Get(0xc6e);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            if ((plu.prod_id < 0) || !FitsInBytes(plu.prod_id, 4))
            {
                message = Strings.Get(0xca4);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            // memory must be at least 1 because the encoders send memory - 1.
            if ((plu.memory < 1) || !FitsInBytes(plu.memory - 1, 4))
            {
                message = Strings.Get(0xcfc);
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            // Up to 29 characters pass, and EncodeFixedString keeps all 29 in the 30-byte name
            // field.
            if (plu.name.Length >= 30)
            {
                message = Strings.Get(0xd54) + 0x1d.ToString();
                return Selvaren.Net.CommandResult.ExceptionError;
            }
            return Selvaren.Net.CommandResult.OK;
        }

        /// <summary>
        /// For zero or a negative value the loop body never runs and the result is true, so callers
        /// reject negatives before calling.
        /// </summary>
        private static bool FitsInBytes(int value, int byteCount)
        {
            for (; value > 0; value /= 0xff)
            {
                byteCount--;
            }
            if (byteCount >= 0)
            {
                return true;
            }
            return false;
        }

        internal static Selvaren.Net.CommandResult ValidatePluList(List<netPLU> plus, out string message)
        {
            Selvaren.Net.CommandResult result;
            int memory = -1;
            message = "";
            foreach (netPLU plu in plus)
            {
                // Each PLU's memory is compared only with the one just before it, so equal
                // memories are caught only when they are adjacent, and this result leaves message
                // empty.
                if (plu.memory == memory)
                {
                    return Selvaren.Net.CommandResult.DuplicatedHotkey;
                }
                if ((result = ValidatePlu(plu, out message)) != Selvaren.Net.CommandResult.OK)
                {
                    return result;
                }
                memory = plu.memory;
            }
            return Selvaren.Net.CommandResult.OK;
        }
    }
}
