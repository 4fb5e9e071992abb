/*
 * Exercises the LS9716ND plug-in through its public members: the voltage each transfer mode
 * leaves, change notification, the packages it builds, read-back from card data, and the decode
 * table and RAM it produces. The chip writes its decode settings onto the host's one shared
 * receiver card, so each test sees what earlier ones left there.
 */
using System;
using System.Collections.Generic;
using DecodeChip_LS9716ND;
using Nova.DMLayer.Common.Data;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.Cabinet;
using Nova.PDLayer.Plugins.ChipCommon.Enums;
using Nova.SILayer.Common.Packages;
using Nova.SILayer.HardwareWrapper.OutPackets;
using Xunit;

// The host's ReceiverCard is one shared instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LS9716NDTests
{
    private static readonly ReceiverCard Receiver = CommonConstValue.Instance.ReceiverCardInstance;
    private static readonly DecodeParamCBB DecodeParam = Receiver.ConstData.DecodeParamCBB;

    // Three entries of the decode table that the receiver gets for the chip's current voltage.
    private static string Entries(LS9716ND chip, int start)
    {
        // The table is rebuilt first so that the three digits read from start match the voltage
        // now set.
        chip.GetDecodeRamTable();
        return new string(DecodeParam.DecodeRamTableC, start, 3);
    }

    [Fact]
    public void ReadStartsFromTwelveAndSendKeepsTheVoltage()
    {
        var chip = new LS9716ND();
        chip.InitParam(TransferState.Read);
        Assert.Equal(12u, chip.BlankVoltage);
        // At voltage 12, entries 106 to 108 are 3 and entries 42 to 44 are 1.
        Assert.Equal("333", Entries(chip, 106));
        Assert.Equal("111", Entries(chip, 42));

        chip.BlankVoltage = 5;
        chip.InitParam(TransferState.Send);
        Assert.Equal(5u, chip.BlankVoltage);
    }

    [Fact]
    public void ChangingTheVoltageNotifiesOnceWithTheTableAlreadyRebuilt()
    {
        var chip = new LS9716ND();
        var seen = new List<string>();
        // The handler rebuilds the table and reads entries 42 to 44 at the moment the event fires.
        chip.PropertyChanged += (sender, e) => seen.Add(e.PropertyName + " " + Entries(chip, 42));
        chip.BlankVoltage = 1;
        chip.BlankVoltage = 1;
        // Only one entry is recorded, because setting the same value again raises no event; at
        // voltage 1, entries 42 to 44 read 3.
        Assert.Equal(new[] { "BlankVoltage 333" }, seen);
    }

    [Fact]
    public void PackagesCarryTheLowByteOfTheVoltage()
    {
        var chip = new LS9716ND { BlankVoltage = 300 };
        var request = Assert.Single(chip.GetPackages<PackageRequest>());
        // 300 is 0x12C, so its low byte 0x2C is 44; the request goes to tag 160 at offset 0x18E
        // with no sleep.
        Assert.Equal((160, 0x18E, 0), (request.TagAddr, request.Offset, request.SleepTime));
        Assert.Equal(new byte[] { 44 }, request.DataFour);
        var block = Assert.Single(chip.GetPackages<Block>());
        Assert.Equal(0x0200018Eu, block.Address);
        Assert.Equal(new byte[] { 44 }, block.Data);
        // Asking for a package type the chip does not build gives an empty list.
        Assert.Empty(chip.GetPackages<string>());
    }

    [Fact]
    public void ReadBackTakesTheVoltageOnlyFromFullCardData()
    {
        var chip = new LS9716ND { BlankVoltage = 7 };
        var card = Receiver;
        // With 511 bytes, with no data, or with a null parameter, the voltage stays at 7.
        var data = new byte[511];
        data[0x18E] = 9;
        chip.AnalysisChipRelatedData(new CabinetConvertHelper.RecviverCardReadParam { Address200Data = data }, ref card);
        chip.AnalysisChipRelatedData(new CabinetConvertHelper.RecviverCardReadParam(), ref card);
        chip.AnalysisChipRelatedData(null, ref card);
        Assert.Equal(7u, chip.BlankVoltage);

        // Growing the same data to 512 bytes is enough for the byte at 0x18E, which is 9, to
        // become the voltage.
        Array.Resize(ref data, 512);
        chip.AnalysisChipRelatedData(new CabinetConvertHelper.RecviverCardReadParam { Address200Data = data }, ref card);
        Assert.Equal(9u, chip.BlankVoltage);
    }

    [Fact]
    public void DecodeTableSetsTheReceiverAndFillsTheRam()
    {
        var chip = new LS9716ND { BlankVoltage = 12 };
        DecodeParam.DecodeRamTableA = new[] { '1', '2', '3' };
        DecodeParam.DecodeRamTableB = null;
        byte[] ram = chip.GetDecodeRamTable(new byte[512]);

        Assert.True(DecodeParam.TimingComEn);
        Assert.Equal(0x87, DecodeParam.ABCDCode);
        Assert.Equal(3, DecodeParam.TimingConfigMode);
        Assert.Equal(10, DecodeParam.TimingTableMultiple);
        Assert.Equal(0xE1, DecodeParam.LoopStart0);
        Assert.Equal(0xA2, DecodeParam.LoopEnd0);
        Assert.Equal(1, DecodeParam.LoopNum0);
        char[] table = DecodeParam.DecodeRamTableC;
        Assert.Equal(260u, DecodeParam.ScanSwitchBaseAddr);
        Assert.Equal(264u, DecodeParam.FirstScanSwitchBaseAddr);
        // Every digit in table C is decimal here, so each RAM byte from 0 equals its digit minus
        // '0'.
        Assert.Equal(Array.ConvertAll(table, entry => (byte)(entry - '0')), ram[..table.Length]);
        Assert.Equal(3, ram[106]);

        DecodeParam.DecodeRamTableC = null;
        // A null RAM comes back as null, yet table C is still rebuilt with the same digits.
        Assert.Null(chip.GetDecodeRamTable(null));
        Assert.Equal(table, DecodeParam.DecodeRamTableC);
        Assert.Empty(chip.GetDecodeRamTable(new byte[0]));

        // In smart mode, both base addresses end up equal.
        chip.GetDecodeRamTable(new byte[512], issmart: true);
        Assert.Equal(DecodeParam.ScanSwitchBaseAddr, DecodeParam.FirstScanSwitchBaseAddr);
    }
}
