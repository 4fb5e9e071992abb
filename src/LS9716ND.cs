/*
 * Builds the LS9716ND decode RAM table from a single setting, the blank voltage, and carries that
 * voltage to and from the scan board. Setting the voltage rebuilds the stored table. GetPackages
 * writes the voltage as one byte at offset 0x18E, and AnalysisChipRelatedData reads the same byte
 * back. GetDecodeRamTable copies the current table, together with fixed timing and loop values,
 * into the receiver card's CBB decode parameters and merges it into a caller's buffer. The table
 * changes only through the BlankVoltage setter, so set the voltage (by InitParam on read or by
 * reading scan-board data) before calling GetDecodeRamTable.
 */
using Nova.PDLayer.Plugins.ChipCommon.Abstracts;
using System.Collections.Generic;
using Nova.DMLayer.Object.Cabinet;
using Nova.SILayer.HardwareWrapper;
using Nova.PDLayer.Plugins.ChipCommonUI;
using System;
using System.Windows;
using Nova.PDLayer.Plugins.ChipCommon.Enums;
using Nova.DMLayer.Common.Data;
using Nova.DMLayer.Object.ScanBoard;
using Nova.DMLayer.Object;
using Nova.SILayer.HardwareWrapper.ComOper;
using Nova.PDLayer.Plugins.ChipCommon.Bean;
using Nova.PDLayer.Plugins.ChipCommon.Tool;
using Nova.SILayer.Common;
using Nova.PDLayer.Plugins.ChipCommon.Models;
using PDLayer.Bin;
using Nova.SILayer.Common.Packages;
using Nova.DMLayer.ScanBoard;
using GalaSoft.MvvmLight;
using ChipCommon.Enums;
using Nova.SILayer.Common.PackageParser;
using ChipCommon.Bean;
using Nova.SILayer.HardwareWrapper.OutPackets;
using ChipCommon.Interfaces;
using ChipCommon.Attributes;

namespace DecodeChip_LS9716ND
{
    [ChipPlugin("LS9716ND", "1", false, "1.0.0", "")]  
    public class LS9716ND : CodeChipAbstract, ICommunication2, IConvertChipReadDataFromScanBoard, IDecodeCbbInterface
    {
        /// <summary>
        /// Only the Read state seeds a value. Because 12 differs from the initial zero, the setter
        /// rebuilds the table at once; other states leave the voltage and table unchanged.
        /// </summary>
        public override void InitParam(TransferState transferState)
        {
            if (transferState == TransferState.Read)
            {
                BlankVoltage = 12;
            }
        }

        #region CheckChip-UI

        private uint blankVoltage;

        /// <summary>
        /// 消隐电压
        /// </summary>
        public uint BlankVoltage
        {
            get
            {
                return blankVoltage;
            }
            set
            {
                // An equal value returns early, so assigning the same voltage neither rebuilds the
                // table nor raises a change notification.
                if (value == blankVoltage)
                    return;
                blankVoltage = value;

                // The table is rebuilt before the notification, so a listener reacting to the
                // change already sees the new table.
                UpdateRamTable();

                RaisePropertyChanged("BlankVoltage");
            }
        }

        #endregion

        #region  CodeChip  generic data

        /// <summary>
        /// This default table stays in use until BlankVoltage changes and UpdateRamTable rebuilds
        /// it.
        /// </summary>
        private string ramTable = "00033111111111111003311111111111100331133311111110033113331111111003311333111111100331133311111110033113331111111003311333111111100331133311111110033113331111111003311333111111100331133311111110033113333331111003311333333111100331133311111110033113331111111008";

        /// <summary>
        /// Captured once when the plugin is created. GetDecodeRamTable writes its decode settings
        /// into this instance's ConstData.
        /// </summary>
        private readonly ReceiverCard receiver = CommonConstValue.Instance.ReceiverCardInstance;

        #region private method

        private void UpdateRamTable()
        {
            // Only bits 0 to 3 of the voltage are used below, so 12 and 28 produce the same table.
            int value = (int)BlankVoltage;

            byte[] baseTable = {
                0, 0, 0, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 0x03, 0x03, 1, 1, 0x03, 0x03, 0x03, 1, 1, 1, 1, 1, 1, 1, 
                0, 0, 8, 
            };

            // Each voltage bit is paired with six position numbers, in two runs of three that are
            // 16 apart: bit 0 with 42-44 and 58-60, bit 1 with 74-76 and 90-92, and so on up to
            // bit 3. For 12 (binary 1100), bits 0 and 1 give 0, while bits 2 and 3 give 1 for
            // 106-108, 122-124, 138-140 and 154-156.
            var parameters = new List<Tuple<int, int, int>>
            {
                Tuple.Create(42, 1, value & 1),
                Tuple.Create(43, 1, value & 1),
                Tuple.Create(44, 1, value & 1),
                Tuple.Create(58, 1, value & 1),
                Tuple.Create(59, 1, value & 1),
                Tuple.Create(60, 1, value & 1),
                Tuple.Create(74, 1, (value & 2) >> 1),
                Tuple.Create(75, 1, (value & 2) >> 1),
                Tuple.Create(76, 1, (value & 2) >> 1),
                Tuple.Create(90, 1, (value & 2) >> 1),
                Tuple.Create(91, 1, (value & 2) >> 1),
                Tuple.Create(92, 1, (value & 2) >> 1),
                Tuple.Create(106, 1, (value & 4) >> 2),
                Tuple.Create(107, 1, (value & 4) >> 2),
                Tuple.Create(108, 1, (value & 4) >> 2),
                Tuple.Create(122, 1, (value & 4) >> 2),
                Tuple.Create(123, 1, (value & 4) >> 2),
                Tuple.Create(124, 1, (value & 4) >> 2),
                Tuple.Create(138, 1, (value & 8) >> 3),
                Tuple.Create(139, 1, (value & 8) >> 3),
                Tuple.Create(140, 1, (value & 8) >> 3),
                Tuple.Create(154, 1, (value & 8) >> 3),
                Tuple.Create(155, 1, (value & 8) >> 3),
                Tuple.Create(156, 1, (value & 8) >> 3),
            };

            // 更新代码表
            ramTable = DecodeScanboardData(baseTable, parameters);
        }

