/*
 * xUnit tests for the library. They cover the binary PLU record, the validator limits for PLUs,
 * users and system settings, how Workstation starts and sends, the response timer, decoding of the
 * device's network setting, and NetworkManager shutdown. Parallel test runs are disabled for the
 * whole assembly, so tests that use the static NetworkManager and WorkstationManager state run one
 * at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Protocol;
using Selvaren.Model;
using Selvaren.Model.ConstDefines;
using Selvaren.Net;
using Timing;
using Validation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    [Fact]
    public void PluRecordOfTheNetPluFileHasTheFixedBinaryLayout()
    {
        netPLU plu = netPLU.EmptyPLU();
        plu.memory = 3;
        plu.prod_id = 300;
        plu.name = "Apple";
        plu.barcode = "12345";
        plu.unit = 87;

        byte[] bytes = PacketCodec.PluToBytes(plu);

        Assert.Equal(98, bytes.Length);
        // Memory 3 appears as 2, so the slot is written counted from 0. Product id 300 follows as
        // four little-endian bytes: 0x2C + 1×256 = 300.
        Assert.Equal(new byte[] { 2, 0, 0, 0, 0x2C, 1, 0, 0 }, bytes.Take(8).ToArray());
        // The name starts at offset 16 as ASCII, is followed by a zero byte, and its field ends
        // with a zero at offset 45, so the barcode starts at offset 46.
        Assert.Equal("Apple", Encoding.ASCII.GetString(bytes, 16, 5));
        Assert.Equal(0, bytes[16 + 5]);
        Assert.Equal(0, bytes[16 + 29]);
        int barcodeStart = 16 + 30;
        Assert.Equal("12345", Encoding.ASCII.GetString(bytes, barcodeStart, 5));
        // The unit byte comes after a barcode field that is BarcodeLength + 1 bytes long.
        Assert.Equal(87, bytes[barcodeStart + Workstation.BarcodeLength + 1]);
    }

    [Fact]
    public void PluLimitsRejectLongBarcodeLongNameAndMemoryBelowOne()
    {
        string message;
        // The checks are a 19-digit barcode passes and 20 fails, a 30-character name fails, and
        // memory 0 fails because slots count from 1.
        Assert.Equal(CommandResult.OK, SettingsValidator.ValidatePlu(Plu(1, "n", new string('1', 19)), out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidatePlu(Plu(1, "n", new string('1', 20)), out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidatePlu(Plu(1, new string('n', 30), ""), out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidatePlu(Plu(0, "n", ""), out message));
    }

    [Fact]
    public void RepeatedMemoryInASortedPluListIsADuplicatedHotkey()
    {
        string message;
        // The list is already in memory order, so the repeated slot 2 sits in adjacent entries.
        List<netPLU> list = new List<netPLU> { Plu(1, "a", ""), Plu(2, "b", ""), Plu(2, "c", "") };
        Assert.Equal(CommandResult.DuplicatedHotkey, SettingsValidator.ValidatePluList(list, out message));
    }

    [Fact]
    public void UsersMustBeOneToFourWithPasswordsOfOneToFiveCharacters()
    {
        string message;
        // One user with a 5-character password passes. No users, five users, a 6-character
        // password and an empty password all fail.
        Assert.Equal(CommandResult.OK, SettingsValidator.ValidateUsers(new[] { User("12345") }, out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidateUsers(new netUser[0], out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidateUsers(new[] { User("1"), User("2"), User("3"), User("4"), User("5") }, out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidateUsers(new[] { User("123456") }, out message));
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidateUsers(new[] { User("") }, out message));
    }

    [Fact]
    public void CurrencyMustBeThreeOrFour()
    {
        string message;
        // Currency 4 passes and 5 fails with the same shop name, so only the currency value
        // decides the result.
        netSystemSetting setting = new netSystemSetting { GorfehName = "shop", Currency = 4 };
        Assert.Equal(CommandResult.OK, SettingsValidator.ValidateSystemSetting(setting, out message));
        setting.Currency = 5;
        Assert.Equal(CommandResult.ExceptionError, SettingsValidator.ValidateSystemSetting(setting, out message));
    }

    [Fact]
    public void StartWithAMalformedAddressFailsWithInvalidIPFormat()
    {
        Workstation ws = new Workstation();
        // A three-part address is rejected before any connection is tried, and the status is set
        // to Error.
        Assert.Equal(CommandResult.InvalidIPFormat, ws.Start("10.0.0", 5000));
        Assert.Equal(WorkstationStatus.Error, ws.WorkstationStatus);
    }

    [Fact]
    public void CommandsToATerminalThatCannotBeReachedDoNotReportSuccess()
    {
        Workstation ws = new Workstation();
        // Start accepts a well-formed address even though nothing listens on port 1; the failure
        // only shows when commands are sent.
        Assert.Equal(CommandResult.OK, ws.Start("127.0.0.1", 1));
        try
        {
            Assert.NotEqual(CommandResult.OK, ws.SendUserList(new[] { User("12345") }));
            Assert.NotEqual(CommandResult.OK, ws.SendMemoryMap(ws.GetEmptyMemoryMap()));
            Assert.NotEqual(CommandResult.OK, ws.SendEnableMemoryMap());
        }
        finally
        {
            ws.Dispose();
        }
    }

    [Fact]
    public void ResponseTimerThatWasNeverRestartedCountsAsTimedOut()
    {
        // A timer that was never restarted already reports more than 20 seconds.
        Assert.True(new ElapsedTimer().GetElapsedSeconds() > 20);
    }

    [Fact]
    public void NetworkSettingReadFromTheDeviceLosesItsPaddingAndKeepsFarsiText()
    {
        MemoryStream stream = new MemoryStream();
        // The fields are written in the order and widths the reader consumes: address 16, port 4,
        // SSID 20, then three strings of 16, 16 and 20 bytes, then three addresses of 16 bytes
        // each.
        foreach (byte[] field in new[] { PacketCodec.EncodeFixedString("192.168.1.10", 16), PacketCodec.EncodeLittleEndianInt(80, 4), PacketCodec.EncodeFixedString("کافه", 20), PacketCodec.EncodeFixedString("WPA2", 16), PacketCodec.EncodeFixedString("AES", 16), PacketCodec.EncodeFixedString("key", 20), PacketCodec.EncodeFixedString("192.168.1.5", 16), PacketCodec.EncodeFixedString("255.255.255.0", 16), PacketCodec.EncodeFixedString("192.168.1.1", 16) })
        {
            stream.Write(field, 0, field.Length);
        }
        stream.Position = 0;

        netNetworkSetting setting = PacketCodec.ReadNetworkSetting(new BinaryReader(stream));

        // The Farsi SSID comes back unchanged and without its padding.
        Assert.Equal("کافه", setting._ssid);
        Assert.Equal("192.168.1.5", setting._local_ip);
        Assert.Equal(80, setting._port);
    }

    [Fact]
    public void NetworkManagerDisposedRightAfterItStartsStops()
    {
        for (int i = 0; i < 20; i++)
        {
            // Start is followed at once by DisposeAll, 20 times, to catch a start that has not
            // finished before disposal. Each try is given 5 seconds.
            bool stopped = Task.Run(() => { NetworkManager.StartNetworkManager(); NetworkManager.DisposeAll(); }).Wait(5000);
            if (!stopped)
            {
                // A hung try gets a second DisposeAll so later tests do not inherit a running
                // manager.
                NetworkManager.DisposeAll();
            }
            Assert.True(stopped);
        }
    }

    static netPLU Plu(int memory, string name, string barcode)
    {
        netPLU plu = netPLU.BlankPLU(memory);
        plu.name = name;
        plu.barcode = barcode;
        return plu;
    }

    static netUser User(string password)
    {
        return new netUser { UserName = "u", Password = password, Role = UserRole.NormalUser };
    }
}
