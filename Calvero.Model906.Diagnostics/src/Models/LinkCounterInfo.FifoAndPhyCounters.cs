/*
 * Exposes far side FIFO statistics, an optical link loss count, MII read error counts and PHY
 * unlink counts as LinkCounter objects built from raw values in the shared _tagGroup. Each getter
 * rebuilds its counter on every read. When _tagGroup is null it returns an "Err" placeholder.
 * Otherwise it joins consecutive tags from Tags into an unsigned value, least significant part
 * first. It copies that value into both Count and TotalCount, derives the alarm flags, and stores
 * the object in a per-counter backing field before returning it. No getter changes _tagGroup, so
 * the properties can be read in any order, and each reflects the tag values at the moment of the
 * call.
 */
using System.Linq;

namespace Calvero.Model906.Diagnostics.Models
{
    public partial class LinkCounterInfo : FormattedData
    {
        /// <summary>
        /// Counts the number of almost full changes for this far side channel MUX FIFO.
        /// </summary>
        public LinkCounter Rem_GbE_TxFifoAlmostFullCounter
        {
            // Nothing is cached across reads. Every call decodes the tags again and allocates a
            // new LinkCounter, so two reads can differ if the tag values change between them.
            get
            {
                // Only a missing tag group is guarded. The Tags collection itself is indexed
                // directly, so it must hold entries at every index this file reads, up to 201.
                if (_tagGroup == null)
                {
                    // The placeholder uses Count 255 (byte.MaxValue) and TotalCount 0 and sets
                    // neither alarm flag. It is returned without touching
                    // _rem_GbE_TxFifoAlmostFullCounter, so that field keeps the result of the last
                    // read that found a tag group.
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tag 108 supplies the low eight bits and tag 109 is shifted into the next eight.
                // For example, 0x34 and 0x12 give 0x34 | 0x1200 = 0x1234, which is 4660. The OR
                // gives that count only when each tag value fits in eight bits. The cast to uint
                // then widens the result.
                uint remGbETxFifoAlmostFullCounter = (uint)(_tagGroup.Tags[108].Value | (_tagGroup.Tags[109].Value << 8));
                // Starts false and is reassigned just below, so its final value depends only on
                // the decoded count.
                bool historyAlarmFlag = false;
                // No line in this getter sets ActiveAlarmFlag, so it always goes out as false.
                // Only the history flag reflects the count.
                bool activeAlarmFlag = false;
                // Any non-zero count marks a history alarm. A count of 0 leaves it false, while a
                // count of 1 or of 4660 sets it.
                historyAlarmFlag = remGbETxFifoAlmostFullCounter > 0 ? true : false;
                // Count and TotalCount both receive the same raw value read from the tags.
                // ShowTotalCounts is passed unchanged to the constructor.
                _rem_GbE_TxFifoAlmostFullCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_TxFifoAlmostFullShortName, Description = "Counts the number of almost full changes for this far side channel MUX FIFO.", Count = remGbETxFifoAlmostFullCounter, TotalCount = remGbETxFifoAlmostFullCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                // Returns the object just stored, so the field and the return value refer to the
                // same instance until the next read replaces the field.
                return _rem_GbE_TxFifoAlmostFullCounter;
            }
        }

        /// <summary>
        /// Counts the number of almost full changes for this far side channel DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat1_RxFifoAlmostFullCounter
        {
            // Follows the same pattern as the MUX almost-full counter above, reading the next tag
            // pair.
            get
            {
                if (_tagGroup == null)
                {
                    // A caller can recognise the placeholder by ShortName "Err" and Description
                    // "Tag group not found". Its Count is 255 and its TotalCount is 0.
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 110 (low) and 111 (high) form the count. Values 0x05 and 0x00 give 5, and
                // values 0x00 and 0x01 give 256.
                uint remECat1RxFifoAlmostFullCounter = (uint)(_tagGroup.Tags[110].Value | (_tagGroup.Tags[111].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // The history alarm is set for any count above zero, while the active flag stays
                // false.
                historyAlarmFlag = remECat1RxFifoAlmostFullCounter > 0 ? true : false;
                _rem_ECat1_RxFifoAlmostFullCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_RxFifoAlmostFullShortName, Description = "Counts the number of almost full changes for this far side channel DEMUX FIFO.", Count = remECat1RxFifoAlmostFullCounter, TotalCount = remECat1RxFifoAlmostFullCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_RxFifoAlmostFullCounter;
            }
        }

        /// <summary>
        /// Counts the number of almost full changes for this far side channel DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat2_RxFifoAlmostFullCounter
        {
            // Reads the DEMUX almost-full count for ECat2 from the tag pair after ECat1's.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 112 and 113 combine as low | high << 8, so the count ranges from 0 to 65535
                // when both tag values fit in a byte.
                uint remECat2RxFifoAlmostFullCounter = (uint)(_tagGroup.Tags[112].Value | (_tagGroup.Tags[113].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat2RxFifoAlmostFullCounter > 0 ? true : false;
                // The null-group path skips this assignment, so _rem_ECat2_RxFifoAlmostFullCounter
                // only changes on reads that find a tag group.
                _rem_ECat2_RxFifoAlmostFullCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_RxFifoAlmostFullShortName, Description = "Counts the number of almost full changes for this far side channel DEMUX FIFO.", Count = remECat2RxFifoAlmostFullCounter, TotalCount = remECat2RxFifoAlmostFullCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_RxFifoAlmostFullCounter;
            }
        }

        /// <summary>
        /// Counts the number of almost full changes for this far side channel DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_GbE_RxFifoAlmostFullCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 114 and 115 hold the GbE DEMUX almost-full count, low part first. This is
                // the last of the four almost-full counters, which occupy tags 108 to 115.
                uint remGbERxFifoAlmostFullCounter = (uint)(_tagGroup.Tags[114].Value | (_tagGroup.Tags[115].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // A count of 0 leaves historyAlarmFlag false, and a count of 1 or more sets it.
                historyAlarmFlag = remGbERxFifoAlmostFullCounter > 0 ? true : false;
                // The description text is the same as for the ECat1 and ECat2 DEMUX almost-full
                // counters, so only the short name tells them apart.
                _rem_GbE_RxFifoAlmostFullCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_RxFifoAlmostFullShortName, Description = "Counts the number of almost full changes for this far side channel DEMUX FIFO.", Count = remGbERxFifoAlmostFullCounter, TotalCount = remGbERxFifoAlmostFullCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_RxFifoAlmostFullCounter;
            }
        }

        /// <summary>
        /// Gets the instantaneous fill level of this far side channel MUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat1_TxMuxBufferFillCounter
        {
            // Fill levels are decoded exactly like the event counters, even though the description
            // calls this an instantaneous level rather than an accumulated count.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 116 and 117 give the fill level. For example, 0x20 and 0x00 give 32.
                uint remECat1TxMuxBufferFillCounter = (uint)(_tagGroup.Tags[116].Value | (_tagGroup.Tags[117].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // Any non-zero fill level raises the history alarm, so an ECat1 MUX buffer that
                // holds anything at the moment of the read is flagged.
                historyAlarmFlag = remECat1TxMuxBufferFillCounter > 0 ? true : false;
                // The short name comes from Rem_ECat1_TxFifoMuxBufferFillShortName, and the
                // description is literal text rather than a shared member.
                _rem_ECat1_TxMuxBufferFillCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_TxFifoMuxBufferFillShortName, Description = "Gets the instantaneous fill level of this far side channel MUX FIFO.", Count = remECat1TxMuxBufferFillCounter, TotalCount = remECat1TxMuxBufferFillCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_TxMuxBufferFillCounter;
            }
        }

        /// <summary>
        /// Gets the instantaneous fill level of this far side channel MUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat2_TxMuxBufferFillCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 118 (low) and 119 (high) are combined here. For example, 0xFF and 0x00 give
                // 255, while 0x00 and 0xFF give 65280.
                uint remECat2TxMuxBufferFillCounter = (uint)(_tagGroup.Tags[118].Value | (_tagGroup.Tags[119].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // As with the other fill levels, a non-zero reading on its own sets the history
                // flag.
                historyAlarmFlag = remECat2TxMuxBufferFillCounter > 0 ? true : false;
                _rem_ECat2_TxMuxBufferFillCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_TxFifoMuxBufferFillShortName, Description = "Gets the instantaneous fill level of this far side channel MUX FIFO.", Count = remECat2TxMuxBufferFillCounter, TotalCount = remECat2TxMuxBufferFillCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_TxMuxBufferFillCounter;
            }
        }

        /// <summary>
        /// Gets the instantaneous fill level of this far side channel MUX FIFO.
        /// </summary>
        public LinkCounter Rem_GbE_TxMuxBufferFillCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 120 and 121 hold the GbE MUX fill level, low part first.
                uint remGbETxMuxBufferFillCounter = (uint)(_tagGroup.Tags[120].Value | (_tagGroup.Tags[121].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remGbETxMuxBufferFillCounter > 0 ? true : false;
                // TotalCount mirrors Count, so no accumulation across reads happens in this class,
                // and the value is whatever the tags hold now.
                _rem_GbE_TxMuxBufferFillCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_TxFifoMuxBufferFillShortName, Description = "Gets the instantaneous fill level of this far side channel MUX FIFO.", Count = remGbETxMuxBufferFillCounter, TotalCount = remGbETxMuxBufferFillCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_TxMuxBufferFillCounter;
            }
        }

        /// <summary>
        /// Gets the instantaneous fill level of this far side channel DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat1_RxDemuxBufferFillCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 122 and 123 give the ECat1 DEMUX fill level. For example, 0x10 and 0x00
                // give 16, which also sets the history flag.
                uint remECat1RxDemuxBufferFillCounter = (uint)(_tagGroup.Tags[122].Value | (_tagGroup.Tags[123].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat1RxDemuxBufferFillCounter > 0 ? true : false;
                _rem_ECat1_RxDemuxBufferFillCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_RxFifoDemuxBufferFillShortName, Description = "Gets the instantaneous fill level of this far side channel DEMUX FIFO.", Count = remECat1RxDemuxBufferFillCounter, TotalCount = remECat1RxDemuxBufferFillCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_RxDemuxBufferFillCounter;
            }
        }

        /// <summary>
        /// Gets the instantaneous fill level of this far side channel DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat2_RxDemuxBufferFillCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 124 and 125 form the ECat2 DEMUX fill level.
                uint remECat2RxDemuxBufferFillCounter = (uint)(_tagGroup.Tags[124].Value | (_tagGroup.Tags[125].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat2RxDemuxBufferFillCounter > 0 ? true : false;
                // This object replaces the one from the previous read in the field. References
                // that callers already hold still point at the earlier instance, because a new one
                // is built each time.
                _rem_ECat2_RxDemuxBufferFillCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_RxFifoDemuxBufferFillShortName, Description = "Gets the instantaneous fill level of this far side channel DEMUX FIFO.", Count = remECat2RxDemuxBufferFillCounter, TotalCount = remECat2RxDemuxBufferFillCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_RxDemuxBufferFillCounter;
            }
        }

        /// <summary>
        /// Gets the instantaneous fill level of this far side channel DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_GbE_RxDemuxBufferFillCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 126 and 127 close the contiguous block of sixteen-bit values that starts at
                // tag 108. The remaining getters read tags 100 to 103 and 158 onward.
                uint remGbERxDemuxBufferFillCounter = (uint)(_tagGroup.Tags[126].Value | (_tagGroup.Tags[127].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remGbERxDemuxBufferFillCounter > 0 ? true : false;
                _rem_GbE_RxDemuxBufferFillCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_RxFifoDemuxBufferFillShortName, Description = "Gets the instantaneous fill level of this far side channel DEMUX FIFO.", Count = remGbERxDemuxBufferFillCounter, TotalCount = remGbERxDemuxBufferFillCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_RxDemuxBufferFillCounter;
            }
        }

        /// <summary>
        /// The optical link loss counter as reported by the FPGA
        /// </summary>
        public LinkCounter Rem_OpticalLinkLossCountFpga
        {
            // Unlike the other counters, this one is 32 bits wide and sits in tags 100 to 103,
            // before the FIFO block.
            get
            {
                if (_tagGroup == null)
                {
                    // It returns the same "Err" placeholder as the 16-bit counters, so its Count
                    // of 255 says nothing about the 32-bit width.
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Four tags are joined least significant first, each shifted eight bits further
                // than the one before, so tag 103 supplies bits 24 to 31. For example, 0x01, 0x02,
                // 0x00 and 0x00 give 0x0201, which is 513.
                uint remOpticalLinkLossCountFpga = (uint)(_tagGroup.Tags[100].Value | (_tagGroup.Tags[101].Value << 8) | (_tagGroup.Tags[102].Value << 16) | (_tagGroup.Tags[103].Value << 24));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // Any recorded link loss, even a single one, marks the history alarm.
                historyAlarmFlag = remOpticalLinkLossCountFpga > 0 ? true : false;
                // The short name comes from Rem_LinkCounterShortName, and both count fields
                // receive the full 32-bit value.
                _rem_opticalLinkLossCountFpga = new LinkCounter(ShowTotalCounts) { ShortName = Rem_LinkCounterShortName, Description = "The optical link loss counter as reported by the FPGA", Count = remOpticalLinkLossCountFpga, TotalCount = remOpticalLinkLossCountFpga, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_opticalLinkLossCountFpga;
            }
        }

        /// <summary>
        /// Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.
        /// </summary>
        public LinkCounter Rem_GbE_TxFifoBit3ToggleCounter
        {
            // The toggle counters differ from the rest of the file, because they never set either
            // alarm flag, whatever the count.
            get
            {
                if (_tagGroup == null)
                {
                    // The null path for the toggle counters matches the others: an "Err" object
                    // with Count 255 and TotalCount 0.
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 158 and 159 give the GbE MUX bit[3] toggle count. For example, 0x0A and
                // 0x00 give 10.
                uint remGbETxFifoBit3ToggleCounter = (uint)(_tagGroup.Tags[158].Value | (_tagGroup.Tags[159].Value << 8));
                bool historyAlarmFlag = false;
                // Both flags keep their false initial values because no comparison follows. A
                // count of 10 and a count of 0 therefore look the same as far as alarms go.
                bool activeAlarmFlag = false;
                _rem_GbE_TxFifoBit3ToggleCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_TxFifoBit3ToggleShortName, Description = "Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.", Count = remGbETxFifoBit3ToggleCounter, TotalCount = remGbETxFifoBit3ToggleCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_TxFifoBit3ToggleCounter;
            }
        }

        /// <summary>
        /// Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.
        /// </summary>
        public LinkCounter Rem_ECat2_TxFifoBit3ToggleCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 160 and 161 are read low part first. The toggle counters run GbE, ECat2,
                // ECat1 in tag order, the reverse of the ECat1, ECat2, GbE order used by the
                // fill-level and maximum-value counters, so a change to these indices must follow
                // this order.
                uint remECat2TxFifoBit3ToggleCounter = (uint)(_tagGroup.Tags[160].Value | (_tagGroup.Tags[161].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // There is no historyAlarmFlag assignment here either, so both flags go out as
                // false.
                _rem_ECat2_TxFifoBit3ToggleCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_TxFifoBit3ToggleShortName, Description = "Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.", Count = remECat2TxFifoBit3ToggleCounter, TotalCount = remECat2TxFifoBit3ToggleCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_TxFifoBit3ToggleCounter;
            }
        }

        /// <summary>
        /// Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.
        /// </summary>
        public LinkCounter Rem_ECat1_TxFifoBit3ToggleCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 162 and 163 hold the ECat1 MUX toggle count, the last of the three MUX
                // toggle counters.
                uint remECat1TxFifoBit3ToggleCounter = (uint)(_tagGroup.Tags[162].Value | (_tagGroup.Tags[163].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                _rem_ECat1_TxFifoBit3ToggleCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_TxFifoBit3ToggleShortName, Description = "Counts the transitions of the fill level bit[3] for this far side channel's MUX FIFO fill level.", Count = remECat1TxFifoBit3ToggleCounter, TotalCount = remECat1TxFifoBit3ToggleCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_TxFifoBit3ToggleCounter;
            }
        }

        /// <summary>
        /// Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.
        /// </summary>
        public LinkCounter Rem_GbE_RxFifoBit3ToggleCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 164 and 165 start the DEMUX toggle counters, again in GbE, ECat2, ECat1
                // order.
                uint remGbERxFifoBit3ToggleCounter = (uint)(_tagGroup.Tags[164].Value | (_tagGroup.Tags[165].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // The flags stay false, so only the count, short name and description distinguish
                // this counter from the MUX ones.
                _rem_GbE_RxFifoBit3ToggleCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_RxFifoBit3ToggleShortName, Description = "Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.", Count = remGbERxFifoBit3ToggleCounter, TotalCount = remGbERxFifoBit3ToggleCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_RxFifoBit3ToggleCounter;
            }
        }

        /// <summary>
        /// Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.
        /// </summary>
        public LinkCounter Rem_ECat2_RxFifoBit3ToggleCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 166 and 167 are read low part first. For example, 0x00 and 0x02 give 512.
                uint remECat2RxFifoBit3ToggleCounter = (uint)(_tagGroup.Tags[166].Value | (_tagGroup.Tags[167].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                _rem_ECat2_RxFifoBit3ToggleCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_RxFifoBit3ToggleShortName, Description = "Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.", Count = remECat2RxFifoBit3ToggleCounter, TotalCount = remECat2RxFifoBit3ToggleCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_RxFifoBit3ToggleCounter;
            }
        }

        /// <summary>
        /// Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.
        /// </summary>
        public LinkCounter Rem_ECat1_RxFifoBit3ToggleCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 168 and 169 end the toggle block, and the maximum-value counters follow
                // directly at tag 170.
                uint remECat1RxFifoBit3ToggleCounter = (uint)(_tagGroup.Tags[168].Value | (_tagGroup.Tags[169].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                _rem_ECat1_RxFifoBit3ToggleCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_RxFifoBit3ToggleShortName, Description = "Counts the transitions of the fill level bit[3] for this far side channel's DEMUX FIFO fill level.", Count = remECat1RxFifoBit3ToggleCounter, TotalCount = remECat1RxFifoBit3ToggleCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_RxFifoBit3ToggleCounter;
            }
        }

        /// <summary>
        /// Records the maximum fill level reached for this far side channel's MUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat1_TxFifoCountMaxVal
        {
            // The maximum-value counters read a recorded peak fill level. Like the event counters,
            // they raise the history alarm for any non-zero value.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 170 and 171 give the ECat1 MUX peak. For example, 0x40 and 0x00 give 64.
                uint remECat1TxFifoCountMaxVal = (uint)(_tagGroup.Tags[170].Value | (_tagGroup.Tags[171].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                // A peak of 0 leaves the flag false, and any stored peak above zero sets it.
                historyAlarmFlag = remECat1TxFifoCountMaxVal > 0 ? true : false;
                _rem_ECat1_TxFifoCountMaxVal = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_TxFifoMaxValueShortName, Description = "Records the maximum fill level reached for this far side channel's MUX FIFO.", Count = remECat1TxFifoCountMaxVal, TotalCount = remECat1TxFifoCountMaxVal, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_TxFifoCountMaxVal;
            }
        }

        /// <summary>
        /// Records the maximum fill level reached for this far side channel's MUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat2_TxFifoCountMaxVal
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 172 and 173 hold the ECat2 MUX peak, low part first.
                uint remECat2TxFifoCountMaxVal = (uint)(_tagGroup.Tags[172].Value | (_tagGroup.Tags[173].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat2TxFifoCountMaxVal > 0 ? true : false;
                _rem_ECat2_TxFifoCountMaxVal = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_TxFifoMaxValueShortName, Description = "Records the maximum fill level reached for this far side channel's MUX FIFO.", Count = remECat2TxFifoCountMaxVal, TotalCount = remECat2TxFifoCountMaxVal, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_TxFifoCountMaxVal;
            }
        }

        /// <summary>
        /// Records the maximum fill level reached for this far side channel's MUX FIFO.
        /// </summary>
        public LinkCounter Rem_GbE_TxFifoCountMaxVal
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 174 and 175 hold the GbE MUX peak. TotalCount repeats the same peak rather
                // than a sum.
                uint remGbETxFifoCountMaxVal = (uint)(_tagGroup.Tags[174].Value | (_tagGroup.Tags[175].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remGbETxFifoCountMaxVal > 0 ? true : false;
                _rem_GbE_TxFifoCountMaxVal = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_TxFifoMaxValueShortName, Description = "Records the maximum fill level reached for this far side channel's MUX FIFO.", Count = remGbETxFifoCountMaxVal, TotalCount = remGbETxFifoCountMaxVal, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_TxFifoCountMaxVal;
            }
        }

        /// <summary>
        /// Records the maximum fill level reached for this far side channel's DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat1_RxFifoCountMaxVal
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 176 and 177 give the ECat1 DEMUX peak, opening the three DEMUX
                // maximum-value counters.
                uint remECat1RxFifoCountMaxVal = (uint)(_tagGroup.Tags[176].Value | (_tagGroup.Tags[177].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat1RxFifoCountMaxVal > 0 ? true : false;
                _rem_ECat1_RxFifoCountMaxVal = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_RxFifoMaxValueShortName, Description = "Records the maximum fill level reached for this far side channel's DEMUX FIFO.", Count = remECat1RxFifoCountMaxVal, TotalCount = remECat1RxFifoCountMaxVal, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_RxFifoCountMaxVal;
            }
        }

        /// <summary>
        /// Records the maximum fill level reached for this far side channel's DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_ECat2_RxFifoCountMaxVal
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 178 and 179 are read low part first for the ECat2 DEMUX peak.
                uint remECat2RxFifoCountMaxVal = (uint)(_tagGroup.Tags[178].Value | (_tagGroup.Tags[179].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat2RxFifoCountMaxVal > 0 ? true : false;
                _rem_ECat2_RxFifoCountMaxVal = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_RxFifoMaxValueShortName, Description = "Records the maximum fill level reached for this far side channel's DEMUX FIFO.", Count = remECat2RxFifoCountMaxVal, TotalCount = remECat2RxFifoCountMaxVal, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_RxFifoCountMaxVal;
            }
        }

        /// <summary>
        /// Records the maximum fill level reached for this far side channel's DEMUX FIFO.
        /// </summary>
        public LinkCounter Rem_GbE_RxFifoCountMaxVal
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 180 and 181 hold the last peak value, and the discard counters start at tag
                // 182.
                uint remGbERxFifoCountMaxVal = (uint)(_tagGroup.Tags[180].Value | (_tagGroup.Tags[181].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remGbERxFifoCountMaxVal > 0 ? true : false;
                _rem_GbE_RxFifoCountMaxVal = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_RxFifoMaxValueShortName, Description = "Records the maximum fill level reached for this far side channel's DEMUX FIFO.", Count = remGbERxFifoCountMaxVal, TotalCount = remGbERxFifoCountMaxVal, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_RxFifoCountMaxVal;
            }
        }

        /// <summary>
        /// Records the number of frames discarded at the DEMUX for this far side channel due to congestion.
        /// </summary>
        public LinkCounter Rem_ECat1_DemuxDiscardCounter
        {
            // The discard counters report frames dropped at the DEMUX. Like most counters here,
            // they set the history alarm once any discard is recorded.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 182 and 183 are combined here. For example, 0x03 and 0x00 give 3 discarded
                // frames and a raised history flag.
                uint remECat1DemuxDiscardCounter = (uint)(_tagGroup.Tags[182].Value | (_tagGroup.Tags[183].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat1DemuxDiscardCounter > 0 ? true : false;
                // The description wording is shared across the three discard counters, and the
                // short names distinguish them.
                _rem_ECat1_DemuxDiscardCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat1_DemuxDiscardShortName, Description = "Records the number of frames discarded at the DEMUX for this far side channel due to congestion.", Count = remECat1DemuxDiscardCounter, TotalCount = remECat1DemuxDiscardCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat1_DemuxDiscardCounter;
            }
        }

        /// <summary>
        /// Records the number of frames discarded at the DEMUX for this far side channel due to congestion.
        /// </summary>
        public LinkCounter Rem_ECat2_DemuxDiscardCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 184 and 185 hold the ECat2 discard count.
                uint remECat2DemuxDiscardCounter = (uint)(_tagGroup.Tags[184].Value | (_tagGroup.Tags[185].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remECat2DemuxDiscardCounter > 0 ? true : false;
                _rem_ECat2_DemuxDiscardCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_ECat2_DemuxDiscardShortName, Description = "Records the number of frames discarded at the DEMUX for this far side channel due to congestion.", Count = remECat2DemuxDiscardCounter, TotalCount = remECat2DemuxDiscardCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_ECat2_DemuxDiscardCounter;
            }
        }

        /// <summary>
        /// Records the number of frames discarded at the DEMUX for this far side channel due to congestion.
        /// </summary>
        public LinkCounter Rem_GbE_DemuxDiscardCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 186 and 187 hold the GbE discard count. For example, tag values 0x00 and
                // 0x01 give 0x0100, which is 256.
                uint remGbEDemuxDiscardCounter = (uint)(_tagGroup.Tags[186].Value | (_tagGroup.Tags[187].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remGbEDemuxDiscardCounter > 0 ? true : false;
                _rem_GbE_DemuxDiscardCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_GbE_DemuxDiscardShortName, Description = "Records the number of frames discarded at the DEMUX for this far side channel due to congestion.", Count = remGbEDemuxDiscardCounter, TotalCount = remGbEDemuxDiscardCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_GbE_DemuxDiscardCounter;
            }
        }

        /// <summary>
        /// Counts the number of times the local master has had problems reading from the local 10/100 transceiver.
        /// </summary>
        public LinkCounter Loc_Mii_ReadErrorCounter
        {
            // The local MII read error counter takes both its short name and its description from
            // shared members rather than literal text, unlike the FIFO counters above.
            get
            {
                if (_tagGroup == null)
                {
                    // With no tag group, this counter also yields the generic "Err" placeholder
                    // rather than its shared short name and description.
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 188 and 189 give the local read error count, low part first.
                uint locMIIReadErrorCounter = (uint)(_tagGroup.Tags[188].Value | (_tagGroup.Tags[189].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = locMIIReadErrorCounter > 0 ? true : false;
                // The description comes from Loc_Mii_ReadErrorDescription, so changing the wording
                // means changing that member, not this initializer.
                _loc_MiiReadErrorCounter = new LinkCounter(ShowTotalCounts) { ShortName = Loc_Mii_ReadErrorShortName, Description = Loc_Mii_ReadErrorDescription, Count = locMIIReadErrorCounter, TotalCount = locMIIReadErrorCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _loc_MiiReadErrorCounter;
            }
        }

        /// <summary>
        /// Counts the number of times the local master has had problems reading from the far side 10/100 transceiver.
        /// </summary>
        public LinkCounter Rem_Mii_ReadErrorCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 190 and 191 give the far side read error count, in the pair right after the
                // local one.
                uint remMIIReadErrorCounter = (uint)(_tagGroup.Tags[190].Value | (_tagGroup.Tags[191].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = remMIIReadErrorCounter > 0 ? true : false;
                // Uses Rem_Mii_ReadErrorShortName and Rem_Mii_ReadErrorDescription for its labels,
                // mirroring the local MII counter.
                _rem_MiiReadErrorCounter = new LinkCounter(ShowTotalCounts) { ShortName = Rem_Mii_ReadErrorShortName, Description = Rem_Mii_ReadErrorDescription, Count = remMIIReadErrorCounter, TotalCount = remMIIReadErrorCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _rem_MiiReadErrorCounter;
            }
        }

        /// <summary>
        /// Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.
        /// </summary>
        public LinkCounter Loc_Phy0_UnlinkCounter
        {
            // The unlink counters cover three local PHYs (0 to 2) in tags 192 to 197, followed by
            // far side PHYs from tag 198 onward.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 192 and 193 are combined here. For example, 0x02 and 0x00 give 2 unlinks
                // and set the history flag.
                uint locPhy0UnlinkCounter = (uint)(_tagGroup.Tags[192].Value | (_tagGroup.Tags[193].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = locPhy0UnlinkCounter > 0 ? true : false;
                _loc_Phy0_UnlinkCounter = new LinkCounter(ShowTotalCounts) { ShortName = Loc_Phy0_UnlinkCounterShortName, Description = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.", Count = locPhy0UnlinkCounter, TotalCount = locPhy0UnlinkCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _loc_Phy0_UnlinkCounter;
            }
        }

        /// <summary>
        /// Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.
        /// </summary>
        public LinkCounter Loc_Phy1_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 194 and 195 hold the PHY1 local unlink count.
                uint locPhy1UnlinkCounter = (uint)(_tagGroup.Tags[194].Value | (_tagGroup.Tags[195].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = locPhy1UnlinkCounter > 0 ? true : false;
                // Like the other unlink counters, the count passes unchanged into both Count and
                // TotalCount.
                _loc_Phy1_UnlinkCounter = new LinkCounter(ShowTotalCounts) { ShortName = Loc_Phy1_UnlinkCounterShortName, Description = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.", Count = locPhy1UnlinkCounter, TotalCount = locPhy1UnlinkCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _loc_Phy1_UnlinkCounter;
            }
        }

        /// <summary>
        /// Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.
        /// </summary>
        public LinkCounter Loc_Phy2_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 196 and 197 hold the PHY2 local unlink count.
                uint locPhy2UnlinkCounter = (uint)(_tagGroup.Tags[196].Value | (_tagGroup.Tags[197].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = locPhy2UnlinkCounter > 0 ? true : false;
                _loc_Phy2_UnlinkCounter = new LinkCounter(ShowTotalCounts) { ShortName = Loc_Phy2_UnlinkCounterShortName, Description = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.", Count = locPhy2UnlinkCounter, TotalCount = locPhy2UnlinkCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _loc_Phy2_UnlinkCounter;
            }
        }

        /// <summary>
        /// Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.
        /// </summary>
        public LinkCounter Loc_Farside_Phy0_UnlinkCounter
        {
            // According to its description, this counter reports far side unlinks, yet it is read
            // from the same tag group as the local ones.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 198 and 199 give the far side PHY0 unlink count.
                uint locFarsidePhy0UnlinkCounter = (uint)(_tagGroup.Tags[198].Value | (_tagGroup.Tags[199].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = locFarsidePhy0UnlinkCounter > 0 ? true : false;
                _loc_Farside_Phy0_UnlinkCounter = new LinkCounter(ShowTotalCounts) { ShortName = Loc_Farside_Phy0_UnlinkCounterShortName, Description = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.", Count = locFarsidePhy0UnlinkCounter, TotalCount = locFarsidePhy0UnlinkCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _loc_Farside_Phy0_UnlinkCounter;
            }
        }

        /// <summary>
        /// Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.
        /// </summary>
        public LinkCounter Loc_Farside_Phy1_UnlinkCounter
        {
            // Reads the far side PHY1 count, the last counter in this file.
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = byte.MaxValue, TotalCount = 0 };
                }
                // Tags 200 and 201 are the highest indices read in this file, so Tags must have
                // entries up to index 201 for every getter here to succeed.
                uint locFarsidePhy1UnlinkCounter = (uint)(_tagGroup.Tags[200].Value | (_tagGroup.Tags[201].Value << 8));
                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;
                historyAlarmFlag = locFarsidePhy1UnlinkCounter > 0 ? true : false;
                // The last result decoded from the tags is kept in
                // _loc_Farside_Phy1_UnlinkCounter. A read with a null group returns the
                // placeholder and leaves that field alone.
                _loc_Farside_Phy1_UnlinkCounter = new LinkCounter(ShowTotalCounts) { ShortName = Loc_Farside_Phy1_UnlinkCounterShortName, Description = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.", Count = locFarsidePhy1UnlinkCounter, TotalCount = locFarsidePhy1UnlinkCounter, HistoryAlarmFlag = historyAlarmFlag, ActiveAlarmFlag = activeAlarmFlag };
                return _loc_Farside_Phy1_UnlinkCounter;
            }
        }

    }
}
