// Stand-in for the host's plug-in SDK (the host program is not available): the receiver card, its
// decode parameters and the packages that src/LS9716ND.cs uses, and the namespaces it opens.
using Nova.DMLayer.Object;
using Nova.SILayer.HardwareWrapper.OutPackets;

namespace Nova.DMLayer.Object
{
    public class ReceiverCard
    {
        public ReceiverConstData ConstData { get; } = new ReceiverConstData();
    }

    public class ReceiverConstData
    {
        public DecodeParamCBB DecodeParamCBB { get; } = new DecodeParamCBB();
    }

    /// <summary>
    /// The receiver card's decode settings.
    /// </summary>
    public class DecodeParamCBB
    {
        public uint BlankTime { get; set; }
        public uint RowChangPointEndLabCbb { get; set; }
        public uint RowCtrlEnd { get; set; }
        public bool TimingComEn { get; set; }
        public byte ABCDCode { get; set; }
        public byte TimingConfigMode { get; set; }
        public byte TimingTableMultiple { get; set; }
        public byte LoopStart0 { get; set; }
        public byte LoopEnd0 { get; set; }
        public byte LoopNum0 { get; set; }
        public char[] DecodeRamTableA { get; set; }
        public char[] DecodeRamTableB { get; set; }
        public char[] DecodeRamTableC { get; set; }
        public uint ScanSwitchBaseAddr { get; set; }
        public uint FirstScanSwitchBaseAddr { get; set; }
    }
}

namespace Nova.DMLayer.Common.Data
{
    public class CommonConstValue
    {
        public static CommonConstValue Instance { get; } = new CommonConstValue();

        /// <summary>
        /// The host's one shared receiver card.
        /// </summary>
        public ReceiverCard ReceiverCardInstance { get; } = new ReceiverCard();
    }
}

namespace Nova.DMLayer.Object.Cabinet
{
    public static class CabinetConvertHelper
    {
        /// <summary>
        /// What the receiver card returned when it was read.
        /// </summary>
        public class RecviverCardReadParam
        {
            public byte[] Address200Data { get; set; }
        }
    }
}

namespace Nova.SILayer.Common.Packages
{
    public class PackageRequest
    {
        public int TagAddr { get; set; }
        public byte[] DataFour { get; set; }
        public int Offset { get; set; }
        public int SleepTime { get; set; }
    }
}

namespace Nova.SILayer.HardwareWrapper.OutPackets
{
    public class Block
    {
        public byte[] Data { get; set; }
        public uint Address { get; set; }
    }
}

namespace Nova.SILayer.HardwareWrapper
{
    public static class SendPackage
    {
        /// <summary>
        /// A block that writes data at address; the stand-in does not use the three ints.
        /// </summary>
        public static Block GetBlock(byte[] data, uint address, int arg3, int arg4, int arg5)
        {
            return new Block { Data = data, Address = address };
        }
    }
}

namespace Nova.PDLayer.Plugins.ChipCommonUI { }
namespace Nova.DMLayer.Object.ScanBoard { }
namespace Nova.SILayer.HardwareWrapper.ComOper { }
namespace Nova.PDLayer.Plugins.ChipCommon.Bean { }
namespace Nova.PDLayer.Plugins.ChipCommon.Tool { }
namespace Nova.PDLayer.Plugins.ChipCommon.Models { }
namespace PDLayer.Bin { }
namespace Nova.DMLayer.ScanBoard { }
namespace ChipCommon.Enums { }
namespace Nova.SILayer.Common.PackageParser { }
namespace ChipCommon.Bean { }