        #endregion
        #endregion

        #region 获取数据

        /// <summary>
        /// 获取数据
        /// </summary>
        public List<T> GetPackages<T>()
        {
            // The byte cast keeps only the low eight bits, so a voltage of 300 is sent as 44.
            byte[] source = { (byte)BlankVoltage };
            List<T> list = new List<T>();
            // The requested type selects the packet form: a PackageRequest with tag 160 and offset
            // 0x18E, or a Block at address 0x0200018E. Any other T returns an empty list.
            if (typeof(T) == typeof(PackageRequest))
                list.Add((T)(object)GetPackage(new PackageRequest
                {
                    TagAddr = 160,
                    DataFour = source,
                    Offset = 0x18E,
                    SleepTime = 0
                }));
            //消隐电压
            else if (typeof(T) == typeof(Block))
                list.Add((T)(object)GetPackage(SendPackage.GetBlock(source, 0x0200018E, 0, 0, 0)));
            return list;
        }
        #endregion
        public void AnalysisChipRelatedData(CabinetConvertHelper.RecviverCardReadParam readScanBoardParam, ref ReceiverCard card)
        {
            // At least 512 bytes are required so that index 0x18E (398) lies inside the array.
            // Otherwise the current voltage and table stay as they are.
            if (readScanBoardParam == null ||
                readScanBoardParam.Address200Data == null ||
                readScanBoardParam.Address200Data.Length < 512)
                return;

            // Reads back the same offset that GetPackages writes. Assigning through the property
            // rebuilds the table when the value differs.
            BlankVoltage = readScanBoardParam.Address200Data[0x18E];
        }


        /// <summary>
        /// 获取解码算法
        /// </summary>
        /// <param name="ramtable"></param>
        /// <param name="issmart"></param>
        /// <returns></returns>
        public byte[] GetDecodeRamTable(byte[] ramtable = null, bool issmart = false)
        {
            // In smart mode the CBB parameters are reinitialized and the table is updated from the
            // blank time and row settings. The fixed values below are then applied on top.
            if (issmart)
            {
                InitDecodeParam();
                UpdateDecodeRamTable(receiver.ConstData.DecodeParamCBB.BlankTime, receiver.ConstData.DecodeParamCBB.RowChangPointEndLabCbb, receiver.ConstData.DecodeParamCBB.RowCtrlEnd);
            }
            // These timing and loop values are set on every call, smart or not.
            receiver.ConstData.DecodeParamCBB.TimingComEn = true;
            receiver.ConstData.DecodeParamCBB.ABCDCode = 0x87;

            receiver.ConstData.DecodeParamCBB.TimingConfigMode = 3;
            receiver.ConstData.DecodeParamCBB.TimingTableMultiple = 10;

            receiver.ConstData.DecodeParamCBB.LoopStart0 = 0xE1;
            receiver.ConstData.DecodeParamCBB.LoopEnd0 = 0xA2;
            receiver.ConstData.DecodeParamCBB.LoopNum0 = 1;

            var parameters = new List<Tuple<int, int, int>> 
            {
                new Tuple<int, int, int>(0, 0, 0x00),
            };

            // ToCharArray gives a new array, so the stored ramTable string is not changed by this
            // processing.
            char[] tempRamTable = ProcessArray(ramTable.ToCharArray(), parameters);

            receiver.ConstData.DecodeParamCBB.DecodeRamTableC = (char[])tempRamTable.Clone();
            // Rounds the table length up to an even number: 259 characters give 260, and 260 stays
            // 260.
            receiver.ConstData.DecodeParamCBB.ScanSwitchBaseAddr = (uint)((tempRamTable.Length % 2 == 0) ? tempRamTable.Length : tempRamTable.Length + 1);
            int duan2Row = receiver.ConstData.DecodeParamCBB.DecodeRamTableA == null ? 0 : receiver.ConstData.DecodeParamCBB.DecodeRamTableA.Length;
            // Adds the length of DecodeRamTableA (0 when it is null) before rounding up to even.
            // For example, 259 + 16 = 275 gives 276.
            receiver.ConstData.DecodeParamCBB.FirstScanSwitchBaseAddr = (uint)(((tempRamTable.Length + duan2Row) % 2 == 0) ? tempRamTable.Length + duan2Row : tempRamTable.Length + duan2Row + 1);

            // The receiver settings above are updated even here; a null or empty buffer is
            // returned exactly as given.
            if (ramtable == null || ramtable.Length == 0)
                return ramtable;

            // ramtable is passed by ref, so the method returns whatever array CopyArrayMerge
            // leaves in that variable.
            CopyArrayMerge(tempRamTable, receiver.ConstData.DecodeParamCBB.DecodeRamTableA, receiver.ConstData.DecodeParamCBB.DecodeRamTableB, ref ramtable);
            return ramtable;
        }
    }
}
