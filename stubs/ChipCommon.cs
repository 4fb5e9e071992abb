// Stand-in for the host's plug-in SDK (the host program is not available): the chip plug-in base
// class, attribute, interfaces and enum that src/LS9716ND.cs uses.
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Nova.DMLayer.Common.Data;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.Cabinet;
using Nova.PDLayer.Plugins.ChipCommon.Enums;

namespace ChipCommon.Attributes
{
    /// <summary>
    /// Names a chip plug-in; the host picks the plug-in by Name and shows its Version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ChipPluginAttribute : Attribute
    {
        public ChipPluginAttribute(string name, string arg2, bool arg3, string version, string arg5)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public string Version { get; }
    }
}

namespace ChipCommon.Interfaces
{
    public interface ICommunication2
    {
        List<T> GetPackages<T>();
    }

    public interface IConvertChipReadDataFromScanBoard
    {
        void AnalysisChipRelatedData(CabinetConvertHelper.RecviverCardReadParam readScanBoardParam, ref ReceiverCard card);
    }

    public interface IDecodeCbbInterface
    {
        byte[] GetDecodeRamTable(byte[] ramtable = null, bool issmart = false);
    }
}

namespace Nova.PDLayer.Plugins.ChipCommon.Enums
{
    public enum TransferState
    {
        Read,
        Send
    }
}

namespace Nova.PDLayer.Plugins.ChipCommon.Abstracts
{
    /// <summary>
    /// Base of a decode-chip plug-in. A decode table is a row of hex digits, one per entry.
    /// </summary>
    public abstract class CodeChipAbstract : ObservableObject
    {
        private const string HexDigits = "0123456789ABCDEF";

        public abstract void InitParam(TransferState transferState);

        /// <summary>
        /// The table as a string of hex digits, after each (entry, bit, value) of parameters has set
        /// that bit of that entry.
        /// </summary>
        protected string DecodeScanboardData(byte[] table, List<Tuple<int, int, int>> parameters)
        {
            return new string(ProcessArray(Array.ConvertAll(table, entry => HexDigits[entry]), parameters));
        }

        /// <summary>
        /// A copy of the table in which each (entry, bit, value) sets that bit of that entry and
        /// keeps its other bits.
        /// </summary>
        protected char[] ProcessArray(char[] table, List<Tuple<int, int, int>> parameters)
        {
            char[] result = (char[])table.Clone();
            foreach (var (entry, bit, value) in parameters)
                result[entry] = HexDigits[(HexValue(result[entry]) & ~(1 << bit)) | ((value & 1) << bit)];
            return result;
        }

        /// <summary>
        /// Writes the tables into the decode RAM as one byte per entry: c from 0, a from the
        /// receiver's ScanSwitchBaseAddr and b from its FirstScanSwitchBaseAddr. A null table is
        /// skipped; a RAM too short for them is grown.
        /// </summary>
        protected void CopyArrayMerge(char[] c, char[] a, char[] b, ref byte[] ramtable)
        {
            var decodeParam = CommonConstValue.Instance.ReceiverCardInstance.ConstData.DecodeParamCBB;
            Merge(c, 0, ref ramtable);
            Merge(a, decodeParam.ScanSwitchBaseAddr, ref ramtable);
            Merge(b, decodeParam.FirstScanSwitchBaseAddr, ref ramtable);
        }

        /// <summary>
        /// Smart settings start without row tables.
        /// </summary>
        protected void InitDecodeParam()
        {
            var decodeParam = CommonConstValue.Instance.ReceiverCardInstance.ConstData.DecodeParamCBB;
            decodeParam.DecodeRamTableA = null;
            decodeParam.DecodeRamTableB = null;
        }

        protected void UpdateDecodeRamTable(uint blankTime, uint rowChangPointEndLabCbb, uint rowCtrlEnd)
        {
            // The host's rule for rebuilding the row tables from these is not known: they stay as they are.
        }

        protected T GetPackage<T>(T package)
        {
            return package;
        }

        private static int HexValue(char digit)
        {
            return HexDigits.IndexOf(char.ToUpperInvariant(digit));
        }

        private static void Merge(char[] table, uint start, ref byte[] ramtable)
        {
            if (table == null)
                return;
            if (ramtable.Length < start + table.Length)
                Array.Resize(ref ramtable, (int)start + table.Length);
            for (int i = 0; i < table.Length; i++)
                ramtable[start + i] = (byte)HexValue(table[i]);
        }
    }
}
