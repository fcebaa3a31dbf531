/*
 * Turns the contiguous tags 202 to 265 into LinkCounter objects for local (Loc) and remote (Rem)
 * link unlink events. Each getter assembles a little-endian value from one, two or four
 * consecutive tags, with the lowest index as the least significant byte. It then sets
 * HistoryAlarmFlag from that value and leaves ActiveAlarmFlag false. Every call builds a new
 * LinkCounter, stores it in the matching backing field and returns it, so the field holds the
 * counter from the latest read that found a tag group. When _tagGroup is null, a placeholder named
 * "Err" is returned instead and the field is left as it was.
 */
namespace Calvero.Model906.Diagnostics.Models
{
	public partial class LinkCounterInfo : FormattedData
	{
        #region Local/Loc/Channels Link Unlink Events & Reset

        /// <summary>
        /// Reads tags 202 (low byte) and 203 (high byte). The tag group's size is not checked, so
        /// it must hold at least 204 tags for this getter and 266 for every getter down to
        /// Rem_Reset_Stat.
        /// </summary>
        public LinkCounter Loc_Farside_Phy2_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    // Placeholder for a missing tag group: Count is 0xFF (255) and TotalCount is
                    // 0, and the alarm flags are not assigned. The placeholder is returned before
                    // the backing field is touched, so the field keeps its previous counter.
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Combines two tags into one count, low byte first: Tags[202] = 0x34 and Tags[203]
                // = 0x12 give 0x34 | 0x1200 = 0x1234 (4660). Each tag must carry a single byte (0
                // to 255) for the two parts not to overlap, which caps a two-tag count at 65535.
                uint count = (uint)((_tagGroup.Tags[202].Value)|(_tagGroup.Tags[203].Value<<8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                // Any non-zero count sets the history alarm. activeAlarmFlag keeps its initial
                // false here, so only the history flag can signal that events were recorded.
                historyAlarmFlag = (count > 0) ? true : false;

                // Count and TotalCount receive the same raw value, so whichever of the two the
                // counter shows under ShowTotalCounts, it is the value just read.
                _loc_Farside_Phy2_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Farside_Phy2_UnlinkCounterShortName,
                        Description = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                // Returns the instance just stored, so the caller and the backing field share one
                // object until the next read replaces the field.
                return _loc_Farside_Phy2_UnlinkCounter;
            }
        }

