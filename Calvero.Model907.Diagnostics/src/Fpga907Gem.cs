/*
 * Decodes a 256-byte register snapshot of a gigabit Ethernet module FPGA into typed properties. It
 * also writes control bytes back through a caller-supplied delegate. Readings cover identity
 * strings, switch and link status, per-port PHY settings, packet-loss counters and four
 * supply-rail voltages, all read from the base class buffer `_rawData[Main]`. The address of the
 * four per-port PHY status registers depends on the firmware version, so the `Id` getter must run
 * before the `...E` properties, `PhySettingsChanged` or `CopyAllPortSettings`. Until then those
 * members read bytes 224-227. Write methods change one bit or a block of bytes in the cached
 * register image and send it through `WriteData`; they never update `_rawData` themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Class that defines the 907 Gigabit Ethernet Module FPGA hardware class and allows use by the FPGA Console.
    /// </summary>
    [Serializable]
    public class Fpga907Gem : FormattedData, IFpga
    {
        #region Constants, Enums & Delegates
        /// <summary>
        /// Key of the single raw-data buffer. Every register read in this class indexes
        /// `_rawData[Main]` with the register number used as the byte offset.
        /// </summary>
        private const string Main = "Main";
        /// <summary>
        /// Size of the `Main` buffer, so register addresses 0x00-0xFF map one-to-one onto its
        /// bytes.
        /// </summary>
        public const int RawDataLengthMain = 256;
        /// <summary>
        /// Busy-wait time in milliseconds inserted after each write in `WriteDataToFpgaTrigger`.
        /// `ClearLinkLossErrorCounter` also passes it as the verification timeout.
        /// </summary>
        public const long FPGATransactionDelay = 1000; //1000 (ms) delay between writes from testing determined this to be lowest value

        /// <summary>
        /// Keeps every bit except bit 5, the control-active bit, when comparing or copying PHY
        /// register bytes on firmware versions from 0xB2 (178) up.
        /// </summary>
        private const byte MaskByteforPhyRegisters = 223; //11011111
        /// <summary>
        /// Keeps only bits 0-4 when comparing or copying PHY register bytes on firmware versions
        /// below 0xB2, so bits 5-7 are left out.
        /// </summary>
        private const byte MaskForCheckBufferAndResetRegister = 31; //00011111

        /// <summary>
        /// Passed to the base constructor so that it allocates one 256-byte buffer under the `Main`
        /// key.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };
        #endregion

        #region Internal Variables
        /// <summary>
        /// Holds the last value computed by the matching getter. Nothing else reads these fields.
        /// </summary>
        private bool _backplaneEnable;
        private bool _backplaneRxError;
        private bool _backplaneTxError;

        private const double ADCWarningLevel = .1;
        private const double ADCAlarmLevel = .2;

        /// <summary>
        /// One PHY object per port, indexed 0-3. `PortStatus` refills each object's own `Main`
        /// buffer on every get.
        /// </summary>
        private List<GigabitEthernetPhy> _portStatus = new List<GigabitEthernetPhy>(4)
        {
            new GigabitEthernetPhy {Name = "Port 0"},
            new GigabitEthernetPhy {Name = "Port 1"},
            new GigabitEthernetPhy {Name = "Port 2"},
            new GigabitEthernetPhy {Name = "Port 3"}
        };

        /// <summary>
        /// Cached per-port results of the control-register getters (registers 240-243). Each getter
        /// overwrites the same list and returns it, so a caller holding the list sees its values
        /// change on the next get.
        /// </summary>
        private List<bool> _phySettingsControlActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsChangeMasterSlaveActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsMasterSlaveActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting1000BTActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting100BTActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting10BTActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting10BTActiveHalf = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting100BTActiveHalf = new List<bool>(4) { false, false, false, false };

        /// <summary>
        /// Same cached lists as above, filled from the status registers at
        /// `PhyStatusReg0`-`PhyStatusReg3` instead of the control registers.
        /// </summary>
        private List<bool> _phySettingsControlActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsChangeMasterSlaveActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsMasterSlaveActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting1000BTActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting100BTActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting10BTActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettings10BTActiveHalfE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettings100BTActiveHalfE = new List<bool>(4) { false, false, false, false };

        /// <summary>
        /// Per-port flag, true when the masked status byte differs from the masked control byte.
        /// </summary>
        private List<bool> _phySettingsChanged = new List<bool>(4) { false, false, false, false };
        /// <summary>
        /// Per-port packet-loss counters kept as decimal strings.
        /// </summary>
        private List<string> _phyStatisticsPacketLoss = new List<string>(4) { "", "", "", "" };

        /// <summary>
        /// Per-port flags decoded from bytes 4 and 5, index 0 being port 0.
        /// </summary>
        private List<bool> _phyPacketDropped = new List<bool>(4) { false, false, false, false };
        private List<bool> _phyEthernetCuActivityRx = new List<bool>(4) { false, false, false, false };
        private List<bool> _phyEthernetCuActivityTx = new List<bool>(4) { false, false, false, false };

        //Default to the older register addresses
        private int PhyStatusReg0 = 224;
        /// <summary>
        /// Addresses of the four per-port PHY status registers. Until
        /// `FpgaMemoryMapReferenceRefresh` runs they hold 224-227. After that they hold 12-15 or
        /// 224-227, depending on `Version`.
        /// </summary>
        private int PhyStatusReg1 = 225;
        private int PhyStatusReg2 = 226;
        private int PhyStatusReg3 = 227;
        #endregion

        /// <summary>
        /// The base class gets the buffer layout; every property below reads from the buffer it
        /// creates.
        /// </summary>
        public Fpga907Gem() : base(RawDataConfigs)
        {}
        #region System Status
        [DisplayName("ID")]
        public FpgaId Id
        {
            // Reads the ID from byte 0 and, as a side effect, re-selects the PHY status register
            // addresses for the current firmware version.
            get
            {
                byte x;
                // The byte is widened to int because `Enum.IsDefined` needs a value of the enum's
                // underlying type.
                if (Enum.IsDefined(typeof (FpgaId), (int) _rawData[Main][0]))
                {
                    x = _rawData[Main][0];
                }
                else
                {
                    // A byte that no `FpgaId` member defines is replaced by 99 rather than cast
                    // through unchanged.
                    x = 99; //99 = Unknown
                }
                // The status-register remap is triggered here, so reading `Id` after each buffer
                // refresh keeps the `...E` properties and change detection pointed at the right
                // bytes.
                FpgaMemoryMapReferenceRefresh();
                return (FpgaId)x;
            }
            set
            {}
        }

        public string Version
        {
            get
            {
                // Byte 2 is formatted as two uppercase hex digits, for example 0xB2 becomes "B2".
                // Later comparisons parse it back as hex, so "B2" gives 178.
                return string.Format("{0:X2}",_rawData[Main][2]).LettersAndDigitsOnly();
            }
            set
            {}
        }

        public string SerialNumber
        {
            get
            {
                // Fixed 16-byte ASCII field at offset 80. Characters other than letters and digits
                // (padding included) are stripped by `LettersAndDigitsOnly`. The next three
                // strings use the same pattern at offsets 96, 112 and 128.
                return Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly();
            }
            set
            {}
        }

        public string DateCode
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly();
            }
            set
            {}
        }

        public string AssemblyNumber
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly();
            }
            set
            {}
        }

        public string PcbNumber
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly();
            }
            set
            {}
        }

        /// <summary>
        /// Sends bytes to the device starting at the given register and returns whether the write
        /// succeeded. Every write method throws `ArgumentNullException` when this is unset.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        [DisplayName("Active Switch Settings SW 1")]
        public byte ActiveSwitchSettings1
        {
            get
            {
                // Low nibble of byte 3. For example, 0xA5 gives 5 here and 10 for
                // `ActiveSwitchSettings2`.
                return (byte) (_rawData[Main][3] & 0x0F);
            }
            set
            {}
        }

        [DisplayName("Active Switch Settings SW 2")]
        public byte ActiveSwitchSettings2
        {
            get
            {
                // High nibble of byte 3, shifted down into the range 0-15.
                return (byte) ((_rawData[Main][3] & 0xF0) >> 4);
            }
            set
            {}
        }

        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            get
            {
                // Active-low: the link is reported ready when bit 0 of byte 6 is clear.
                return !_rawData[Main][6].BitIsSet(0);
            }
            set
            {}
        }

        [DisplayName("Optical Link Speed")]
        public string OpticalLinkSpeed
        {
            get
            {
                // Bits 2 and 1 of the switch nibble are byte-3 bits 2 and 1.
                var sw1 = (byte) (ActiveSwitchSettings1.BitIsSet(2) ? 1 : 0);
                var sw2 = (byte) (ActiveSwitchSettings1.BitIsSet(1) ? 1 : 0);

                // Only three of the four bit combinations map to a speed. For example, 0x04 in the
                // nibble (bit 2 set, bit 1 clear) gives "500 Mb/s".
                if (sw1 == 1 && sw2 == 0)
                {
                    //sw1 = ON, sw2 = OFF, 500Mb/s; 
                    return "500 Mb/s";
                }
                if (sw1 == 0 && sw2 == 0)
                {
                    //sw1 = OFF, sw2 = OFF, 1Gb/s; 
                    return "1 Gb/s";
                }
                if (sw1 == 0 && sw2 == 1)
                {
                    //sw1 = OFF, sw2 = ON, 2Gb/s;  (Direct 2.5Gb/s)
                    return "2 Gb/s";
                }

                // Reached only when bits 2 and 1 are both set.
                return "Unknown";
            }
            set
            {}
        }

        public bool LinkFault
        {
            get
            {
                // Active-low like `LinkReady`: a fault is reported when bit 2 of byte 6 is clear.
                return !_rawData[Main][6].BitIsSet(2);
            }
            set
            {}
        }

        public string OpticalSpeedIndicator
        {
            get
            {
                // Bits 4 and 5 of byte 3 are bits 0 and 1 of `ActiveSwitchSettings2`. All four
                // combinations map to a rate, so this property has no unknown result.
                var sw1 = (byte) (_rawData[Main][3].BitIsSet(4) ? 1 : 0);
                var sw2 = (byte) (_rawData[Main][3].BitIsSet(5) ? 1 : 0);
                
                if (sw1 == 0 && sw2 == 0) //SW1 = OFF, SW2 = OFF
                {
                    return "625 MBaud";
                }
                if (sw1 == 0 && sw2 == 1) //SW1 = OFF, SW2 = ON
                {
                    return "1.250 GBaud";
                }
                if (sw1 == 1 && sw2 == 0) //SW1 = ON, SW2 = OFF
                {
                    return "2.500 GBaud";
                }

                // Only both bits set remains here. For example, 0x30 in byte 3 gives "3.125
                // GBaud".
                return "3.125 GBaud"; //SW1 = ON, SW2 = ON
            }
            set
            {}
        }

        public string ThroughputMode
        {
            get
            {
                // Bit 6 of byte 3 selects the mode, so set means "Fair" and clear means "Maximum".
                if (_rawData[Main][3].BitIsSet(6))
                {
                    return "Fair";
                }

                return "Maximum";
            }
            set
            {}
        }

        public byte LinkLossCounter
        {
            get
            {
                // Raw single-byte count, so it ranges from 0 to 255.
                return _rawData[Main][11];
            }
            set
            {}
        }

        public bool IsExtendedFpgaDiagSupported
        {
            get
            {
                // Parses the hex version string. For example, "B0" gives 176, the lowest version
                // reported as supported; "AF" gives 175 and returns false. A version string that
                // is not valid hex makes `int.Parse` throw.
                if (int.Parse(Version,NumberStyles.HexNumber) < 176)
                    return false;

                return true;
            }
            set
            {}
        }

        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            get
            {
                // Bits 0-2 of byte 8 are reported directly, set meaning true. No inversion is
                // applied to these three properties.
                return _rawData[Main][8].BitIsSet(0);
            }
            set
            {}
        }

        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get
            {
                return _rawData[Main][8].BitIsSet(1);
            }
            set
            {}
        }

        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get
            {
                return _rawData[Main][8].BitIsSet(2);
            }
            set
            {}
        }

        [DisplayName("DIP Switch 1 Status")]
        public byte DipSwitch1
        {
            get
            {
                // Byte 9 holds the two DIP switches, the low nibble for switch 1 and the high
                // nibble for switch 2.
                return (byte)(_rawData[Main][9] & 0x0F);
            }
            set
            {}
        }

        [DisplayName("DIP Switch 2 Status")]
        public byte DipSwitch2
        {
            get
            {
                return (byte)((_rawData[Main][9] & 0xF0) >> 4);
            }
            set
            {}
        }

        #endregion

        #region System Control, Physical Layer Status & Control of Gigabit Ethernet Module
        public ReadOnlyCollection<GigabitEthernetPhy> PortStatus
        {
            get
            {
                // Each port has a 16-byte block starting at 144, 160, 176 and 192. Only the first
                // 14 bytes of each block are copied into that port's own `Main` buffer,
                // overwriting its previous contents.
                Array.Copy(_rawData[Main], 144, _portStatus[0][Main], 0, 14);
                Array.Copy(_rawData[Main], 160, _portStatus[1][Main], 0, 14);
                Array.Copy(_rawData[Main], 176, _portStatus[2][Main], 0, 14);
                Array.Copy(_rawData[Main], 192, _portStatus[3][Main], 0, 14);

                // The wrapper is over the same list and PHY objects on every call, so earlier
                // results also reflect the latest copy.
                return _portStatus.AsReadOnly();
            }
            set
            {}
        }

        //PHY Settings Control Active - Support both 923GEM and 912 firmware versions based on version

        public List<bool> PhySettingsControlActive
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySettingsControlActive[0] = _rawData[Main][240].BitIsSet(5);
                // Bit 5 of control registers 240-243 (0xF0-0xF3) is read as set meaning active.
                // This getter and the next seven decode one bit per port from the same four bytes.
                _phySettingsControlActive[1] = _rawData[Main][241].BitIsSet(5);
                _phySettingsControlActive[2] = _rawData[Main][242].BitIsSet(5);
                _phySettingsControlActive[3] = _rawData[Main][243].BitIsSet(5);
                // The same list instance is returned each time, so any change a caller makes to it
                // is overwritten on the next get.
                return _phySettingsControlActive;
            }
            set
            {}
        }

        public List<bool> PhySettingsChangeMasterSlaveActive
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySettingsChangeMasterSlaveActive[0] = _rawData[Main][240].BitIsSet(4);
                _phySettingsChangeMasterSlaveActive[1] = _rawData[Main][241].BitIsSet(4);
                _phySettingsChangeMasterSlaveActive[2] = _rawData[Main][242].BitIsSet(4);
                _phySettingsChangeMasterSlaveActive[3] = _rawData[Main][243].BitIsSet(4);
                return _phySettingsChangeMasterSlaveActive;
            }
            set
            {}
        }

        public List<bool> PhySettingsMasterSlaveActive
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySettingsMasterSlaveActive[0] = _rawData[Main][240].BitIsSet(3);
                _phySettingsMasterSlaveActive[1] = _rawData[Main][241].BitIsSet(3);
                _phySettingsMasterSlaveActive[2] = _rawData[Main][242].BitIsSet(3);
                _phySettingsMasterSlaveActive[3] = _rawData[Main][243].BitIsSet(3);
                return _phySettingsMasterSlaveActive;
            }
            set
            {}
        }

        public List<bool> PhySettings1000BTActive
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySetting1000BTActive[0] = !_rawData[Main][240].BitIsSet(2);
                // Bits 0, 1, 2, 6 and 7 are inverted: a clear bit reads as the speed or duplex
                // being active. For example, control byte 0x04 gives false here and true for 100BT
                // and 10BT.
                _phySetting1000BTActive[1] = !_rawData[Main][241].BitIsSet(2);
                _phySetting1000BTActive[2] = !_rawData[Main][242].BitIsSet(2);
                _phySetting1000BTActive[3] = !_rawData[Main][243].BitIsSet(2);
                return _phySetting1000BTActive;
            }
            set
            {}
        }

        public List<bool> PhySettings100BTActive
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySetting100BTActive[0] = !_rawData[Main][240].BitIsSet(1);
                _phySetting100BTActive[1] = !_rawData[Main][241].BitIsSet(1);
                _phySetting100BTActive[2] = !_rawData[Main][242].BitIsSet(1);
                _phySetting100BTActive[3] = !_rawData[Main][243].BitIsSet(1);
                return _phySetting100BTActive;
            }
            set
            {}
        }

        public List<bool> PhySettings10BTActive
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySetting10BTActive[0] = !_rawData[Main][240].BitIsSet(0);
                _phySetting10BTActive[1] = !_rawData[Main][241].BitIsSet(0);
                _phySetting10BTActive[2] = !_rawData[Main][242].BitIsSet(0);
                _phySetting10BTActive[3] = !_rawData[Main][243].BitIsSet(0);
                return _phySetting10BTActive;
            }
            set
            {}
        }

        public List<bool> PhySettings10BTActiveHalf
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySetting10BTActiveHalf[0] = !_rawData[Main][240].BitIsSet(6);
                // Bit 6 (10BT half) and bit 7 (100BT half) follow the same active-low rule as bits
                // 0-2.
                _phySetting10BTActiveHalf[1] = !_rawData[Main][241].BitIsSet(6);
                _phySetting10BTActiveHalf[2] = !_rawData[Main][242].BitIsSet(6);
                _phySetting10BTActiveHalf[3] = !_rawData[Main][243].BitIsSet(6);
                return _phySetting10BTActiveHalf;
            }
            set
            {}
        }

        public List<bool> PhySettings100BTActiveHalf
        {
            get
            {
                //240 - 243 Registers for Controls
                _phySetting100BTActiveHalf[0] = !_rawData[Main][240].BitIsSet(7);
                _phySetting100BTActiveHalf[1] = !_rawData[Main][241].BitIsSet(7);
                _phySetting100BTActiveHalf[2] = !_rawData[Main][242].BitIsSet(7);
                _phySetting100BTActiveHalf[3] = !_rawData[Main][243].BitIsSet(7);
                return _phySetting100BTActiveHalf;
            }
            set
            {}
        }

        //PHY Settings Control Reported - Support both 923GEM and 912 firmware versions based on version
        
        public List<bool> PhySettingsControlActiveE
        {
            get
            {
                // Same bit layout as the control getters, but taken from the status registers
                // picked by `FpgaMemoryMapReferenceRefresh`. Without a prior `Id` read these use
                // bytes 224-227.
                _phySettingsControlActiveE[0] = _rawData[Main][PhyStatusReg0].BitIsSet(5);
                _phySettingsControlActiveE[1] = _rawData[Main][PhyStatusReg1].BitIsSet(5);
                _phySettingsControlActiveE[2] = _rawData[Main][PhyStatusReg2].BitIsSet(5);
                _phySettingsControlActiveE[3] = _rawData[Main][PhyStatusReg3].BitIsSet(5);
                return _phySettingsControlActiveE;
            }
            set
            {}
        }

        public List<bool> PhySettingsChangeMasterSlaveActiveE
        {
            get
            {
                _phySettingsChangeMasterSlaveActiveE[0] = _rawData[Main][PhyStatusReg0].BitIsSet(4);
                _phySettingsChangeMasterSlaveActiveE[1] = _rawData[Main][PhyStatusReg1].BitIsSet(4);
                _phySettingsChangeMasterSlaveActiveE[2] = _rawData[Main][PhyStatusReg2].BitIsSet(4);
                _phySettingsChangeMasterSlaveActiveE[3] = _rawData[Main][PhyStatusReg3].BitIsSet(4);
                return _phySettingsChangeMasterSlaveActiveE;
            }
            set
            {}
        }

        public List<bool> PhySettingsMasterSlaveActiveE
        {
            get
            {
                _phySettingsMasterSlaveActiveE[0] = _rawData[Main][PhyStatusReg0].BitIsSet(3);
                _phySettingsMasterSlaveActiveE[1] = _rawData[Main][PhyStatusReg1].BitIsSet(3);
                _phySettingsMasterSlaveActiveE[2] = _rawData[Main][PhyStatusReg2].BitIsSet(3);
                _phySettingsMasterSlaveActiveE[3] = _rawData[Main][PhyStatusReg3].BitIsSet(3);
                return _phySettingsMasterSlaveActiveE;
            }
            set
            {}
        }

        public List<bool> PhySettings1000BTActiveE
        {
            get
            {
                _phySetting1000BTActiveE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(2);
                _phySetting1000BTActiveE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(2);
                _phySetting1000BTActiveE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(2);
                _phySetting1000BTActiveE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(2);
                return _phySetting1000BTActiveE;
            }
            set
            {}
        }

        public List<bool> PhySettings100BTActiveE
        {
            get
            {
                _phySetting100BTActiveE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(1);
                _phySetting100BTActiveE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(1);
                _phySetting100BTActiveE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(1);
                _phySetting100BTActiveE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(1);
                return _phySetting100BTActiveE;
            }
            set
            {}
        }

        public List<bool> PhySettings10BTActiveE
        {
            get
            {
                _phySetting10BTActiveE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(0);
                _phySetting10BTActiveE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(0);
                _phySetting10BTActiveE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(0);
                _phySetting10BTActiveE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(0);
                return _phySetting10BTActiveE;
            }
            set
            {}
        }

        public List<bool> PhySettings10BTActiveHalfE
        {
            get
            {
                _phySettings10BTActiveHalfE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(6);
                _phySettings10BTActiveHalfE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(6);
                _phySettings10BTActiveHalfE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(6);
                _phySettings10BTActiveHalfE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(6);
                return _phySettings10BTActiveHalfE;
            }
            set
            {}
        }

        public List<bool> PhySettings100BTActiveHalfE
        {
            get
            {
                _phySettings100BTActiveHalfE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(7);
                _phySettings100BTActiveHalfE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(7);
                _phySettings100BTActiveHalfE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(7);
                _phySettings100BTActiveHalfE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(7);
                return _phySettings100BTActiveHalfE;
            }
            set
            {}
        }

        public List<bool> PhySettingsChanged
        {
            get
            {
                //Mask the current Register Value and the Control Register to check for change change - Start
                //Support both 923GEM and 912 firmware versions based on version

                byte maskIsChanged;

                // The mask depends on firmware version: 0xB2 and up ignores only bit 5, older
                // versions compare bits 0-4 only.
                if (int.Parse(Version,NumberStyles.HexNumber) >= 178)
                {
                    maskIsChanged = MaskByteforPhyRegisters;
                }
                else
                {
                    maskIsChanged = MaskForCheckBufferAndResetRegister;
                }

                // Status bytes come from the version-dependent addresses, so this result relies on
                // `Id` having been read after the last refresh.
                var reg0Masked = (byte)(_rawData[Main][PhyStatusReg0] & maskIsChanged);
                var reg1Masked = (byte)(_rawData[Main][PhyStatusReg1] & maskIsChanged);
                var reg2Masked = (byte)(_rawData[Main][PhyStatusReg2] & maskIsChanged);
                var reg3Masked = (byte)(_rawData[Main][PhyStatusReg3] & maskIsChanged);

                // Control bytes are always at fixed addresses 240-243, whatever the firmware
                // version.
                var ctrlReg0Masked = (byte)(_rawData[Main][240] & maskIsChanged);
                var ctrlReg1Masked = (byte)(_rawData[Main][241] & maskIsChanged);
                var ctrlReg2Masked = (byte)(_rawData[Main][242] & maskIsChanged);
                var ctrlReg3Masked = (byte)(_rawData[Main][243] & maskIsChanged);
                
                // Example on version B2: status 0x04 and control 0x24 both mask to 0x04, so no
                // change is flagged. A difference only in bit 5 is ignored.
                _phySettingsChanged[0] = (!(reg0Masked == ctrlReg0Masked));
                _phySettingsChanged[1] = (!(reg1Masked == ctrlReg1Masked));
                _phySettingsChanged[2] = (!(reg2Masked == ctrlReg2Masked));
                _phySettingsChanged[3] = (!(reg3Masked == ctrlReg3Masked));

                return _phySettingsChanged;
            }
            set
            {}
        }

        #endregion

        #region Physical Layer Operations & Statistics
        public List<string> PhyStatisticsPacketLoss
        {
            get
            {
                // Four 4-byte counters at offsets 16, 20, 24 and 28, one per port. Each is
                // converted to unsigned 32-bit by the `ToUInt32` extension and stored as a decimal
                // string.
                _phyStatisticsPacketLoss[0] = _rawData[Main].ToUInt32(16,false).ToString();
                _phyStatisticsPacketLoss[1] = _rawData[Main].ToUInt32(20,false).ToString();
                _phyStatisticsPacketLoss[2] = _rawData[Main].ToUInt32(24,false).ToString();
                _phyStatisticsPacketLoss[3] = _rawData[Main].ToUInt32(28,false).ToString();
                return _phyStatisticsPacketLoss;
            }
            set
            {

            }
        }

        public bool BackplaneEnable
        {
            //Read Backplane Enable/Active
            get
            {
                // Enabled only when bits 1 and 7 of byte 3 are both set. Either bit clear gives
                // false.
                _backplaneEnable = _rawData[Main][3].BitIsSet(1) & _rawData[Main][3].BitIsSet(7);
                return _backplaneEnable;
            }
            set
            {
                
            }
        }

        public bool BackplaneRxError
        {
            get
            {
                // Bits 7 and 6 of byte 5 are active-low, so an error is reported when either of
                // them is clear.
                _backplaneRxError = (!_rawData[Main][5].BitIsSet(7) | !_rawData[Main][5].BitIsSet(6));
                return _backplaneRxError;
            }
            set
            {
                
            }
        }

        public bool BackplaneTxError
        {
            get
            {
                // Same rule as the receive error, using bits 5 and 4 of byte 5.
                _backplaneTxError = (!_rawData[Main][5].BitIsSet(5) | !_rawData[Main][5].BitIsSet(4));
                return _backplaneTxError;
            }
            set
            {
                
            }
        }

        public List<bool> PhyPacketDropped
        {
            //Read Packet Dropped
            get
            {
                
                // Bits 0-3 of byte 5 are active-low drop flags for ports 0-3. For example, byte 5
                // = 0xFE reports a drop on port 0 only.
                _phyPacketDropped[0] = !(_rawData[Main][5].BitIsSet(0));
                _phyPacketDropped[1] = !(_rawData[Main][5].BitIsSet(1));
                _phyPacketDropped[2] = !(_rawData[Main][5].BitIsSet(2));
                _phyPacketDropped[3] = !(_rawData[Main][5].BitIsSet(3));
                return _phyPacketDropped;
            }
            set
            {
                
            }
        }

        public List<bool> PhyEthernetCuActivityRx
        {
            //Read Ethernet CU Activity - Receive
            get
            {

                // Bits 0-3 of byte 4 are active-low receive-activity flags, one per port.
                _phyEthernetCuActivityRx[0] = !(_rawData[Main][4].BitIsSet(0));
                _phyEthernetCuActivityRx[1] = !(_rawData[Main][4].BitIsSet(1));
                _phyEthernetCuActivityRx[2] = !(_rawData[Main][4].BitIsSet(2));
                _phyEthernetCuActivityRx[3] = !(_rawData[Main][4].BitIsSet(3));
                return _phyEthernetCuActivityRx;
            }
            set
            {
                
            }
        }

        public List<bool> PhyEthernetCuActivityTx
        {
            //Read Ethernet CU Activity - Transmit
            get
            {

                // Bits 4-7 of byte 4 hold transmit activity for ports 0-3, with bit 4 for port 0,
                // also active-low.
                _phyEthernetCuActivityTx[0] = !(_rawData[Main][4].BitIsSet(4));
                _phyEthernetCuActivityTx[1] = !(_rawData[Main][4].BitIsSet(5));
                _phyEthernetCuActivityTx[2] = !(_rawData[Main][4].BitIsSet(6));
                _phyEthernetCuActivityTx[3] = !(_rawData[Main][4].BitIsSet(7));
                return _phyEthernetCuActivityTx;
            }
            set
            {
                
            }
        }
        #endregion

        

        //A/D Values Revised per DOC-08739
        [DisplayName("Voltage 1.2V Rail (V)")]
        [Category("A/D Values")]
        [Description("The voltage reading from the 1.2VDC rail on the 907-GEM card (V). Bytes[0-1]")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12
        {
            get
            {
                // Takes bits 4-11 of the 16-bit word at offset 214 as an 8-bit count from 0 to
                // 255. The mask also removes any sign extension from the shift. For example, word
                // 0x0C20 gives 0xC2, which is 194 counts.
                var adValue = (short)((_rawData[Main].ToInt16(214, true) >> 4) & 0xFF);
                // A new tag is built on each get from the current buffer. The fixed limits here
                // bracket the nominal rail value for warning and alarm reporting.
                return new AnalogTag("1.2V Rail", "V") { 
                                        HighAlarm = 1.3, 
                                        HighWarning = 1.25, 
                                        Measured = ScaleAnalogValue(adValue, 0.02578125, 2), 
                                        LowWarning = 1.15, 
                                        LowAlarm = 1.10 
                };
            }
            private set
            {}
        }

        [DisplayName("voltage 2.5V Rail (V)")]
        [Category("A/D Values")]
        [Description("The voltage reading from the 2.5DC rail on the 907-GEM card (V). Bytes[4-5]")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage25
        {
            get
            {
                // Same conversion as `Voltage12`, using the word at offset 212. Each count is
                // 0.02578125 V, so full scale (255 counts) is about 6.57 V.
                var adValue = (short)((_rawData[Main].ToInt16(212, true) >> 4) & 0xFF);

                return new AnalogTag("2.5V Rail", "V") { 
                                        HighAlarm = 2.6, 
                                        HighWarning = 2.55, 
                                        Measured = ScaleAnalogValue(adValue, 0.02578125, 2), 
                                        LowWarning = 2.45, 
                                        LowAlarm = 2.4 };
            }
            private set
            {}
        }

        [DisplayName("voltage 3.3V Rail (V)")]
        [Category("A/D Values")]
        [Description("The current reading from the 3.3VDC rail on the 907-GEM card (V). Bytes[2-3]")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage33
        {
            get
            {
                // Word at offset 210. For example, 128 counts × 0.02578125 = 3.3 V exactly, the
                // rail's nominal value.
                var adValue = (short)((_rawData[Main].ToInt16(210, true) >> 4) & 0xFF);
                return new AnalogTag("3.3V Rail", "V")
                {
                    HighAlarm = 3.4,
                    HighWarning = 3.35,
                    Measured = ScaleAnalogValue(adValue, 0.02578125, 2),
                    LowWarning = 3.25,
                    LowAlarm = 3.2
                };
            }
            private set
            {}
        }

        [DisplayName("Voltage 5V Rail (V)")]
        [Category("A/D Values")]
        [Description("The voltage reading from the 5VDC rail on the 907-GEM card (V). Bytes[6-7]")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage5
        {
            get
            {
                // Word at offset 208. For example, 194 counts gives 5.0015625, reported as 5.0.
                // The low limits sit farther from 5 V than the high ones.
                var adValue = (short)((_rawData[Main].ToInt16(208, true) >> 4) & 0xFF);
                return new AnalogTag("5V Rail", "V")
                {
                    HighAlarm = 5.7,
                    HighWarning = 5.65,
                    Measured = ScaleAnalogValue(adValue, 0.02578125, 2),
                    LowWarning = 4.55,
                    LowAlarm = 4.50
                };
            }
            private set
            {}
        }

        #region Private Helper Methods
        private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals)
        {
            // Multiplies the count by volts per count and rounds with `Math.Round`'s default
            // midpoint rule, which rounds to even. For example, 194 × 0.02578125 = 5.0015625,
            // which rounds to 5.0 at 2 decimals.
            return Math.Round((adCounts * scaleFactor), numDecimals);
        }
        #endregion

        #region Public Helper Methods

        /// <summary>
        /// Checks FPGA version of 907GEM for register map changes. Currently there are per version map changes.
        /// </summary>
        public void FpgaMemoryMapReferenceRefresh()
        {
            // The same hex parse used by `IsExtendedFpgaDiagSupported`, so versions from "B0" up
            // use the low addresses.
            if (int.Parse(Version, NumberStyles.HexNumber) >= 176)
            {
                // These addresses lie inside the 256-byte buffer just below the packet-loss
                // counters at offset 16.
                PhyStatusReg0 = 0x0C; //12
                PhyStatusReg1 = 0x0D; //13
                PhyStatusReg2 = 0x0E; //14
                PhyStatusReg3 = 0x0F; //15
            }
            else
            {
                // The older layout, which matches the field defaults.
                PhyStatusReg0 = 0xE0; //224
                PhyStatusReg1 = 0xE1; //225 
                PhyStatusReg2 = 0xE2; //226
                PhyStatusReg3 = 0xE3; //227
            }
        }

        /// <summary>
        /// Toggle PHY Settings Control on a specified port
        /// </summary>
        /// <param name="portNum">Port # to be configured.</param>
        /// <param name="enablePhyControl">bool value for bit setting</param>
        /// <returns></returns>
        public bool TogglePhySettingsControl(int portNum, bool enablePhyControl)
        {
            // Checked first, so a missing delegate throws even when `portNum` is also invalid.
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            const int bitNum = 5;

            // Ports are numbered 1-4 here, but 0-3 in the list properties. Port 1 writes 0xF0
            // (240), which is list index 0.
            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }
            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enablePhyControl ? _rawData[Main][register].SetBit(bitNum) : _rawData[Main][register].ClearBit(bitNum);

            // Only the one modified byte is sent. `_rawData` is not changed, so the getters show
            // the new value only after the buffer is refreshed.
            return WriteData(register, new[] { bytetoWrite });
        }

        /// <summary>
        /// Toggle PHY Change Master/Slave Setting on a specified port - manual or auto
        /// </summary>
        /// <param name="portNum">Port # to be configured.</param>
        /// <param name="enablePhyChangeMasterSlave">bool value for bit setting</param>
        /// <returns></returns>
        public bool TogglePhyChangeMasterSlave(int portNum, bool enablePhyChangeMasterSlave)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            const int bitNum = 4;

            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }
            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enablePhyChangeMasterSlave ? _rawData[Main][register].SetBit(bitNum) : _rawData[Main][register].ClearBit(bitNum);

            // Sends the cached control byte with bit 4 set or cleared and returns the delegate's
            // result.
            return WriteData(register, new[] { bytetoWrite });
        }

        /// <summary>
        /// Toggle PHY Master/Slave on a specified port - manual or auto
        /// </summary>
        /// <param name="portNum">Port # to be configured.</param>
        /// <param name="enablePhyMasterSlave">bool value for bit setting</param>
        /// <returns></returns>
        public bool TogglePhyMasterSlave(int portNum, bool enablePhyMasterSlave)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            const int bitNum = 3;

            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }
            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enablePhyMasterSlave ? _rawData[Main][register].SetBit(bitNum) : _rawData[Main][register].ClearBit(bitNum);

            // Sends the cached control byte with bit 3 set or cleared, so the other seven bits
            // keep their cached values.
            return WriteData(register, new[] { bytetoWrite });
        }

        /// <summary>
        /// Toggle PHY Ethernet 1000Base-T on a specified port - manual or auto
        /// </summary>
        /// <param name="portNum">Port # to be configured.</param>
        /// <param name="enablePhy1000BT">bool value for bit setting</param>
        /// <returns></returns>
        public bool TogglePhy1000BT(int portNum, bool enablePhy1000BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            // Bit 2 is active-low, so enabling clears it and disabling sets it, the reverse of the
            // bit 3-5 toggles.
            const int bitNum = 2;

            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }
            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enablePhy1000BT ? _rawData[Main][register].ClearBit(bitNum) : _rawData[Main][register].SetBit(bitNum);

            return WriteData(register, new[] { bytetoWrite });
        }

        /// <summary>
        /// Toggle PHY Ethernet 100Base-T on a specified port - manual or auto
        /// </summary>
        /// <param name="portNum">Port # to be configured.</param>
        /// <param name="enablePhy100BT">bool value for bit setting</param>
        /// <returns></returns>
        public bool TogglePhy100BT(int portNum, bool enablePhy100BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            // Also active-low. For example, `TogglePhy100BT(2, true)` with 0x27 cached at 0xF1
            // clears bit 1 and writes 0x25 to 0xF1.
            const int bitNum = 1;

            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }
            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enablePhy100BT ? _rawData[Main][register].ClearBit(bitNum) : _rawData[Main][register].SetBit(bitNum);

            return WriteData(register, new[] { bytetoWrite });
        }

        /// <summary>
        /// Toggle PHY Ethernet 10Base-T on a specified port - manual or auto
        /// </summary>
        /// <param name="portNum">Port # to be configured.</param>
        /// <param name="enablePhy10BT">bool value for bit setting</param>
        /// <returns></returns>
        public bool TogglePhy10BT(int portNum, bool enablePhy10BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            // Bit 0 is active-low as well, matching the inversion in `PhySettings10BTActive`.
            const int bitNum = 0;

            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }
            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enablePhy10BT ? _rawData[Main][register].ClearBit(bitNum) : _rawData[Main][register].SetBit(bitNum);

            return WriteData(register, new[] { bytetoWrite });
        }

        public bool TogglePhyDuplexMode(int portNum, EthernetLinkSpeed ethernetLinkSpeed, 
                                            EthernetDuplexMode ethernetDuplexMode, bool enable)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            byte register;
            // Overwritten by the speed and duplex switch below with the bit that matches the
            // getters' layout.
            var bitNum = 255;
            const int tenBaseTFullDuplexBit = 0;
            const int thousandBaseTFullHalfBit = 2;
            const int hundredBaseTFullDuplexBit = 1;
            const int tenBaseTHalfDuplexBit = 6;
            const int hundredBaseTHalfDuplexBit = 7;

            switch (portNum)
            {
                case 1: register = 0xF0; break;
                case 2: register = 0xF1; break;
                case 3: register = 0xF2; break;
                case 4: register = 0xF3; break;
                default: throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            // Full duplex maps to bits 0 and 1 for 10 and 100 Mb/s, and half duplex to bits 6 and
            // 7.
            switch (ethernetLinkSpeed)
            {
                case EthernetLinkSpeed.Link10BaseT:
                    {
                        if (ethernetDuplexMode == EthernetDuplexMode.FullDuplex)
                        {
                            bitNum = tenBaseTFullDuplexBit;
                        }
                        else if (ethernetDuplexMode == EthernetDuplexMode.HalfDuplex)
                        {
                            bitNum = tenBaseTHalfDuplexBit;
                        }
                        break;
                    }
                case EthernetLinkSpeed.Link100BaseT:
                    {
                        if (ethernetDuplexMode == EthernetDuplexMode.FullDuplex)
                        {
                            bitNum = hundredBaseTFullDuplexBit;
                        }
                        else if (ethernetDuplexMode == EthernetDuplexMode.HalfDuplex)
                        {
                            bitNum = hundredBaseTHalfDuplexBit;
                        }
                        break;
                    }
                // For 1000Base-T only the combined full/half mode selects a bit (bit 2).
                case EthernetLinkSpeed.Link1000BaseT:
                    {
                        if (ethernetDuplexMode == EthernetDuplexMode.FullHalfDuplex)
                        {
                            bitNum = thousandBaseTFullHalfBit;
                        }
                        break;
                    }
                default: throw new ArgumentOutOfRangeException("ethernetLinkSpeed", "Invalid Ethernet link speed specified. [" + ethernetLinkSpeed + "]");
            }

            //Write current register value with bit changed to either zero or one. (manual clear required)
            bytetoWrite = enable ? _rawData[Main][register].ClearBit(bitNum) : _rawData[Main][register].SetBit(bitNum);

            // Every bit that can be selected here is active-low, so `enable` clears the bit and
            // disabling sets it.
            return WriteData(register, new[] { bytetoWrite });
        }

        public bool ToggleResetStatistics(bool enableResetStatistics)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte bytetoWrite;
            // Register 0xFC holds the statistics-reset bit (0) and the link-loss clear bit (5).
            const byte register = 0xFC;
            const int bitNum = 0;

            // Unlike the PHY speed bits, this bit is written as set to enable, using the cached
            // 0xFC byte for the other bits.
            bytetoWrite = enableResetStatistics ? _rawData[Main][register].SetBit(bitNum) : _rawData[Main][register].ClearBit(bitNum);
            return WriteData(register, new[] { bytetoWrite });
        }

        public bool CopyAllPortSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte register = 0xF0;
            byte maskToApply;
            byte maskToClear;

            // Masks are chosen per firmware version so that each bit of the result comes either
            // from the status register or from the control register, never both.
            if (int.Parse(Version, NumberStyles.HexNumber) >= 178)
            {
                maskToApply = MaskByteforPhyRegisters; //11011111
                maskToClear = 0x20; //00100000
            }
            else
            {
                maskToApply = MaskForCheckBufferAndResetRegister; //00011111
                maskToClear = 0xE0; //11100000
            }

            // Relies on `PhyStatusReg0`-`PhyStatusReg3` having been set by an `Id` read.
            var reg0Masked = (byte)(_rawData[Main][PhyStatusReg0] & maskToApply);
            var reg1Masked = (byte)(_rawData[Main][PhyStatusReg1] & maskToApply);
            var reg2Masked = (byte)(_rawData[Main][PhyStatusReg2] & maskToApply);
            var reg3Masked = (byte)(_rawData[Main][PhyStatusReg3] & maskToApply);

            //Mask out the setting bits in the Port Control register, keeping only the bits selected by maskToClear.
            var ctrlReg0Masked = (byte)(_rawData[Main][240] & maskToClear);
            // On versions from 0xB2 only control bit 5 is kept; on older versions bits 5-7 are
            // kept.
            var ctrlReg1Masked = (byte)(_rawData[Main][241] & maskToClear);
            var ctrlReg2Masked = (byte)(_rawData[Main][242] & maskToClear);
            var ctrlReg3Masked = (byte)(_rawData[Main][243] & maskToClear);

            //Combine the reported register settings with the kept control register bits
            var newValue0 = (byte)(ctrlReg0Masked | reg0Masked);
            // Example on version B2: status 0x0D & 0xDF = 0x0D and control 0x27 & 0x20 = 0x20, so
            // 0x2D is written.
            var newValue1 = (byte)(ctrlReg1Masked | reg1Masked);
            var newValue2 = (byte)(ctrlReg2Masked | reg2Masked);
            var newValue3 = (byte)(ctrlReg3Masked | reg3Masked);

            // All four control registers are sent in one call starting at 0xF0, so the delegate
            // must accept a multi-byte write to consecutive registers.
            return WriteData(register, new[] { newValue0, newValue1, newValue2, newValue3 });
        }

        public bool LoadFactoryDefaultPortSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte register = 0xF0;
            // All bits zero clears control-active, change-master/slave and master/slave. Because
            // the speed and duplex bits are active-low, all five speed getters then read true.
            const byte allZeroes = 0;

            // Writes 0xF0-0xF3 in one call and returns only the delegate's result. No read-back is
            // done.
            return WriteData(register, new[] { allZeroes, allZeroes, allZeroes, allZeroes });
        }

        /// <summary>
        /// Clears the Link Loss Error Count by setting and then clearing bit 5 of register 252 (0xFC). Write/Read verification with timeouts included.
        /// </summary>
        /// <returns>Returns boolean value if write occurred (see console log output).</returns>
        public bool ClearLinkLossErrorCounter()
        {
            // Bit 5 of 0xFC is the link-loss clear bit; bit 0 of the same register is used by
            // `ToggleResetStatistics`.
            const byte register = 0xFC;
            const int bitNum = 5;

            // Sets the bit and verifies it first. If that fails, the clear step is not attempted.
            if (!( WriteDataToFpgaTrigger(register, bitNum, true, true, FPGATransactionDelay) )) return false;
            // Each step busy-waits `FPGATransactionDelay` (1000 ms) plus up to the same time for
            // verification. A successful clear therefore takes at least about two seconds.
            return WriteDataToFpgaTrigger(register, bitNum, false, true, FPGATransactionDelay);
        }

        /// <summary>
        /// Sets or clears a single bit of a register, optionally verifying the new state within a timeout.
        /// </summary>
        /// <param name="regNum">Register number that contains the bit to change state</param>
        /// <param name="bitNum">Bit number to change 0-7</param>
        /// <param name="OneOrZero"></param>
        /// <param name="verify"></param>
        /// <param name="timeout"></param>
        /// <returns>Returns boolean value if write occurred (see console log output).</returns>
        public bool WriteDataToFpgaTrigger(byte regNum, int bitNum, bool OneOrZero, bool verify, long timeout)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            var result = false;

            //Write current register value with bit changed to either zero or one. (manual clear required)
            var valuetoWrite = OneOrZero ? _rawData[Main][regNum].SetBit(bitNum) : _rawData[Main][regNum].ClearBit(bitNum);
            // Only the chosen bit differs from the cached byte; the other bits are written back as
            // they are cached.
            result = WriteData(regNum, new[] { valuetoWrite });

            // Always waits `FPGATransactionDelay`; the `timeout` argument does not affect this
            // wait and only bounds verification.
            TransactionDelay(FPGATransactionDelay);

            //Check whether write verification should occur, and return verification result
            if (verify)
            {
                // When verifying, the method returns the verification result in place of the write
                // result.
                return VerifyWriteDataBit(regNum, bitNum, OneOrZero,timeout); ////Pass through Result of Verification. 
            }

            //Return the result of the write since verify was not enabled.
            return result;
        }

        public bool VerifyWriteDataBit(byte regNum, int bitNum, bool expectedValue, long timeout)
        {
            // Polls the cached buffer, not the device. A mismatch can only turn into a match if
            // the buffer is updated while this loop runs.
            var watch = new Stopwatch();
            var verifyResult = false;
            
            //If value was already set, no reason to stop watch and loop.

            if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
            {
                // The quick check avoids starting the stopwatch when the cached bit already
                // matches.
                return true;
            }

            //Else, start stop watch
            watch.Reset();
            // The loop below spins without sleeping until the bit matches or more than `timeout`
            // ms have passed. A negative timeout skips the loop and returns false.
            watch.Start();

            //Start Timeouts
            while (!verifyResult && watch.ElapsedMilliseconds <= timeout)
            {
                //Compare
                if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
                {
                    //Stop Watch and Update Result
                    watch.Stop();
                    // Setting the flag ends the loop. A timeout instead leaves it false, which is
                    // returned.
                    verifyResult = true;
                }
                else
                {
                    //Else, retry
                    verifyResult = false;
                }
            }
            //End Timeouts
            return verifyResult;
        }

        /// <summary>
        /// Register Write Verification
        /// </summary>
        /// <param name="regNum"></param>
        /// <param name="expectedValue"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool VerifyWriteData(byte regNum, byte expectedValue, long timeout)
        {
            // Same polling scheme as `VerifyWriteDataBit`, but compares the whole register byte
            // against `expectedValue`.
            var watch = new Stopwatch();
            var verifyResult = false;

            //If value was already set, no reason to stop watch and loop.

            if (_rawData[Main][regNum] == expectedValue)
            {
                // An exact byte match on the first look returns without timing.
                return true;
            }

            //Else, start stop watch
            watch.Reset();
            // Spins with no pause until the cached byte matches or the elapsed time exceeds
            // `timeout` ms.
            watch.Start();

            //Start Timeouts
            while (!verifyResult && watch.ElapsedMilliseconds <= timeout)
            {
                //Compare
                if (_rawData[Main][regNum] == expectedValue)
                {
                    //Stop Watch and Update Result
                    watch.Stop();
                    // Stops the stopwatch and ends the polling loop with success.
                    verifyResult = true;
                }
                else
                {
                    //Else, retry
                    verifyResult = false;
                }
            }
            //End Timeouts
            return verifyResult;
        }

        public void TransactionDelay(long delay)
        {
            var watch = new Stopwatch();
            watch.Reset();
            // Busy-waits on the calling thread; no sleep or yield is used.
            watch.Start();

            //Keep checking to see if stopwatch has been running for the specified requested time.
            while (watch.ElapsedMilliseconds <= delay) ;

            // The loop exits only once elapsed time exceeds `delay`. For example, a delay of 1000
            // returns after the stopwatch reports 1001 ms, and a delay of 0 returns after about 1
            // ms.
            watch.Stop();
        }
        #endregion

        public override string ToString()
        {
            // Builds a one-line summary of the four rails, each rebuilt from the current buffer
            // through its property.
            var strToPrint = new StringBuilder();

            // Rails are listed from highest to lowest voltage. Each value is formatted by
            // `AnalogTag.ToString` inside square brackets.
            strToPrint.Append("5V: [");
            strToPrint.Append(Voltage5.ToString());
            strToPrint.Append("], 3.3V: [");
            strToPrint.Append(Voltage33.ToString());
            strToPrint.Append("], 2.5V: [");
            strToPrint.Append(Voltage25.ToString());
            strToPrint.Append("], 1.2V: [");
            strToPrint.Append(Voltage12.ToString());
            strToPrint.Append("]");

            return strToPrint.ToString();
        }
    }
}
