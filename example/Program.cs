// Does the host's part: loads the LS9716ND plug-in by its ChipPlugin name and drives each job.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ChipCommon.Attributes;
using ChipCommon.Interfaces;
using Nova.DMLayer.Common.Data;
using Nova.DMLayer.Object.Cabinet;
using Nova.PDLayer.Plugins.ChipCommon.Abstracts;
using Nova.PDLayer.Plugins.ChipCommon.Enums;
using Nova.SILayer.Common.Packages;
using Nova.SILayer.HardwareWrapper.OutPackets;

// A card file path is required; the voltage and the word smart are optional and are read by
// position.
if (args.Length == 0)
{
    Console.WriteLine("usage: CARD_FILE [VOLTAGE] [smart]");
    return 1;
}

// First throws if no type in the assembly carries a ChipPlugin attribute named LS9716ND.
Type type = Assembly.Load("DecodeChip_LS9716ND").GetTypes()
    .First(t => t.GetCustomAttribute<ChipPluginAttribute>()?.Name == "LS9716ND");
var plugin = type.GetCustomAttribute<ChipPluginAttribute>();
Console.WriteLine($"Plug-in {plugin.Name} {plugin.Version}");
var chip = (CodeChipAbstract)Activator.CreateInstance(type);
// The chip screen binds BlankVoltage by its name.
PropertyInfo blankVoltage = type.GetProperty("BlankVoltage");
// BlankVoltage is read through reflection when the event fires, so the value printed is the one
// the property holds at that moment.
chip.PropertyChanged += (sender, e) => Console.WriteLine($"PropertyChanged {e.PropertyName}: {blankVoltage.GetValue(chip)}");

var card = CommonConstValue.Instance.ReceiverCardInstance;
chip.InitParam(TransferState.Read);
// The whole file becomes the card's read-back; per the tests, the voltage is taken from it with
// 512 bytes but not with 511.
var read = new CabinetConvertHelper.RecviverCardReadParam { Address200Data = File.ReadAllBytes(args[0]) };
((IConvertChipReadDataFromScanBoard)chip).AnalysisChipRelatedData(read, ref card);
Console.WriteLine($"Read BlankVoltage: {blankVoltage.GetValue(chip)}");

// uint.Parse throws if the argument is not an unsigned number.
if (args.Length > 1)
    blankVoltage.SetValue(chip, uint.Parse(args[1]));

foreach (var request in ((ICommunication2)chip).GetPackages<PackageRequest>())
    Console.WriteLine($"PackageRequest TagAddr {request.TagAddr} Offset 0x{request.Offset:X} data {Convert.ToHexString(request.DataFour)}");
foreach (var block in ((ICommunication2)chip).GetPackages<Block>())
    Console.WriteLine($"Block 0x{block.Address:X8} data {Convert.ToHexString(block.Data)}");

// Smart mode is used only when the third argument is exactly smart.
byte[] ram = ((IDecodeCbbInterface)chip).GetDecodeRamTable(new byte[512], args.Length > 2 && args[2] == "smart");
// card is the shared receiver, so these are the decode settings that GetDecodeRamTable has just
// written.
var decode = card.ConstData.DecodeParamCBB;
Console.WriteLine($"DecodeRamTableC {new string(decode.DecodeRamTableC)}");
Console.WriteLine($"ScanSwitchBaseAddr {decode.ScanSwitchBaseAddr} FirstScanSwitchBaseAddr {decode.FirstScanSwitchBaseAddr}");
Console.WriteLine($"TimingComEn {decode.TimingComEn} ABCDCode 0x{decode.ABCDCode:X} TimingConfigMode {decode.TimingConfigMode} TimingTableMultiple {decode.TimingTableMultiple}");
Console.WriteLine($"LoopStart0 0x{decode.LoopStart0:X} LoopEnd0 0x{decode.LoopEnd0:X} LoopNum0 {decode.LoopNum0}");
// Each byte is printed in hex without padding.
Console.WriteLine($"Decode RAM {string.Concat(ram.Select(b => b.ToString("X")))}");
return 0;