        /// <summary>
        /// Duration values span four tags, here 204 to 207, least significant first.
        /// </summary>
        public LinkCounter Loc_Phy0_UnlinkDuration
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Builds a 32-bit value from four byte-wide tags: 0x10, 0x27, 0x00, 0x00 in tags
                // 204 to 207 give 0x2710 = 10000. By the formulas in the description text, that is
                // 160000 ns on the 625M link or 80000 ns on the 2.5G link.
                uint count = (uint)((_tagGroup.Tags[204].Value) | (_tagGroup.Tags[205].Value << 8) | (_tagGroup.Tags[206].Value << 16) | (_tagGroup.Tags[207].Value << 24));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                // A zero duration leaves the history alarm clear; any non-zero duration sets it.
                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy0_UnlinkDuration =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy0_UnlinkDurationShortName,
                        Description = "Counts the the duration of the first local unlink event.\r\n" +
                                        "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                        "Duration = Count * 8 ns (for 2.5G optical link);",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy0_UnlinkDuration;
            }
        }

        /// <summary>
        /// Second duration slot: tags 208 to 211, the four-tag block right after
        /// Loc_Phy0_UnlinkDuration.
        /// </summary>
        public LinkCounter Loc_Phy1_UnlinkDuration
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // If only the top tag is set, for example Tags[211] = 0x01 with tags 208 to 210 at
                // 0, the count is 1 << 24 = 16777216.
                uint count = (uint)((_tagGroup.Tags[208].Value) | (_tagGroup.Tags[209].Value << 8) | (_tagGroup.Tags[210].Value << 16) | (_tagGroup.Tags[211].Value << 24));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy1_UnlinkDuration =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy1_UnlinkDurationShortName,
                        Description = "Counts the the duration of the first local unlink event.\r\n" +
                                        "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                        "Duration = Count * 8 ns (for 2.5G optical link);",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy1_UnlinkDuration;
            }
        }

        /// <summary>
        /// Tags 212 to 215 close the local duration block; the ordering counters start at 216.
        /// </summary>
        public LinkCounter Loc_Phy2_UnlinkDuration
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // For example, 0xE8, 0x03, 0x00, 0x00 in tags 212 to 215 give 0x03E8 = 1000.
                uint count = (uint)((_tagGroup.Tags[212].Value) | (_tagGroup.Tags[213].Value << 8) | (_tagGroup.Tags[214].Value << 16) | (_tagGroup.Tags[215].Value << 24));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy2_UnlinkDuration =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy2_UnlinkDurationShortName,
                        Description = "Counts the the duration of the first local unlink event.\r\n" +
                                        "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                        "Duration = Count * 8 ns (for 2.5G optical link);",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy2_UnlinkDuration;
            }
        }

        /// <summary>
        /// Start of six two-tag ordering counters, tags 216 to 227, one for each ordered pair of
        /// the three channels. The descriptions number channels from 1, so Phy0 appears as "channel
        /// 1" and Phy2 as "channel 3".
        /// </summary>
        public LinkCounter Loc_Phy0_UnlinkBeforePhy1
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Tags 216 and 217: 0x05 and 0x00 give a count of 5.
                uint count = (uint)((_tagGroup.Tags[216].Value) | (_tagGroup.Tags[217].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy0_UnlinkBeforePhy1 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy0_UnlinkBeforePhy1ShortName,
                        Description = "Counts how many times channel 1 unlinked before channel 2.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy0_UnlinkBeforePhy1;
            }
        }

        /// <summary>
        /// The pairs run in the order Phy0/1, Phy0/2, Phy1/0, Phy1/2, Phy2/0, Phy2/1, each taking
        /// the next two tags, which puts this one at 218 and 219.
        /// </summary>
        public LinkCounter Loc_Phy0_UnlinkBeforePhy2
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Tags 218 and 219: 0x00 and 0x01 give 256, since the high byte alone is worth 256
                // per unit.
                uint count = (uint)((_tagGroup.Tags[218].Value) | (_tagGroup.Tags[219].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy0_UnlinkBeforePhy2 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy0_UnlinkBeforePhy2ShortName,
                        Description = "Counts how many times channel 1 unlinked before channel 3.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy0_UnlinkBeforePhy2;
            }
        }

        /// <summary>
        /// Tags 220 and 221, the reverse pair of Loc_Phy0_UnlinkBeforePhy1 at 216 and 217.
        /// </summary>
        public LinkCounter Loc_Phy1_UnlinkBeforePhy0
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // For example, 0x0A and 0x00 give 10.
                uint count = (uint)((_tagGroup.Tags[220].Value) | (_tagGroup.Tags[221].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy1_UnlinkBeforePhy0 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy1_UnlinkBeforePhy0ShortName,
                        Description = "Counts how many times channel 2 unlinked before channel 1.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy1_UnlinkBeforePhy0;
            }
        }

        /// <summary>
        /// Reads tags 222 and 223; 0x02 and 0x02 give 0x0202 = 514.
        /// </summary>
        public LinkCounter Loc_Phy1_UnlinkBeforePhy2
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[222].Value) | (_tagGroup.Tags[223].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy1_UnlinkBeforePhy2 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy1_UnlinkBeforePhy2ShortName,
                        Description = "Counts how many times channel 2 unlinked before channel 3.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy1_UnlinkBeforePhy2;
            }
        }

        /// <summary>
        /// Reads tags 224 and 225; 0x00 and 0x00 give 0, which leaves the history alarm clear.
        /// </summary>
        public LinkCounter Loc_Phy2_UnlinkBeforePhy0
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[224].Value) | (_tagGroup.Tags[225].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy2_UnlinkBeforePhy0 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy2_UnlinkBeforePhy0ShortName,
                        Description = "Counts how many times channel 3 unlinked before channel 1.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy2_UnlinkBeforePhy0;
            }
        }

        /// <summary>
        /// Tags 226 and 227 hold the last local ordering counter; the remote block begins at 228.
        /// </summary>
        public LinkCounter Loc_Phy2_UnlinkBeforePhy1
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[226].Value) | (_tagGroup.Tags[227].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                // Even a count of 1 sets the history alarm, the same rule every two-tag and
                // four-tag value in this file follows.
                historyAlarmFlag = (count > 0) ? true : false;

                _loc_Phy2_UnlinkBeforePhy1 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Phy2_UnlinkBeforePhy1ShortName,
                        Description = "Counts how many times channel 3 unlinked before channel 2.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Phy2_UnlinkBeforePhy1;
            }
        }

        #endregion

        #region Remote/Rem/Channels Link Unlink Events & Reset

        /// <summary>
        /// First remote counter, at tags 228 and 229. The three Rem_PhyN_UnlinkCounter getters
        /// occupy 228 to 233 and share one description, so only ShortName distinguishes them.
        /// </summary>
        public LinkCounter Rem_Phy0_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Tags[228] = 0xFF and Tags[229] = 0x00 give 255, the same Count the "Err"
                // placeholder reports, so ShortName is what separates a real reading from a
                // missing group.
                uint count = (uint)((_tagGroup.Tags[228].Value) | (_tagGroup.Tags[229].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;
                
                _rem_Phy0_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy0_UnlinkCounterShortName,
                        Description = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy0_UnlinkCounter;
            }
        }

        /// <summary>
        /// Reads tags 230 and 231; 0x01 and 0x00 give 1 and set the history alarm.
        /// </summary>
        public LinkCounter Rem_Phy1_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[230].Value) | (_tagGroup.Tags[231].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy1_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy1_UnlinkCounterShortName,
                        Description = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy1_UnlinkCounter;
            }
        }

        /// <summary>
        /// Reads tags 232 and 233; 0xFF and 0xFF give 65535, the largest two-tag count.
        /// </summary>
        public LinkCounter Rem_Phy2_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Same low-byte-first rule: Tags[232] supplies bits 0 to 7 and Tags[233] bits 8 to
                // 15.
                uint count = (uint)((_tagGroup.Tags[232].Value) | (_tagGroup.Tags[233].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy2_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy2_UnlinkCounterShortName,
                        Description = "Counts the number of local unlinks while the far side is linked, it could indicate a local link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy2_UnlinkCounter;
            }
        }

        /// <summary>
        /// Remote far-side counters follow at 234 to 239, one for each channel, while the local
        /// side has only the Phy2 far-side counter at 202 and 203.
        /// </summary>
        public LinkCounter Rem_Farside_Phy0_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Tags 234 and 235: 0x03 and 0x00 give 3.
                uint count = (uint)((_tagGroup.Tags[234].Value) | (_tagGroup.Tags[235].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Farside_Phy0_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Farside_Phy0_UnlinkCounterShortName,
                        Description = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Farside_Phy0_UnlinkCounter;
            }
        }

        /// <summary>
        /// Reads tags 236 and 237; 0x64 and 0x00 give 100.
        /// </summary>
        public LinkCounter Rem_Farside_Phy1_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[236].Value) | (_tagGroup.Tags[237].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Farside_Phy1_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Farside_Phy1_UnlinkCounterShortName,
                        Description = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Farside_Phy1_UnlinkCounter;
            }
        }

        /// <summary>
        /// Reads tags 238 and 239, which ends the remote far-side block.
        /// </summary>
        public LinkCounter Rem_Farside_Phy2_UnlinkCounter
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[238].Value) | (_tagGroup.Tags[239].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Farside_Phy2_UnlinkCounter =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Farside_Phy2_UnlinkCounterShortName,
                        Description = "Counts the number of far side unlinks while the local side is linked, it could indicate a far side link issue.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Farside_Phy2_UnlinkCounter;
            }
        }

        /// <summary>
        /// Remote durations use the same four-tag layout as the local ones, at tags 240 to 251,
        /// directly after the far-side counters.
        /// </summary>
        public LinkCounter Rem_Phy0_UnlinkDuration
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Tags[243] holds the most significant byte: 0x00, 0x00, 0x00, 0x02 in tags 240 to
                // 243 give 0x02000000 = 33554432.
                uint count = (uint)((_tagGroup.Tags[240].Value) | (_tagGroup.Tags[241].Value << 8) | (_tagGroup.Tags[242].Value << 16) | (_tagGroup.Tags[243].Value << 24));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy0_UnlinkDuration =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy0_UnlinkDurationShortName,
                        Description = "Counts the the duration of the first local unlink event.\r\n" +
                                        "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                        "Duration = Count * 8 ns (for 2.5G optical link);",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy0_UnlinkDuration;
            }
        }

        /// <summary>
        /// Reads tags 244 to 247; 0x01, 0x01, 0x00, 0x00 give 0x0101 = 257.
        /// </summary>
        public LinkCounter Rem_Phy1_UnlinkDuration
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[244].Value) | (_tagGroup.Tags[245].Value << 8) | (_tagGroup.Tags[246].Value << 16) | (_tagGroup.Tags[247].Value << 24));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy1_UnlinkDuration =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy1_UnlinkDurationShortName,
                        Description = "Counts the the duration of the first local unlink event.\r\n" +
                                        "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                        "Duration = Count * 8 ns (for 2.5G optical link);",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy1_UnlinkDuration;
            }
        }

        /// <summary>
        /// Reads tags 248 to 251, the last four-tag value.
        /// </summary>
        public LinkCounter Rem_Phy2_UnlinkDuration
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // If the top tag is 0x80 or more, the shifted int is negative; in the default
                // unchecked context the (uint) cast keeps the bit pattern, so 0x80 in tag 251 with
                // the others at 0 yields 2147483648.
                uint count = (uint)((_tagGroup.Tags[248].Value) | (_tagGroup.Tags[249].Value << 8) | (_tagGroup.Tags[250].Value << 16) | (_tagGroup.Tags[251].Value << 24));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy2_UnlinkDuration =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy2_UnlinkDurationShortName,
                        Description = "Counts the the duration of the first local unlink event.\r\n" +
                                        "Duration = Count * 16 ns (for 625M optical link).\r\n" +
                                        "Duration = Count * 8 ns (for 2.5G optical link);",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy2_UnlinkDuration;
            }
        }

        /// <summary>
        /// The remote ordering counters mirror the local ones in the same pair order, shifted by 36
        /// tags, so 216 becomes 252.
        /// </summary>
        public LinkCounter Rem_Phy0_UnlinkBeforePhy1
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                // Tags 252 and 253: 0x07 and 0x00 give 7.
                uint count = (uint)((_tagGroup.Tags[252].Value) | (_tagGroup.Tags[253].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy0_UnlinkBeforePhy1 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy0_UnlinkBeforePhy1ShortName,
                        Description = "Counts how many times channel 1 unlinked before channel 2.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy0_UnlinkBeforePhy1;
            }
        }

        /// <summary>
        /// Reads tags 254 and 255, the remote counterpart of 218 and 219.
        /// </summary>
        public LinkCounter Rem_Phy0_UnlinkBeforePhy2
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[254].Value) | (_tagGroup.Tags[255].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy0_UnlinkBeforePhy2 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy0_UnlinkBeforePhy2ShortName,
                        Description = "Counts how many times channel 1 unlinked before channel 3.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy0_UnlinkBeforePhy2;
            }
        }

        /// <summary>
        /// Reads tags 256 and 257, the remote counterpart of 220 and 221.
        /// </summary>
        public LinkCounter Rem_Phy1_UnlinkBeforePhy0
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[256].Value) | (_tagGroup.Tags[257].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy1_UnlinkBeforePhy0 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy1_UnlinkBeforePhy0ShortName,
                        Description = "Counts how many times channel 2 unlinked before channel 1.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy1_UnlinkBeforePhy0;
            }
        }

        /// <summary>
        /// Reads tags 258 and 259, the remote counterpart of 222 and 223.
        /// </summary>
        public LinkCounter Rem_Phy1_UnlinkBeforePhy2
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[258].Value) | (_tagGroup.Tags[259].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy1_UnlinkBeforePhy2 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy1_UnlinkBeforePhy2ShortName,
                        Description = "Counts how many times channel 2 unlinked before channel 3.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy1_UnlinkBeforePhy2;
            }
        }

        /// <summary>
        /// Reads tags 260 and 261, the remote counterpart of 224 and 225.
        /// </summary>
        public LinkCounter Rem_Phy2_UnlinkBeforePhy0
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[260].Value) | (_tagGroup.Tags[261].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy2_UnlinkBeforePhy0 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy2_UnlinkBeforePhy0ShortName,
                        Description = "Counts how many times channel 3 unlinked before channel 1.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy2_UnlinkBeforePhy0;
            }
        }

        /// <summary>
        /// Tags 262 and 263 hold the last two-tag counter in the file.
        /// </summary>
        public LinkCounter Rem_Phy2_UnlinkBeforePhy1
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = (uint)((_tagGroup.Tags[262].Value) | (_tagGroup.Tags[263].Value << 8));

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                historyAlarmFlag = (count > 0) ? true : false;

                _rem_Phy2_UnlinkBeforePhy1 =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Phy2_UnlinkBeforePhy1ShortName,
                        Description = "Counts how many times channel 3 unlinked before channel 2.",

                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _rem_Phy2_UnlinkBeforePhy1;
            }
        }

        /// <summary>
        /// Reads the single tag 264 with no byte assembly, so Count is that tag's value as it
        /// stands.
        /// </summary>
        public LinkCounter Loc_Reset_Stat
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = _tagGroup.Tags[264].Value;

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                // Unlike the counters, the alarm keys on one exact value: only 0xBB (187) sets the
                // history flag, while 0xAA (170), zero or any other value leaves it clear.
                historyAlarmFlag = (count == 0xBB) ? true : false;

                // Count and TotalCount both hold the raw status code rather than a tally, so they
                // are meant to be read as a code.
                _loc_Reset_Stat =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Loc_Reset_Stat_PUorEXT_AAswBBShortName,
                        Description = "0xAA (170) = First Card Power Up or Global Reset.\r\n" +
                                        "0xBB (187) = User has performed a soft reset to statistic counters.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                return _loc_Reset_Stat;
            }
        }

        /// <summary>
        /// Remote twin of Loc_Reset_Stat, reading tag 265, the highest index used by these getters.
        /// </summary>
        public LinkCounter Rem_Reset_Stat
        {
            get
            {
                if (_tagGroup == null)
                {
                    return new LinkCounter(ShowTotalCounts) { ShortName = "Err", Description = "Tag group not found", Count = 0xFF, TotalCount = 0 };
                }

                uint count = _tagGroup.Tags[265].Value;

                bool historyAlarmFlag = false;
                bool activeAlarmFlag = false;

                // Same exact-match rule as the local status: a Count of 187 raises the history
                // alarm, and a Count of 170 does not.
                historyAlarmFlag = (count == 0xBB) ? true : false;

                _rem_Reset_Stat =
                    new LinkCounter(ShowTotalCounts)
                    {
                        ShortName = Rem_Reset_Stat_PUorEXT_AAswBBShortName,
                        Description = "0xAA (170) = First Card Power Up or Global Reset.\r\n" +
                                        "0xBB (187) = User has performed a soft reset to statistic counters.",
                        Count = count,
                        TotalCount = count,
                        HistoryAlarmFlag = historyAlarmFlag,
                        ActiveAlarmFlag = activeAlarmFlag
                    };

                // After a read with a null tag group, this field still holds the last real status,
                // because the placeholder path returns before the field is assigned.
                return _rem_Reset_Stat;
            }
        }

        #endregion
    }
}
