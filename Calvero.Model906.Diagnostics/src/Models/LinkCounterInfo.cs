/*
 * Declares the display metadata and value slots for a set of link diagnostic counters, as one part
 * of a partial class derived from FormattedData. Each counter has a short-name constant, a
 * description constant and a LinkCounter field, in local (L:) and far side (R:) copies. Each short
 * name carries a register range and a Modbus holding register range, and the far side addresses
 * sit a fixed 384 above the local ones. The constructor hands the tag group and refresher to the
 * base class, then sets the count display flag and the description.
 */
using System.Windows.Forms;

using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    public partial class LinkCounterInfo : FormattedData
    {
        #region LinkCounterInfo Defaults
        /// <summary>
        /// Caption the constructor uses when its description argument is null.
        /// </summary>
        private const string DefaultDescription = "Link Counter Info";
        /// <summary>
        /// Starting value for ShowTotalCounts; the constructor copies it into the backing field
        /// directly, so no change notification is raised for it.
        /// </summary>
        private const bool DefaultCountDisplay = true;
        #endregion

        #region LinkCounterInfo Counter Loc_/Rem_Information
        /// <summary>
        /// Short names share one layout: an L: or R: side prefix, REG[high-low] giving the register
        /// span with the higher number first, then MB[high-low] with the matching Modbus holding
        /// register span, then a label. For the L: strings the MB number is the REG number plus
        /// 40390: 051 + 40390 = 40441 and 048 + 40390 = 40438. This span covers four register
        /// numbers (048 to 051), where most counters below cover two.
        /// </summary>
        private const string Loc_LinkCounterShortName = "L:REG[051-048].MB[40441-40438] Optical Link Loss Count";
        /// <summary>
        /// Each Description constant pairs with the ShortName constant of the same prefix, so a
        /// rename has to keep both halves of the pair in step.
        /// </summary>
        private const string Loc_LinkCounterDescription = "The optical link loss counter as reported by the FPGA";

        /// <summary>
        /// The R: strings reuse the same REG span, but the MB number is the REG number plus 40774:
        /// 051 + 40774 = 40825. The far side block therefore starts 384 addresses above the local
        /// one (40825 - 40441 = 384), and every R: address below follows that offset.
        /// </summary>
        private const string Rem_LinkCounterShortName = "R:REG[051-048].MB[40825-40822] Optical Link Loss Count";
        private const string Rem_LinkCounterDescription = "The optical link loss counter as reported by the FPGA";

        /// <summary>
        /// A single-register span (005-005), unlike the multi-register counters around it; MB 40395
        /// is 5 + 40390.
        /// </summary>
        private const string Loc_Reset_Stat_PUorEXT_AAswBBShortName = "L:REG[005-005].MB[40395-40395] Power Up Value";
        /// <summary>
        /// The two lines are joined with \r\n into one constant at compile time, so the text shows
        /// as two lines wherever line breaks are honoured. The hex and decimal pairs are written
        /// out in the text itself: 0xAA is 170 and 0xBB is 187.
        /// </summary>
        private const string Loc_Reset_Stat_PUorEXT_AAswBBDescription = "0xAA (170) = First Card Power Up or Global Reset.\r\n" +
                                                                        "0xBB (187) = User has performed a soft reset to statistic counters.";

        /// <summary>
        /// Far side copy of the reset value: REG 005 maps to MB 40779 (5 + 40774).
        /// </summary>
        private const string Rem_Reset_Stat_PUorEXT_AAswBBShortName = "R:REG[005-005].MB[40779-40779] Power Up Value";
        private const string Rem_Reset_Stat_PUorEXT_AAswBBDescription = "0xAA (170) = First Card Power Up or Global Reset.\r\n" +
                                                                        "0xBB (187) = User has performed a soft reset to statistic counters.";

        /// <summary>
        /// The CH-1 block holds six two-register counters at REG 065, 067, 069, 071, 073 and 075
        /// (low numbers). The CH-2 and CH-3 blocks repeat the same six at 077 and 089, twelve
        /// registers further on each time. For example, CH-2 Link Status Change at 077 is 065 + 12.
        /// </summary>
        private const string Loc_ECat1_LinkUpChangeCounterShortName = "L:REG[065-064].MB[40455-40454] CH-1 Link Status Change";
        private const string Loc_ECat1_LinkUpChangeCounterDescription = "Counts the number of link status (up or down) change events for this local channel.";

        /// <summary>
        /// Three per-speed counters follow the overall link change counter, at 10, 100 and 1000
        /// Mb/s in that order; a channel's speed counters are consecutive pairs (067, 069, 071 for
        /// CH-1).
        /// </summary>
        private const string Loc_ECat1_10MLinkChangeCounterShortName = "L:REG[067-066].MB[40457-40456] CH-1 10M Link Status Change";
        private const string Loc_ECat1_10MLinkChangeCounterDescription = "Counts the number of link status change events @ 10 BASE-T for this local channel.";

        private const string Loc_ECat1_100MLinkChangeCounterShortName = "L:REG[069-068].MB[40459-40458] CH-1 100M Link Status Change";
        private const string Loc_ECat1_100MLinkChangeCounterDescription = "Counts the number of link status change events @ 100 BASE-TX for this local channel.";

        private const string Loc_ECat1_1000MLinkChangeCounterShortName = "L:REG[071-070].MB[40461-40460] CH-1 1000M Link Status Change";
        private const string Loc_ECat1_1000MLinkChangeCounterDescription = "Counts the number of link status change events @ 1000 BASE-T for this local channel.";

        /// <summary>
        /// The last two counters of each channel block track the Tx Transmitter Disable status and
        /// the Rx Cable Detect status, at the block's fifth and sixth register pairs.
        /// </summary>
        private const string Loc_ECat1_TxTransmitterChangeCounterShortName = "L:REG[073-072].MB[40463-40462] CH-1 Tx Transmitter Disable Status Change";
        private const string Loc_ECat1_TxTransmitterChangeCounterDescription = "Counts the number of Tx Transmitter Disable status changes for this local channel.";

        private const string Loc_ECat1_RxCableChangeCounterShortName = "L:REG[075-074].MB[40465-40464] CH-1 Rx Cable Detect Status Change";
        private const string Loc_ECat1_RxCableChangeCounterDescription = "Counts the number of Rx Cable Detect status changes for this local channel.";

        /// <summary>
        /// Far side CH-1 block: the same REG spans as the local block, with MB shifted by 40774
        /// instead of 40390 (065 + 40774 = 40839).
        /// </summary>
        private const string Rem_ECat1_LinkUpChangeCounterShortName = "R:REG[065-064].MB[40839-40838] CH-1 Link Status Change";
        private const string Rem_ECat1_LinkUpChangeCounterDescription = "Counts the number of link status (up or down) change events for this far side channel.";

        private const string Rem_ECat1_10MLinkChangeCounterShortName = "R:REG[067-066].MB[40841-40840] CH-1 10M Link Status Change";
        private const string Rem_ECat1_10MLinkChangeCounterDescription = "Counts the number of link status change events @ 10 BASE-T for this far side channel.";

        private const string Rem_ECat1_100MLinkChangeCounterShortName = "R:REG[069-068].MB[40843-40842] CH-1 100M Link Status Change";
        private const string Rem_ECat1_100MLinkChangeCounterDescription = "Counts the number of link status change events @ 100 BASE-TX for this far side channel.";

        private const string Rem_ECat1_1000MLinkChangeCounterShortName = "R:REG[071-070].MB[40845-40844] CH-1 1000M Link Status Change";
        private const string Rem_ECat1_1000MLinkChangeCounterDescription = "Counts the number of link status change events @ 1000 BASE-T for this far side channel.";

        private const string Rem_ECat1_TxTransmitterChangeCounterShortName = "R:REG[073-072].MB[40847-40846] CH-1 Tx Transmitter Disable Status Change";
        private const string Rem_ECat1_TxTransmitterChangeCounterDescription = "Counts the number of Tx Transmitter Disable status changes for this far side channel.";

        private const string Rem_ECat1_RxCableChangeCounterShortName = "R:REG[075-074].MB[40849-40848] CH-1 Rx Cable Detect Status Change";
        private const string Rem_ECat1_RxCableChangeCounterDescription = "Counts the number of Rx Cable Detect status changes for this far side channel.";

        /// <summary>
        /// CH-2 local block, REG 077 through 087. Each MB value is twelve above the CH-1 value for
        /// the same counter (40467 versus 40455).
        /// </summary>
        private const string Loc_ECat2_LinkUpChangeCounterShortName = "L:REG[077-076].MB[40467-40466] CH-2 Link Status Change";
        private const string Loc_ECat2_LinkUpChangeCounterDescription = "Counts the number of link status (up or down) change events for this local channel.";

        private const string Loc_ECat2_10MLinkChangeCounterShortName = "L:REG[079-078].MB[40469-40468] CH-2 10M Link Status Change";
        private const string Loc_ECat2_10MLinkChangeCounterDescription = "Counts the number of link status change events @ 10 BASE-T for this local channel.";

        private const string Loc_ECat2_100MLinkChangeCounterShortName = "L:REG[081-080].MB[40471-40470] CH-2 100M Link Status Change";
        private const string Loc_ECat2_100MLinkChangeCounterDescription = "Counts the number of link status change events @ 100 BASE-TX for this local channel.";

        private const string Loc_ECat2_1000MLinkChangeCounterShortName = "L:REG[083-082].MB[40473-40472] CH-2 1000M Link Status Change";
        private const string Loc_ECat2_1000MLinkChangeCounterDescription = "Counts the number of link status change events @ 1000 BASE-T for this local channel.";

        private const string Loc_ECat2_TxTransmitterChangeCounterShortName = "L:REG[085-084].MB[40475-40474] CH-2 Tx Transmitter Disable Status Change";
        private const string Loc_ECat2_TxTransmitterChangeCounterDescription = "Counts the number of Tx Transmitter Disable status changes for this local channel.";

        private const string Loc_ECat2_RxCableChangeCounterShortName = "L:REG[087-086].MB[40477-40476] CH-2 Rx Cable Detect Status Change";
        private const string Loc_ECat2_RxCableChangeCounterDescription = "Counts the number of Rx Cable Detect status changes for this local channel.";

        /// <summary>
        /// Far side CH-2 block, REG 077 through 087 at MB 40851 through 40861.
        /// </summary>
        private const string Rem_ECat2_LinkUpChangeCounterShortName = "R:REG[077-076].MB[40851-40850] CH-2 Link Status Change";
        private const string Rem_ECat2_LinkUpChangeCounterDescription = "Counts the number of link status (up or down) change events for this far side channel.";

        private const string Rem_ECat2_10MLinkChangeCounterShortName = "R:REG[079-078].MB[40853-40852] CH-2 10M Link Status Change";
        private const string Rem_ECat2_10MLinkChangeCounterDescription = "Counts the number of link status change events @ 10 BASE-T for this far side channel.";

        private const string Rem_ECat2_100MLinkChangeCounterShortName = "R:REG[081-080].MB[40855-40854] CH-2 100M Link Status Change";
        private const string Rem_ECat2_100MLinkChangeCounterDescription = "Counts the number of link status change events @ 100 BASE-TX for this far side channel.";

        private const string Rem_ECat2_1000MLinkChangeCounterShortName = "R:REG[083-082].MB[40857-40856] CH-2 1000M Link Status Change";
        private const string Rem_ECat2_1000MLinkChangeCounterDescription = "Counts the number of link status change events @ 1000 BASE-T for this far side channel.";

        private const string Rem_ECat2_TxTransmitterChangeCounterShortName = "R:REG[085-084].MB[40859-40858] CH-2 Tx Transmitter Disable Status Change";
        private const string Rem_ECat2_TxTransmitterChangeCounterDescription = "Counts the number of Tx Transmitter Disable status changes for this far side channel.";

        private const string Rem_ECat2_RxCableChangeCounterShortName = "R:REG[087-086].MB[40861-40860] CH-2 Rx Cable Detect Status Change";
        private const string Rem_ECat2_RxCableChangeCounterDescription = "Counts the number of Rx Cable Detect status changes for this far side channel.";

        /// <summary>
        /// Constants prefixed GbE carry the CH-3 label in their short names. Their local block runs
        /// from REG 089 to 099, which ends the link change counters.
        /// </summary>
        private const string Loc_GbE_LinkUpChangeCounterShortName = "L:REG[089-088].MB[40479-40478] CH-3 Link Status Change";
        private const string Loc_GbE_LinkUpChangeCounterDescription = "Counts the number of link status (up or down) change events for this local channel.";

        private const string Loc_GbE_10MLinkChangeCounterShortName = "L:REG[091-090].MB[40481-40480] CH-3 10M Link Status Change";
        private const string Loc_GbE_10MLinkChangeCounterDescription = "Counts the number of link status change events @ 10 BASE-T for this local channel.";

        private const string Loc_GbE_100MLinkChangeCounterShortName = "L:REG[093-092].MB[40483-40482] CH-3 100M Link Status Change";
        private const string Loc_GbE_100MLinkChangeCounterDescription = "Counts the number of link status change events @ 100 BASE-TX for this local channel.";

        private const string Loc_GbE_1000MLinkChangeCounterShortName = "L:REG[095-094].MB[40485-40484] CH-3 1000M Link Status Change";
        private const string Loc_GbE_1000MLinkChangeCounterDescription = "Counts the number of link status change events @ 1000 BASE-T for this local channel.";

        private const string Loc_GbE_TxTransmitterChangeCounterShortName = "L:REG[097-096].MB[40487-40486] CH-3 Tx Transmitter Disable Status Change";
        private const string Loc_GbE_TxTransmitterChangeCounterDescription = "Counts the number of Tx Transmitter Disable status changes for this local channel.";

        private const string Loc_GbE_RxCableChangeCounterShortName = "L:REG[099-098].MB[40489-40488] CH-3 Rx Cable Detect Status Change";
        private const string Loc_GbE_RxCableChangeCounterDescription = "Counts the number of Rx Cable Detect status changes for this local channel.";

        /// <summary>
        /// Far side CH-3 block; REG 099 + 40774 gives the last address of the group, MB 40873.
        /// </summary>
        private const string Rem_GbE_LinkUpChangeCounterShortName = "R:REG[089-088].MB[40863-40862] CH-3 Link Status Change";
        private const string Rem_GbE_LinkUpChangeCounterDescription = "Counts the number of link status (up or down) change events for this far side channel.";

        private const string Rem_GbE_10MLinkChangeCounterShortName = "R:REG[091-090].MB[40865-40864] CH-3 10M Link Status Change";
        private const string Rem_GbE_10MLinkChangeCounterDescription = "Counts the number of link status change events @ 10 BASE-T for this far side channel.";

        private const string Rem_GbE_100MLinkChangeCounterShortName = "R:REG[093-092].MB[40867-40866] CH-3 100M Link Status Change";
        private const string Rem_GbE_100MLinkChangeCounterDescription = "Counts the number of link status change events @ 100 BASE-TX for this far side channel.";

        private const string Rem_GbE_1000MLinkChangeCounterShortName = "R:REG[095-094].MB[40869-40868] CH-3 1000M Link Status Change";
        private const string Rem_GbE_1000MLinkChangeCounterDescription = "Counts the number of link status change events @ 1000 BASE-T for this far side channel.";

        private const string Rem_GbE_TxTransmitterChangeCounterShortName = "R:REG[097-096].MB[40871-40870] CH-3 Tx Transmitter Disable Status Change";
        private const string Rem_GbE_TxTransmitterChangeCounterDescription = "Counts the number of Tx Transmitter Disable status changes for this far side channel.";

        private const string Rem_GbE_RxCableChangeCounterShortName = "R:REG[099-098].MB[40873-40872] CH-3 Rx Cable Detect Status Change";
        private const string Rem_GbE_RxCableChangeCounterDescription = "Counts the number of Rx Cable Detect status changes for this far side channel.";


        /// <summary>
        /// The FIFO counters start at REG 137-136 and leave REG 100 to 135 unused by this class.
        /// MUX (Tx) almost-full counters for CH-1, CH-2 and CH-3 sit at 137, 139 and 141; the DEMUX
        /// (Rx) ones follow at 143, 145 and 147.
        /// </summary>
        private const string Loc_ECat1_TxFifoAlmostFullShortName = "L:REG[137-136].MB[40527-40526] CH-1 MUX FIFO Almost Full Change";
        private const string Loc_ECat1_TxFifoAlmostFullDescription = "Counts the number of almost full changes for this local channel MUX FIFO.";

        private const string Loc_ECat2_TxFifoAlmostFullShortName = "L:REG[139-138].MB[40529-40528] CH-2 MUX FIFO Almost Full Change";
        private const string Loc_ECat2_TxFifoAlmostFullDescription = "Counts the number of almost full changes for this local channel MUX FIFO.";

        private const string Loc_GbE_TxFifoAlmostFullShortName = "L:REG[141-140].MB[40531-40530] CH-3 MUX FIFO Almost Full Change";
        private const string Loc_GbE_TxFifoAlmostFullDescription = "Counts the number of almost full changes for this local channel MUX FIFO.";

        private const string Loc_ECat1_RxFifoAlmostFullShortName = "L:REG[143-142].MB[40533-40532] CH-1 DEMUX FIFO Almost Full Change";
        private const string Loc_ECat1_RxFifoAlmostFullDescription = "Counts the number of almost full changes for this local channel DEMUX FIFO.";

        private const string Loc_ECat2_RxFifoAlmostFullShortName = "L:REG[145-144].MB[40535-40534] CH-2 DEMUX FIFO Almost Full Change";
        private const string Loc_ECat2_RxFifoAlmostFullDescription = "Counts the number of almost full changes for this local channel DEMUX FIFO.";

        private const string Loc_GbE_RxFifoAlmostFullShortName = "L:REG[147-146].MB[40537-40536] CH-3 DEMUX FIFO Almost Full Change";
        private const string Loc_GbE_RxFifoAlmostFullDescription = "Counts the number of almost full changes for this local channel DEMUX FIFO.";

        /// <summary>
        /// Fill level constants describe an instantaneous level rather than an event count. They
        /// sit at 149, 151 and 153 for the MUX side and 155, 157 and 159 for the DEMUX side.
        /// </summary>
        private const string Loc_ECat1_TxFifoMuxBufferFillShortName = "L:REG[149-148].MB[40539-40538] CH-1 MUX FIFO Fill Level";
        private const string Loc_ECat1_TxFifoMuxBufferFillDescription = "Gets the instantaneous fill level of this local channel MUX FIFO.";

        private const string Loc_ECat2_TxFifoMuxBufferFillShortName = "L:REG[151-150].MB[40541-40540] CH-2 MUX FIFO Fill Level";
        private const string Loc_ECat2_TxFifoMuxBufferFillDescription = "Gets the instantaneous fill level of this local channel MUX FIFO.";

        private const string Loc_GbE_TxFifoMuxBufferFillShortName = "L:REG[153-152].MB[40543-40542] CH-3 MUX FIFO Fill Level";
        private const string Loc_GbE_TxFifoMuxBufferFillDescription = "Gets the instantaneous fill level of this local channel MUX FIFO.";

        private const string Loc_ECat1_RxFifoDemuxBufferFillShortName = "L:REG[155-154].MB[40545-40544] CH-1 DEMUX FIFO Fill Level";
        private const string Loc_ECat1_RxFifoDemuxBufferFillDescription = "Gets the instantaneous fill level of this local channel DEMUX FIFO.";

        private const string Loc_ECat2_RxFifoDemuxBufferFillShortName = "L:REG[157-156].MB[40547-40546] CH-2 DEMUX FIFO Fill Level";
        private const string Loc_ECat2_RxFifoDemuxBufferFillDescription = "Gets the instantaneous fill level of this local channel DEMUX FIFO.";

        private const string Loc_GbE_RxFifoDemuxBufferFillShortName = "L:REG[159-158].MB[40549-40548] CH-3 DEMUX FIFO Fill Level";
        private const string Loc_GbE_RxFifoDemuxBufferFillDescription = "Gets the instantaneous fill level of this local channel DEMUX FIFO.";

        /// <summary>
        /// Far side FIFO almost-full and fill level constants repeat the local REG layout from 137
        /// to 159, at MB 40911 through 40933.
        /// </summary>
        private const string Rem_ECat1_TxFifoAlmostFullShortName = "R:REG[137-136].MB[40911-40910] CH-1 MUX FIFO Almost Full Change";
        private const string Rem_ECat1_TxFifoAlmostFullDescription = "Counts the number of almost full changes for this far side channel MUX FIFO.";

        private const string Rem_ECat2_TxFifoAlmostFullShortName = "R:REG[139-138].MB[40913-40912] CH-2 MUX FIFO Almost Full Change";
        private const string Rem_ECat2_TxFifoAlmostFullDescription = "Counts the number of almost full changes for this far side channel MUX FIFO.";

        private const string Rem_GbE_TxFifoAlmostFullShortName = "R:REG[141-140].MB[40915-40914] CH-3 MUX FIFO Almost Full Change";
        private const string Rem_GbE_TxFifoAlmostFullDescription = "Counts the number of almost full changes for this far side channel MUX FIFO.";

        private const string Rem_ECat1_RxFifoAlmostFullShortName = "R:REG[143-142].MB[40917-40916] CH-1 DEMUX FIFO Almost Full Change";
        private const string Rem_ECat1_RxFifoAlmostFullDescription = "Counts the number of almost full changes for this far side channel DEMUX FIFO.";

        private const string Rem_ECat2_RxFifoAlmostFullShortName = "R:REG[145-144].MB[40919-40918] CH-2 DEMUX FIFO Almost Full Change";
        private const string Rem_ECat2_RxFifoAlmostFullDescription = "Counts the number of almost full changes for this far side channel DEMUX FIFO.";

        private const string Rem_GbE_RxFifoAlmostFullShortName = "R:REG[147-146].MB[40921-40920] CH-3 DEMUX FIFO Almost Full Change";
        private const string Rem_GbE_RxFifoAlmostFullDescription = "Counts the number of almost full changes for this far side channel DEMUX FIFO.";

        private const string Rem_ECat1_TxFifoMuxBufferFillShortName = "R:REG[149-148].MB[40923-40922] CH-1 MUX FIFO Fill Level";
        private const string Rem_ECat1_TxFifoMuxBufferFillDescription = "Gets the instantaneous fill level of this far side channel MUX FIFO.";

        private const string Rem_ECat2_TxFifoMuxBufferFillShortName = "R:REG[151-150].MB[40925-40924] CH-2 MUX FIFO Fill Level";
        private const string Rem_ECat2_TxFifoMuxBufferFillDescription = "Gets the instantaneous fill level of this far side channel MUX FIFO.";

        private const string Rem_GbE_TxFifoMuxBufferFillShortName = "R:REG[153-152].MB[40927-40926] CH-3 MUX FIFO Fill Level";
        private const string Rem_GbE_TxFifoMuxBufferFillDescription = "Gets the instantaneous fill level of this far side channel MUX FIFO.";

        private const string Rem_ECat1_RxFifoDemuxBufferFillShortName = "R:REG[155-154].MB[40929-40928] CH-1 DEMUX FIFO Fill Level";
        private const string Rem_ECat1_RxFifoDemuxBufferFillDescription = "Gets the instantaneous fill level of this far side channel DEMUX FIFO.";

        private const string Rem_ECat2_RxFifoDemuxBufferFillShortName = "R:REG[157-156].MB[40931-40930] CH-2 DEMUX FIFO Fill Level";
        private const string Rem_ECat2_RxFifoDemuxBufferFillDescription = "Gets the instantaneous fill level of this far side channel DEMUX FIFO.";

        private const string Rem_GbE_RxFifoDemuxBufferFillShortName = "R:REG[159-158].MB[40933-40932] CH-3 DEMUX FIFO Fill Level";
        private const string Rem_GbE_RxFifoDemuxBufferFillDescription = "Gets the instantaneous fill level of this far side channel DEMUX FIFO.";

        /// <summary>
        /// In this group and the DEMUX bit[3] group the channel order runs backwards: CH-3 (GbE) at
        /// REG 161, CH-2 at 163, CH-1 at 165. Keep the order when adding entries rather than
        /// assuming CH-1 comes first. Bit[3] of a binary level changes only when the level crosses
        /// a multiple of eight, for example between 7 and 8 or between 15 and 16.
        /// </summary>
        private const string Loc_GbE_TxFifoBit3ToggleShortName = "L:REG[161-160].MB[40551-40550] CH-3 MUX FIFO bit[3] Fill Level Transition Count";
        private const string Loc_GbE_TxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this local channel's MUX FIFO fill level.";

        private const string Loc_ECat2_TxFifoBit3ToggleShortName = "L:REG[163-162].MB[40553-40552] CH-2 MUX FIFO bit[3] Fill Level Transition Count";
        private const string Loc_ECat2_TxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this local channel's MUX FIFO fill level.";

        private const string Loc_ECat1_TxFifoBit3ToggleShortName = "L:REG[165-164].MB[40555-40554] CH-1 MUX FIFO bit[3] Fill Level Transition Count";
        private const string Loc_ECat1_TxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this local channel's MUX FIFO fill level.";

        /// <summary>
        /// DEMUX bit[3] counters, also in CH-3, CH-2, CH-1 order at REG 167, 169 and 171.
        /// </summary>
        private const string Loc_GbE_RxFifoBit3ToggleShortName = "L:REG[167-166].MB[40557-40556] CH-3 DEMUX FIFO bit[3] Fill Level Transition Count";
        private const string Loc_GbE_RxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this local channel's DEMUX FIFO fill level.";

        private const string Loc_ECat2_RxFifoBit3ToggleShortName = "L:REG[169-168].MB[40559-40558] CH-2 DEMUX FIFO bit[3] Fill Level Transition Count";
        private const string Loc_ECat2_RxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this local channel's DEMUX FIFO fill level.";

        private const string Loc_ECat1_RxFifoBit3ToggleShortName = "L:REG[171-170].MB[40561-40560] CH-1 DEMUX FIFO bit[3] Fill Level Transition Count";
        private const string Loc_ECat1_RxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this local channel's DEMUX FIFO fill level.";

        /// <summary>
        /// The max value constants go back to CH-1 first order: MUX at 173, 175 and 177, DEMUX at
        /// 179, 181 and 183.
        /// </summary>
        private const string Loc_ECat1_TxFifoMaxValueShortName = "L:REG[173-172].MB[40563-40562] CH-1 MUX FIFO Max Value";
        private const string Loc_ECat1_TxFifoMaxValueDescription = "Records the maximum fill level reached for this local channel's MUX FIFO.";

        private const string Loc_ECat2_TxFifoMaxValueShortName = "L:REG[175-174].MB[40565-40564] CH-2 MUX FIFO Max Value";
        private const string Loc_ECat2_TxFifoMaxValueDescription = "Records the maximum fill level reached for this local channel's MUX FIFO.";

        private const string Loc_GbE_TxFifoMaxValueShortName = "L:REG[177-176].MB[40567-40566] CH-3 MUX FIFO Max Value";
        private const string Loc_GbE_TxFifoMaxValueDescription = "Records the maximum fill level reached for this local channel's MUX FIFO.";

        private const string Loc_ECat1_RxFifoMaxValueShortName = "L:REG[179-178].MB[40569-40568] CH-1 DEMUX FIFO Max Value";
        private const string Loc_ECat1_RxFifoMaxValueDescription = "Records the maximum fill level reached for this local channel's DEMUX FIFO.";

        private const string Loc_ECat2_RxFifoMaxValueShortName = "L:REG[181-180].MB[40571-40570] CH-2 DEMUX FIFO Max Value";
        private const string Loc_ECat2_RxFifoMaxValueDescription = "Records the maximum fill level reached for this local channel's DEMUX FIFO.";

        private const string Loc_GbE_RxFifoMaxValueShortName = "L:REG[183-182].MB[40573-40572] CH-3 DEMUX FIFO Max Value";
        private const string Loc_GbE_RxFifoMaxValueDescription = "Records the maximum fill level reached for this local channel's DEMUX FIFO.";

        /// <summary>
        /// DEMUX discard counts for CH-1, CH-2 and CH-3 at REG 185, 187 and 189.
        /// </summary>
        private const string Loc_ECat1_DemuxDiscardShortName = "L:REG[185-184].MB[40575-40574] CH-1 DEMUX Discard Count";
        private const string Loc_ECat1_DemuxDiscardDescription = "Records the number of frames discarded at the DEMUX for this local channel due to congestion.";

        private const string Loc_ECat2_DemuxDiscardShortName = "L:REG[187-186].MB[40577-40576] CH-2 DEMUX Discard Count";
        private const string Loc_ECat2_DemuxDiscardDescription = "Records the number of frames discarded at the DEMUX for this local channel due to congestion.";

        private const string Loc_GbE_DemuxDiscardShortName = "L:REG[189-188].MB[40579-40578] CH-3 DEMUX Discard Count";
        private const string Loc_GbE_DemuxDiscardDescription = "Records the number of frames discarded at the DEMUX for this local channel due to congestion.";

        /// <summary>
        /// Only one MII read error counter exists per side, not one per channel; it sits at REG
        /// 191-190.
        /// </summary>
        private const string Loc_Mii_ReadErrorShortName = "L:REG[191-190].MB[40581-40580] MII Read Error Count";
        private const string Loc_Mii_ReadErrorDescription = "Counts the number of read failures for the Ethernet PHY management interface of this local channel.";

        /// <summary>
        /// The Phy0, Phy1 and Phy2 names correspond to CH-1, CH-2 and CH-3, as the short names
        /// show. These three counters sit at REG 193, 195 and 197.
        /// </summary>
        private const string Loc_Phy0_UnlinkCounterShortName = "L:REG[193-192].MB[40583-40582] CH-1 Unlink Count (while Far Side is Linked)";
        private const string Loc_Phy0_UnlinkCounterDescription = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.";

        private const string Loc_Phy1_UnlinkCounterShortName = "L:REG[195-194].MB[40585-40584] CH-2 Unlink Count (while Far Side is Linked)";
        private const string Loc_Phy1_UnlinkCounterDescription = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.";

        private const string Loc_Phy2_UnlinkCounterShortName = "L:REG[197-196].MB[40587-40586] CH-3 Unlink Count (while Far Side is Linked)";
        private const string Loc_Phy2_UnlinkCounterDescription = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.";

        /// <summary>
        /// These counters are still L: entries although they count far side unlinks; the Farside
        /// name part marks what is counted, while the L:/R: prefix marks which unit's registers are
        /// read. They sit at REG 199, 201 and 203.
        /// </summary>
        private const string Loc_Farside_Phy0_UnlinkCounterShortName = "L:REG[199-198].MB[40589-40588] CH-1 Far Side Unlink Count (while Local Side is Linked)";
        private const string Loc_Farside_Phy0_UnlinkCounterDescription = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.";

        private const string Loc_Farside_Phy1_UnlinkCounterShortName = "L:REG[201-200].MB[40591-40590] CH-2 Far Side Unlink Count (while Local Side is Linked)";
        private const string Loc_Farside_Phy1_UnlinkCounterDescription = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.";

        private const string Loc_Farside_Phy2_UnlinkCounterShortName = "L:REG[203-202].MB[40593-40592] CH-3 Far Side Unlink Count (while Local Side is Linked)";
        private const string Loc_Farside_Phy2_UnlinkCounterDescription = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.";

        /// <summary>
        /// Duration counters span four register numbers each (207-204, 211-208, 215-212), unlike
        /// the two-register counters around them. The description text gives the conversion: a
        /// count of 1000 is 1000 × 16 ns = 16 µs on a 625M optical link, or 1000 × 8 ns = 8 µs on a
        /// 2.5G link.
        /// </summary>
        private const string Loc_Phy0_UnlinkDurationShortName = "L:REG[207-204].MB[40597-40594] CH-1 Unlink Duration Count";
        private const string Loc_Phy0_UnlinkDurationDescription = "Counts the the duration of the first local unlink event.\r\n" +
                                                            "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                                            "Duration = Count * 8 ns (for 2.5G optical link);";

        private const string Loc_Phy1_UnlinkDurationShortName = "L:REG[211-208].MB[40601-40598] CH-2 Unlink Duration Count";
        private const string Loc_Phy1_UnlinkDurationDescription = "Counts the the duration of the first local unlink event.\r\n" +
                                                            "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                                            "Duration = Count * 8 ns (for 2.5G optical link);";

        private const string Loc_Phy2_UnlinkDurationShortName = "L:REG[215-212].MB[40605-40602] CH-3 Unlink Duration Count";
        private const string Loc_Phy2_UnlinkDurationDescription = "Counts the the duration of the first local unlink event.\r\n" +
                                                            "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                                            "Duration = Count * 8 ns (for 2.5G optical link);";

        /// <summary>
        /// Six ordering counters cover every ordered pair of the three channels (3 × 2 = 6),
        /// grouped by the channel that unlinked first. They sit at REG 217 through 227, ending the
        /// local register map at MB 40617.
        /// </summary>
        private const string Loc_Phy0_UnlinkBeforePhy1ShortName = "L:REG[217-216].MB[40607-40606] CH-1 Unlink Count (before CH-2 unlink)";
        private const string Loc_Phy0_UnlinkBeforePhy1Description = "Counts how many times channel 1 unlinked before channel 2.";

        private const string Loc_Phy0_UnlinkBeforePhy2ShortName = "L:REG[219-218].MB[40609-40608] CH-1 Unlink Count (before CH-3 unlink)";
        private const string Loc_Phy0_UnlinkBeforePhy2Description = "Counts how many times channel 1 unlinked before channel 3.";

        private const string Loc_Phy1_UnlinkBeforePhy0ShortName = "L:REG[221-220].MB[40611-40610] CH-2 Unlink Count (before CH-1 unlink)";
        private const string Loc_Phy1_UnlinkBeforePhy0Description = "Counts how many times channel 2 unlinked before channel 1.";

        private const string Loc_Phy1_UnlinkBeforePhy2ShortName = "L:REG[223-222].MB[40613-40612] CH-2 Unlink Count (before CH-3 unlink)";
        private const string Loc_Phy1_UnlinkBeforePhy2Description = "Counts how many times channel 2 unlinked before channel 3.";

        private const string Loc_Phy2_UnlinkBeforePhy0ShortName = "L:REG[225-224].MB[40615-40614] CH-3 Unlink Count (before CH-1 unlink)";
        private const string Loc_Phy2_UnlinkBeforePhy0Description = "Counts how many times channel 3 unlinked before channel 1.";

        private const string Loc_Phy2_UnlinkBeforePhy1ShortName = "L:REG[227-226].MB[40617-40616] CH-3 Unlink Count (before CH-2 unlink)";
        private const string Loc_Phy2_UnlinkBeforePhy1Description = "Counts how many times channel 3 unlinked before channel 2.";

        /// <summary>
        /// Far side bit[3] counters keep the same reversed channel order as the local ones, CH-3
        /// first at REG 161 (MB 40935).
        /// </summary>
        private const string Rem_GbE_TxFifoBit3ToggleShortName = "R:REG[161-160].MB[40935-40934] CH-3 MUX FIFO bit[3] Fill Level Transition Count";
        private const string Rem_GbE_TxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.";

        private const string Rem_ECat2_TxFifoBit3ToggleShortName = "R:REG[163-162].MB[40937-40936] CH-2 MUX FIFO bit[3] Fill Level Transition Count";
        private const string Rem_ECat2_TxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.";

        private const string Rem_ECat1_TxFifoBit3ToggleShortName = "R:REG[165-164].MB[40939-40938] CH-1 MUX FIFO bit[3] Fill Level Transition Count";
        private const string Rem_ECat1_TxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.";

        private const string Rem_GbE_RxFifoBit3ToggleShortName = "R:REG[167-166].MB[40941-40940] CH-3 DEMUX FIFO bit[3] Fill Level Transition Count";
        private const string Rem_GbE_RxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.";

        private const string Rem_ECat2_RxFifoBit3ToggleShortName = "R:REG[169-168].MB[40943-40942] CH-2 DEMUX FIFO bit[3] Fill Level Transition Count";
        private const string Rem_ECat2_RxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.";

        private const string Rem_ECat1_RxFifoBit3ToggleShortName = "R:REG[171-170].MB[40945-40944] CH-1 DEMUX FIFO bit[3] Fill Level Transition Count";
        private const string Rem_ECat1_RxFifoBit3ToggleDescription = "Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.";

        /// <summary>
        /// Far side max value, discard and MII counters mirror REG 173 through 191 at MB 40947
        /// through 40965.
        /// </summary>
        private const string Rem_ECat1_TxFifoMaxValueShortName = "R:REG[173-172].MB[40947-40946] CH-1 MUX FIFO Max Value";
        private const string Rem_ECat1_TxFifoMaxValueDescription = "Records the maximum fill level reached for this far side channel's MUX FIFO.";

        private const string Rem_ECat2_TxFifoMaxValueShortName = "R:REG[175-174].MB[40949-40948] CH-2 MUX FIFO Max Value";
        private const string Rem_ECat2_TxFifoMaxValueDescription = "Records the maximum fill level reached for this far side channel's MUX FIFO.";

        private const string Rem_GbE_TxFifoMaxValueShortName = "R:REG[177-176].MB[40951-40950] CH-3 MUX FIFO Max Value";
        private const string Rem_GbE_TxFifoMaxValueDescription = "Records the maximum fill level reached for this far side channel's MUX FIFO.";

        private const string Rem_ECat1_RxFifoMaxValueShortName = "R:REG[179-178].MB[40953-40952] CH-1 DEMUX FIFO Max Value";
        private const string Rem_ECat1_RxFifoMaxValueDescription = "Records the maximum fill level reached for this far side channel's DEMUX FIFO.";

        private const string Rem_ECat2_RxFifoMaxValueShortName = "R:REG[181-180].MB[40955-40954] CH-2 DEMUX FIFO Max Value";
        private const string Rem_ECat2_RxFifoMaxValueDescription = "Records the maximum fill level reached for this far side channel's DEMUX FIFO.";

        private const string Rem_GbE_RxFifoMaxValueShortName = "R:REG[183-182].MB[40957-40956] CH-3 DEMUX FIFO Max Value";
        private const string Rem_GbE_RxFifoMaxValueDescription = "Records the maximum fill level reached for this far side channel's DEMUX FIFO.";

        private const string Rem_ECat1_DemuxDiscardShortName = "R:REG[185-184].MB[40959-40958] CH-1 DEMUX Discard Count";
        private const string Rem_ECat1_DemuxDiscardDescription = "Records the number of frames discarded at the DEMUX for this far side channel due to congestion.";

        private const string Rem_ECat2_DemuxDiscardShortName = "R:REG[187-186].MB[40961-40960] CH-2 DEMUX Discard Count";
        private const string Rem_ECat2_DemuxDiscardDescription = "Records the number of frames discarded at the DEMUX for this far side channel due to congestion.";

        private const string Rem_GbE_DemuxDiscardShortName = "R:REG[189-188].MB[40963-40962] CH-3 DEMUX Discard Count";
        private const string Rem_GbE_DemuxDiscardDescription = "Records the number of frames discarded at the DEMUX for this far side channel due to congestion.";

        private const string Rem_Mii_ReadErrorShortName = "R:REG[191-190].MB[40965-40964] MII Read Error Count";
        private const string Rem_Mii_ReadErrorDescription = "Counts the number of read failures for the Ethernet PHY management interface of this far side channel.";

        /// <summary>
        /// The far side unlink, duration and ordering descriptions repeat the local wording word
        /// for word. Only the R: prefix and the MB addresses tell them apart in the UI.
        /// </summary>
        private const string Rem_Phy0_UnlinkCounterShortName = "R:REG[193-192].MB[40967-40966] CH-1 Unlink Count (while Far Side is Linked)";
        private const string Rem_Phy0_UnlinkCounterDescription = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.";

        private const string Rem_Phy1_UnlinkCounterShortName = "R:REG[195-194].MB[40969-40968] CH-2 Unlink Count (while Far Side is Linked)";
        private const string Rem_Phy1_UnlinkCounterDescription = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.";

        private const string Rem_Phy2_UnlinkCounterShortName = "R:REG[197-196].MB[40971-40970] CH-3 Unlink Count (while Far Side is Linked)";
        private const string Rem_Phy2_UnlinkCounterDescription = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.";

        private const string Rem_Farside_Phy0_UnlinkCounterShortName = "R:REG[199-198].MB[40973-40972] CH-1 Far Side Unlink Count (while Local Side is Linked)";
        private const string Rem_Farside_Phy0_UnlinkCounterDescription = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.";

        private const string Rem_Farside_Phy1_UnlinkCounterShortName = "R:REG[201-200].MB[40975-40974] CH-2 Far Side Unlink Count (while Local Side is Linked)";
        private const string Rem_Farside_Phy1_UnlinkCounterDescription = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.";

        private const string Rem_Farside_Phy2_UnlinkCounterShortName = "R:REG[203-202].MB[40977-40976] CH-3 Far Side Unlink Count (while Local Side is Linked)";
        private const string Rem_Farside_Phy2_UnlinkCounterDescription = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.";

        /// <summary>
        /// Far side duration counters also span four register numbers each, at MB 40981-40978,
        /// 40985-40982 and 40989-40986.
        /// </summary>
        private const string Rem_Phy0_UnlinkDurationShortName = "R:REG[207-204].MB[40981-40978] CH-1 Unlink Duration";
        private const string Rem_Phy0_UnlinkDurationDescription = "Counts the the duration of the first local unlink event.\r\n" +
                                                            "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                                            "Duration = Count * 8 ns (for 2.5G optical link);";

        private const string Rem_Phy1_UnlinkDurationShortName = "R:REG[211-208].MB[40985-40982] CH-2 Unlink Duration";
        private const string Rem_Phy1_UnlinkDurationDescription = "Counts the the duration of the first local unlink event.\r\n" +
                                                            "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                                            "Duration = Count * 8 ns (for 2.5G optical link);";

        private const string Rem_Phy2_UnlinkDurationShortName = "R:REG[215-212].MB[40989-40986] CH-3 Unlink Duration";
        private const string Rem_Phy2_UnlinkDurationDescription = "Counts the the duration of the first local unlink event.\r\n" +
                                                            "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                                            "Duration = Count * 8 ns (for 2.5G optical link);";

        /// <summary>
        /// Far side ordering counters end the whole map at REG 227, MB 41001 (227 + 40774).
        /// </summary>
        private const string Rem_Phy0_UnlinkBeforePhy1ShortName = "R:REG[217-216].MB[40991-40990] CH-1 Unlink Count (before CH-2 unlink)";
        private const string Rem_Phy0_UnlinkBeforePhy1Description = "Counts how many times channel 1 unlinked before channel 2.";

        private const string Rem_Phy0_UnlinkBeforePhy2ShortName = "R:REG[219-218].MB[40993-40992] CH-1 Unlink Count (before CH-3 unlink)";
        private const string Rem_Phy0_UnlinkBeforePhy2Description = "Counts how many times channel 1 unlinked before channel 3.";

        private const string Rem_Phy1_UnlinkBeforePhy0ShortName = "R:REG[221-220].MB[40995-40994] CH-2 Unlink Count (before CH-1 unlink)";
        private const string Rem_Phy1_UnlinkBeforePhy0Description = "Counts how many times channel 2 unlinked before channel 1.";

        private const string Rem_Phy1_UnlinkBeforePhy2ShortName = "R:REG[223-222].MB[40997-40996] CH-2 Unlink Count (before CH-3 unlink)";
        private const string Rem_Phy1_UnlinkBeforePhy2Description = "Counts how many times channel 2 unlinked before channel 3.";

        private const string Rem_Phy2_UnlinkBeforePhy0ShortName = "R:REG[225-224].MB[40999-40998] CH-3 Unlink Count (before CH-1 unlink)";
        private const string Rem_Phy2_UnlinkBeforePhy0Description = "Counts how many times channel 3 unlinked before channel 1.";

        private const string Rem_Phy2_UnlinkBeforePhy1ShortName = "R:REG[227-226].MB[41001-41000] CH-3 Unlink Count (before CH-2 unlink)";
        private const string Rem_Phy2_UnlinkBeforePhy1Description = "Counts how many times channel 3 unlinked before channel 2.";

        #endregion

        #region private DisplayData definitions LinkCounterInfo

        /// <summary>
        /// Backing field for Description; it is written only through the property setter, so each
        /// change raises a notification.
        /// </summary>
        private string _description;
        /// <summary>
        /// Backing field for ShowTotalCounts; the constructor writes it directly, and later writes
        /// go through the property.
        /// </summary>
        private bool _showTotalCounts;
        #endregion

        #region Constructors and display properties

        /// <summary>
        /// The tag group and refresher go straight to the FormattedData base constructor, which
        /// runs before the body.
        /// </summary>
        public LinkCounterInfo(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            // This assignment bypasses the property, so no ShowTotalCounts notification is raised
            // during construction.
            _showTotalCounts = DefaultCountDisplay;
            // Assigning through the property raises a Description notification from inside the
            // constructor. Only a null argument is replaced by the default caption; any non-null
            // string is kept as given.
            Description = description ?? DefaultDescription;
        }

        /// <summary>
        /// Caption for this group of counters, supplied by the caller or defaulted in the
        /// constructor.
        /// </summary>
        public string Description
        {
            get { return _description; }
            // The notification is raised on every set, even when the new value equals the old one.
            // The literal has to match the property name, or listeners filtering by name will miss
            // the change.
            set { _description = value; OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// Flag for showing total counts; it starts as DefaultCountDisplay (true).
        /// </summary>
        public bool ShowTotalCounts
        {
            get { return _showTotalCounts; }
            // As with Description, the notification name is a string literal tied to the property
            // name and fires on every assignment.
            set { _showTotalCounts = value; OnPropertyChanged("ShowTotalCounts"); }
        }

        #endregion

        #region Loc_LinkCounterInfo Values

        /// <summary>
        /// Fields below hold one LinkCounter for each counter constant pair above. The name parts
        /// match the constants (loc/rem side, ECat1/ECat2/GbE or Phy0/Phy1/Phy2 channel), which is
        /// how a field lines up with its ShortName and Description.
        /// </summary>
        private LinkCounter _loc_opticalLinkLossCountFpga;

        /// <summary>
        /// CH-1 local link change counters, in the same order as their register pairs, 065 through
        /// 075.
        /// </summary>
        private LinkCounter _loc_ECat1LinkUpChangeCounter;
        private LinkCounter _loc_ECat1_10MChangeCounter;
        private LinkCounter _loc_ECat1_100MChangeCounter;
        private LinkCounter _loc_ECat1_1000MChangeCounter;
        private LinkCounter _loc_ECat1_TxTransmitterChangeCounter;
        private LinkCounter _loc_ECat1_RxCableChangeCounter;

        /// <summary>
        /// CH-2 local link change counters, matching REG 077 through 087.
        /// </summary>
        private LinkCounter _loc_ECat2LinkUpChangeCounter;
        private LinkCounter _loc_ECat2_10MChangeCounter;
        private LinkCounter _loc_ECat2_100MChangeCounter;
        private LinkCounter _loc_ECat2_1000MChangeCounter;
        private LinkCounter _loc_ECat2_TxTransmitterChangeCounter;
        private LinkCounter _loc_ECat2_RxCableChangeCounter;

        /// <summary>
        /// CH-3 (GbE) local link change counters, matching REG 089 through 099.
        /// </summary>
        private LinkCounter _loc_GbELinkUpChangeCounter;
        private LinkCounter _loc_GbE_10MChangeCounter;
        private LinkCounter _loc_GbE_100MChangeCounter;
        private LinkCounter _loc_GbE_1000MChangeCounter;
        private LinkCounter _loc_GbE_TxTransmitterChangeCounter;
        private LinkCounter _loc_GbE_RxCableChangeCounter;

        /// <summary>
        /// Far side link change counters for the three channels sit inside the region marked for
        /// local values. Their constants are the R: entries with the same REG spans.
        /// </summary>
        private LinkCounter _rem_ECat1LinkUpChangeCounter;
        private LinkCounter _rem_ECat1_10MChangeCounter;
        private LinkCounter _rem_ECat1_100MChangeCounter;
        private LinkCounter _rem_ECat1_1000MChangeCounter;
        private LinkCounter _rem_ECat1_TxTransmitterChangeCounter;
        private LinkCounter _rem_ECat1_RxCableChangeCounter;

        private LinkCounter _rem_ECat2LinkUpChangeCounter;
        private LinkCounter _rem_ECat2_10MChangeCounter;
        private LinkCounter _rem_ECat2_100MChangeCounter;
        private LinkCounter _rem_ECat2_1000MChangeCounter;
        private LinkCounter _rem_ECat2_TxTransmitterChangeCounter;
        private LinkCounter _rem_ECat2_RxCableChangeCounter;

        private LinkCounter _rem_GbELinkUpChangeCounter;
        private LinkCounter _rem_GbE_10MChangeCounter;
        private LinkCounter _rem_GbE_100MChangeCounter;
        private LinkCounter _rem_GbE_1000MChangeCounter;
        private LinkCounter _rem_GbE_TxTransmitterChangeCounter;
        private LinkCounter _rem_GbE_RxCableChangeCounter;

        /// <summary>
        /// Local FIFO fields follow the constant groups: almost-full MUX and DEMUX, then the
        /// instantaneous fill levels.
        /// </summary>
        private LinkCounter _loc_ECat1_TxFifoAlmostFullCounter;
        private LinkCounter _loc_ECat2_TxFifoAlmostFullCounter;
        private LinkCounter _loc_GbE_TxFifoAlmostFullCounter;

        private LinkCounter _loc_ECat1_RxFifoAlmostFullCounter;
        private LinkCounter _loc_ECat2_RxFifoAlmostFullCounter;
        private LinkCounter _loc_GbE_RxFifoAlmostFullCounter;

        private LinkCounter _loc_ECat1_TxMuxBufferFillCounter;
        private LinkCounter _loc_ECat2_TxMuxBufferFillCounter;
        private LinkCounter _loc_GbE_TxMuxBufferFillCounter;

        private LinkCounter _loc_ECat1_RxDemuxBufferFillCounter;
        private LinkCounter _loc_ECat2_RxDemuxBufferFillCounter;
        private LinkCounter _loc_GbE_RxDemuxBufferFillCounter;

        /// <summary>
        /// Bit3 toggle fields are listed GbE, ECat2, ECat1, the same reversed order as their
        /// register addresses (161, 163, 165).
        /// </summary>
        private LinkCounter _loc_GbE_TxFifoBit3ToggleCounter;
        private LinkCounter _loc_ECat2_TxFifoBit3ToggleCounter;
        private LinkCounter _loc_ECat1_TxFifoBit3ToggleCounter;

        private LinkCounter _loc_GbE_RxFifoBit3ToggleCounter;
        private LinkCounter _loc_ECat2_RxFifoBit3ToggleCounter;
        private LinkCounter _loc_ECat1_RxFifoBit3ToggleCounter;

        /// <summary>
        /// Max value fields return to CH-1 first order, matching REG 173 through 183.
        /// </summary>
        private LinkCounter _loc_ECat1_TxFifoCountMaxVal;
        private LinkCounter _loc_ECat2_TxFifoCountMaxVal;
        private LinkCounter _loc_GbE_TxFifoCountMaxVal;

        private LinkCounter _loc_ECat1_RxFifoCountMaxVal;
        private LinkCounter _loc_ECat2_RxFifoCountMaxVal;
        private LinkCounter _loc_GbE_RxFifoCountMaxVal;

        /// <summary>
        /// DEMUX discard fields for the three channels, matching REG 185, 187 and 189.
        /// </summary>
        private LinkCounter _loc_ECat1_DemuxDiscardCounter;
        private LinkCounter _loc_ECat2_DemuxDiscardCounter;
        private LinkCounter _loc_GbE_DemuxDiscardCounter;
        #endregion

        #region Rem_LinkCounterInfo Values

        /// <summary>
        /// Far side FIFO fields repeat the local grouping with the rem prefix.
        /// </summary>
        private LinkCounter _rem_ECat1_TxFifoAlmostFullCounter;
        private LinkCounter _rem_ECat2_TxFifoAlmostFullCounter;
        private LinkCounter _rem_GbE_TxFifoAlmostFullCounter;

        private LinkCounter _rem_ECat1_RxFifoAlmostFullCounter;
        private LinkCounter _rem_ECat2_RxFifoAlmostFullCounter;
        private LinkCounter _rem_GbE_RxFifoAlmostFullCounter;

        private LinkCounter _rem_ECat1_TxMuxBufferFillCounter;
        private LinkCounter _rem_ECat2_TxMuxBufferFillCounter;
        private LinkCounter _rem_GbE_TxMuxBufferFillCounter;

        private LinkCounter _rem_ECat1_RxDemuxBufferFillCounter;
        private LinkCounter _rem_ECat2_RxDemuxBufferFillCounter;
        private LinkCounter _rem_GbE_RxDemuxBufferFillCounter;

        /// <summary>
        /// The far side optical link loss counter is declared here, among the FIFO fields, while
        /// its local pair sits at the top of the local region. Both match the four-register span
        /// REG 051-048.
        /// </summary>
        private LinkCounter _rem_opticalLinkLossCountFpga;

        /// <summary>
        /// Far side bit3 fields keep the reversed GbE, ECat2, ECat1 order.
        /// </summary>
        private LinkCounter _rem_GbE_TxFifoBit3ToggleCounter;
        private LinkCounter _rem_ECat2_TxFifoBit3ToggleCounter;
        private LinkCounter _rem_ECat1_TxFifoBit3ToggleCounter;

        private LinkCounter _rem_GbE_RxFifoBit3ToggleCounter;
        private LinkCounter _rem_ECat2_RxFifoBit3ToggleCounter;
        private LinkCounter _rem_ECat1_RxFifoBit3ToggleCounter;

        /// <summary>
        /// Far side max value and discard fields, matching R: REG 173 through 189.
        /// </summary>
        private LinkCounter _rem_ECat1_TxFifoCountMaxVal;
        private LinkCounter _rem_ECat2_TxFifoCountMaxVal;
        private LinkCounter _rem_GbE_TxFifoCountMaxVal;

        private LinkCounter _rem_ECat1_RxFifoCountMaxVal;
        private LinkCounter _rem_ECat2_RxFifoCountMaxVal;
        private LinkCounter _rem_GbE_RxFifoCountMaxVal;

        private LinkCounter _rem_ECat1_DemuxDiscardCounter;
        private LinkCounter _rem_ECat2_DemuxDiscardCounter;
        private LinkCounter _rem_GbE_DemuxDiscardCounter;
        #endregion

        #region Loc_/Rem_ MII Diagnostic Register Values
        //MII 
        private LinkCounter _loc_MiiReadErrorCounter;
        /// <summary>
        /// Far side copy of the single MII read error counter at R: REG 191-190.
        /// </summary>
        private LinkCounter _rem_MiiReadErrorCounter;
        #endregion

        #region Loc_/Rem_ Link Diagnostic Register Values
        // Link CH-1
        private LinkCounter _loc_Phy0_UnlinkCounter;
        /// <summary>
        /// Each channel group holds five local and five far side fields: unlink count, far side
        /// unlink count, unlink duration and two ordering counters against the other channels.
        /// </summary>
        private LinkCounter _loc_Farside_Phy0_UnlinkCounter;
        private LinkCounter _loc_Phy0_UnlinkDuration;
        private LinkCounter _loc_Phy0_UnlinkBeforePhy1;
        private LinkCounter _loc_Phy0_UnlinkBeforePhy2;
        private LinkCounter _rem_Phy0_UnlinkCounter;
        private LinkCounter _rem_Farside_Phy0_UnlinkCounter;
        private LinkCounter _rem_Phy0_UnlinkDuration;
        private LinkCounter _rem_Phy0_UnlinkBeforePhy1;
        private LinkCounter _rem_Phy0_UnlinkBeforePhy2;

        // Link CH-2
        private LinkCounter _loc_Phy1_UnlinkCounter;        
        /// <summary>
        /// CH-2 fields pair with REG 195, 201, 211-208, 221 and 223; the ordering counters compare
        /// against Phy0 (CH-1) and Phy2 (CH-3).
        /// </summary>
        private LinkCounter _loc_Farside_Phy1_UnlinkCounter;        
        private LinkCounter _loc_Phy1_UnlinkDuration;        
        private LinkCounter _loc_Phy1_UnlinkBeforePhy0;
        private LinkCounter _loc_Phy1_UnlinkBeforePhy2;
        private LinkCounter _rem_Phy1_UnlinkCounter;
        private LinkCounter _rem_Farside_Phy1_UnlinkCounter;
        private LinkCounter _rem_Phy1_UnlinkDuration;
        private LinkCounter _rem_Phy1_UnlinkBeforePhy0;
        private LinkCounter _rem_Phy1_UnlinkBeforePhy2;

        // Link CH-3
        private LinkCounter _loc_Phy2_UnlinkCounter;        
        /// <summary>
        /// CH-3 fields pair with REG 197, 203, 215-212, 225 and 227; the ordering counters compare
        /// against Phy0 and Phy1.
        /// </summary>
        private LinkCounter _loc_Farside_Phy2_UnlinkCounter;        
        private LinkCounter _loc_Phy2_UnlinkDuration;       
        private LinkCounter _loc_Phy2_UnlinkBeforePhy0;
        private LinkCounter _loc_Phy2_UnlinkBeforePhy1;
        private LinkCounter _rem_Phy2_UnlinkCounter;
        private LinkCounter _rem_Farside_Phy2_UnlinkCounter;
        private LinkCounter _rem_Phy2_UnlinkDuration;
        private LinkCounter _rem_Phy2_UnlinkBeforePhy0;
        private LinkCounter _rem_Phy2_UnlinkBeforePhy1;

        // Reset PU=170/EXT=187
        private LinkCounter _loc_Reset_Stat;
        /// <summary>
        /// Far side reset value at R: REG 005; 170 and 187 are the two values its description text
        /// lists.
        /// </summary>
        private LinkCounter _rem_Reset_Stat;
        #endregion
    }
}
