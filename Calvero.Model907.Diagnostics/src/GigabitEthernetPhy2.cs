/*
 * Decodes a 64-byte snapshot of Ethernet PHY registers, held in the base class's "Main" raw-data
 * buffer, into read-only properties for a property grid. Each getter reads the 16-bit word at a
 * register's byte offset with ToUInt16, passing the BigEndian flag as false. It then tests one bit
 * with BitIsSet, or masks and combines bits into a count, a string or an enum value. Every setter
 * is empty, so values assigned through the grid are discarded and the properties change only when
 * the buffer's bytes change. The constructor hands the buffer-length table to the base class, and
 * every getter assumes _rawData holds a Main entry at least RawDataLengthMain bytes long.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    public class GigabitEthernetPhy2 : FormattedData
    {
        /// <summary>
        /// Key of the only buffer this model uses; RawDataConfigs and every getter look up _rawData
        /// with this same key, so renaming it must stay consistent across all of them.
        /// </summary>
        private const string Main = "Main";
        /// <summary>
        /// 0x40 is 64 bytes, room for 32 two-byte registers numbered 0 to 31; PhyReg31 at 0x3E (62)
        /// reads bytes 62 and 63, the last two in the buffer.
        /// </summary>
        public const int RawDataLengthMain = 0x0040;
        
        /// <summary>
        /// Register Names
        /// </summary>
        private const bool BigEndian = false;
        /// <summary>
        /// Offsets are byte positions in the Main buffer. Each register is two bytes, so the offset
        /// is the register number times 2. For example, register 21 is at 0x2A (42).
        /// </summary>
        private const int PhyReg0 = 0x0000;
        /// <summary>
        /// Register 1 at 1 * 2 = 0x02; the numbering skips registers such as 2, 3, 7 and 8, whose
        /// bytes still sit in the buffer but are decoded by no property.
        /// </summary>
        private const int PhyReg1 = 0x0002;
        private const int PhyReg4 = 0x0008;
        private const int PhyReg5 = 0x000A;
        private const int PhyReg6 = 0x000C;
        /// <summary>
        /// Registers 9 and 10 sit at 9 * 2 = 18 (0x12) and 10 * 2 = 20 (0x14).
        /// </summary>
        private const int PhyReg9 = 0x0012;
        private const int PhyReg10 = 0x0014;
        private const int PhyReg21 = 0x002A;
        private const int PhyReg27 = 0x0036;
        private const int PhyReg28 = 0x0038;
        private const int PhyReg31 = 0x003E;

        /// <summary>
        /// Static and shared by every instance: maps each buffer key to its byte length, and the
        /// base class receives it at construction; it holds the single Main entry.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
        {
            {Main, RawDataLengthMain}
        };

        /// <summary>
        /// Does no work of its own; buffer sizing comes entirely from RawDataConfigs passed to the
        /// base constructor.
        /// </summary>
        public GigabitEthernetPhy2()
            : base(RawDataConfigs)
        {
        }

        /// <summary>
        /// The only property that keeps an assigned value; ToString prefixes it to the link speed,
        /// and a null Name yields text starting with ": " because string concatenation treats null
        /// as empty.
        /// </summary>
        [DisplayName("Name")]
        public string Name { get; set; }

        #region Property Grid

        #region Basic Ethernet PHY registers
        [DisplayName("PHY Reset Status")]
        public bool PhyResetStatus
        {
            // Bit 15 is the most significant bit of the register 0 word.
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(15); }
            // The empty setter accepts and drops the value, which keeps the property derived
            // purely from the buffer; the same pattern repeats on every property except Name.
            set { }
        }

        [DisplayName("Loop-back Status")]
        public bool LoopBackStatus
        {
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(14); }
            set { }
        }

        [DisplayName("Speed Select")]
        public string SpeedSelect
        {
            get
            {
                string result;

                // The speed code is built from two non-adjacent bits of register 0: bit 6 becomes
                // the high bit and bit 13 the low bit.
                var sp0 = _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(13);
                // Register 0 is read a second time here; both reads hit the same buffer bytes, so
                // they return the same word.
                var sp1 = _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(6);

                var sp0Int = sp0 ? 1 : 0;
                // Worked values: word 0x2000 gives sp0 = 1, sp1 = 0, speed 1 ("100 Mbps"); 0x0040
                // gives speed 2 ("1000 Mbps"); 0x2040 gives 3 ("Reserved"); 0x0000 gives 0 ("10
                // Mbps").
                var speed = (sp1 ? 1 : 0) << 1 | sp0Int;

                // Two bits can only form 0 to 3, and each of those values has its own case below.
                switch (speed)
                {
                    case 0x00:
                        result = "10 Mbps";
                        break;
                    case 0x01:
                        result = "100 Mbps";
                        break;
                    case 0x02:
                        result = "1000 Mbps";
                        break;
                    case 0x03:
                        result = "Reserved";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("speed", "Invalid speed specified. [" + speed + "]");
                }

                return result;
            }
            set { }
        }

        [DisplayName("Auto-Negotiation Enable")]
        public bool AutoNegotiationEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(12); }
            set { }
        }

        [DisplayName("Power Down Status")]
        public bool PowerDown
        {
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(11); }
            set { }
        }

        [DisplayName("Isolate Status")]
        public bool IsolateStatus
        {
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(10); }
            set { }
        }

        [DisplayName("Restart Auto-negotiation")]
        public bool RestartAutonegotiation
        {
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(9); }
            set { }
        }

        [DisplayName("Duplex Mode Status")]
        public bool DuplexModeStatus
        {
            // Register 0 bit 8; DuplexMode reads a different bit (register 31 bit 3), so the two
            // can disagree.
            get { return _rawData[Main].ToUInt16(PhyReg0, BigEndian).BitIsSet(8); }
            set { }
        }


        [DisplayName("Capable of 100 Mbps Full-Duplex")]
        public bool CapableOf100MbpsFullDuplex
        {
            // Register 1 bits 14 down to 11 are four separate capability flags, one property per
            // bit, ordered from 100 Mbps full-duplex to 10 Mbps half-duplex.
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(14); }
            set { }
        }

        [DisplayName("Capable of 100 Mbps Half-Duplex")]
        public bool CapableOf100MbpsHalfDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(13); }
            set { }
        }

        [DisplayName("Capable of 10 Mbps Full-Duplex")]
        public bool CapableOf10MbpsFullDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(12); }
            set { }
        }

        [DisplayName("Capable of 10 Mbps Half-Duplex")]
        public bool CapableOf10MbpsHalfDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(11); }
            set { }
        }

        [DisplayName("Auto-negotiation Complete (Copper)")]
        public bool AutoNegotiationCompleteCopper
        {
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(5); }
            set { }
        }

        [DisplayName("Auto-negotiation Ability")]
        public bool AutoNegotiationAbility
        {
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(3); }
            set { }
        }

        [DisplayName("Link Status")]
        public bool LinkUpCopper
        {
            // Register 1 bit 2 is shown as "Link Status"; LinkSpeed does not use this bit and
            // decides connection from register 31 bit 0 instead.
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(2); }
            set { }
        }

        [DisplayName("Jabber Detect")]
        public bool JabberDetect
        {
            get { return _rawData[Main].ToUInt16(PhyReg1, BigEndian).BitIsSet(1); }
            set { }
        }

        [DisplayName("PAA Capable of 100 Mbps Full-Duplex")]
        public bool PaaCapableOf100MbpsFullDuplex
        {
            // Register 4 bits 8 down to 5; register 5 uses the same bit positions for the same
            // four speed/duplex combinations, so each Paa property pairs with the Lpa property of
            // the same bit.
            get { return _rawData[Main].ToUInt16(PhyReg4, BigEndian).BitIsSet(8); }
            set { }
        }

        [DisplayName("PAA Capable of 100 Mbps Half-Duplex")]
        public bool PaaCapableOf100MbpsHalfDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg4, BigEndian).BitIsSet(7); }
            set { }
        }

        [DisplayName("LAP Capable of 10 Mbps Full-Duplex")]
        public bool PaaCapableOf10MbpsFullDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg4, BigEndian).BitIsSet(6); }
            set { }
        }

        [DisplayName("PAA Capable of 10 Mbps Half-Duplex")]
        public bool PaaCapableOf10MbpsHalfDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg4, BigEndian).BitIsSet(5); }
            set { }
        }


        [DisplayName("LPA Capable of 100 Mbps Full-Duplex")]
        public bool LpaCapableOf100MbpsFullDuplex
        {
            // Register 5, same bit layout as register 4 above: bit 8 is 100 Mbps full-duplex down
            // to bit 5 for 10 Mbps half-duplex.
            get { return _rawData[Main].ToUInt16(PhyReg5, BigEndian).BitIsSet(8); }
            set { }
        }

        [DisplayName("LPA Capable of 100 Mbps Half-Duplex")]
        public bool LpaCapableOf100MbpsHalfDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg5, BigEndian).BitIsSet(7); }
            set { }
        }

        [DisplayName("LAP Capable of 10 Mbps Full-Duplex")]
        public bool LpaCapableOf10MbpsFullDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg5, BigEndian).BitIsSet(6); }
            set { }
        }

        [DisplayName("LPA Capable of 10 Mbps Half-Duplex")]
        public bool LpaCapableOf10MbpsHalfDuplex
        {
            get { return _rawData[Main].ToUInt16(PhyReg5, BigEndian).BitIsSet(5); }
            set { }
        }


        [DisplayName("Parallel detection fault status")]
        public bool ParallelDetectionFault
        {
            // Register 6 bits 4 down to 0, each exposed as its own flag.
            get { return _rawData[Main].ToUInt16(PhyReg6, BigEndian).BitIsSet(4); }
            set { }
        }

        [DisplayName("Link Partner Next Page Able Status")]
        public bool LinkPartnerNextPageAble
        {
            get { return _rawData[Main].ToUInt16(PhyReg6, BigEndian).BitIsSet(3); }
            set { }
        }

        [DisplayName("Next Page Able Status")]
        public bool NextPageAble
        {
            get { return _rawData[Main].ToUInt16(PhyReg6, BigEndian).BitIsSet(2); }
            set { }
        }

        [DisplayName("Page Received Status")]
        public bool PageReceived
        {
            get { return _rawData[Main].ToUInt16(PhyReg6, BigEndian).BitIsSet(1); }
            set { }
        }

        [DisplayName("Link Partner Auto-Negotiation Able Status")]
        public bool LinkPartnerAutoNegotiationAble
        {
            get { return _rawData[Main].ToUInt16(PhyReg6, BigEndian).BitIsSet(0); }
            set { }
        }


        [DisplayName("Enable Master-Slave Manual Configuration")]
        public bool EnableMasterSlaveManualConfig
        {
            // Register 9 bit 12; the display names of the next two properties refer to this bit as
            // "9.12".
            get { return _rawData[Main].ToUInt16(PhyReg9, BigEndian).BitIsSet(12); }
            set { }
        }

        [DisplayName("Configure PHY as Master During M-S Negotiation (ignore if 9.12=0)")]
        public bool ConfigurePHYMasterDuringMsNegotiation
        {
            // Register 9 bit 11, labeled as ignored when bit 12 (EnableMasterSlaveManualConfig) is
            // clear; the getter still reports it regardless.
            get { return _rawData[Main].ToUInt16(PhyReg9, BigEndian).BitIsSet(11); }
            set { }
        }

        [DisplayName("Port Type 1=Multiport Device (Master), 0= Sigle-Port Device (Slave) (only valid if 9.12=0)")]
        public bool PortTypeMs
        {
            get { return _rawData[Main].ToUInt16(PhyReg9, BigEndian).BitIsSet(10); }
            set { }
        }

        [DisplayName("PHY is 1000Base-T Full-Duplex Capable")]
        public bool Phy1000BTFullDuplexCapable
        {
            get { return _rawData[Main].ToUInt16(PhyReg9, BigEndian).BitIsSet(9); }
            set { }
        }

        [DisplayName("PHY is 1000Base-T Half-Duplex Capable")]
        public bool Phy1000BTHalfDuplexCapable
        {
            get { return _rawData[Main].ToUInt16(PhyReg9, BigEndian).BitIsSet(8); }
            set { }
        }

        [DisplayName("Master-Slave configuration fault status")]
        public bool MasterSlaveCfgFaultStatus
        {
            // Register 10 bits 15 and 14 are independent flags; ConfigurationResolution reads bit
            // 14 but never bit 15.
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(15); }
            set { }
        }

        [DisplayName("Master-Slave configuration resolution status")]
        public bool MasterSlaveCfgResolution
        {
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(14); }
            set { }
        }


        [DisplayName("Local Receiver Status")]
        public bool LocalReceiverStatus
        {
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(13); }
            set { }
        }

        [DisplayName("Remote Receiver Status")]
        public bool RemoteReceiverStatus
        {
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(12); }
            set { }
        }

        [DisplayName("Link Partner 1000Base-T Full Duplex Capable")]
        public bool Lp1000TFD
        {
            // Reads the same bit as LinkPartner1000BaseTFullDuplexCapable, so the two properties
            // always show the same value; Lp1000THD likewise mirrors
            // LinkPartner1000BaseTHalfDuplexCapable.
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(11); }
            set { }
        }

        [DisplayName("Link Partner 1000Base-T Half Duplex Capable")]
        public bool Lp1000THD
        {
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(10); }
            set { }
        }

        [DisplayName("Idle Error Count")]
        public string IdleErrorCount
        {
            get {
                // Keeps only the low byte of register 10, whose high bits are the flags read by
                // the properties above, so the count ranges 0 to 255.
                ushort IdleErrorMask = 0x00FF;    //0b 0000 0000 1111 1111 = 0x00FF
                // Example: word 0xC00A masked with 0x00FF gives 0x0A, returned as the decimal
                // string "10"; the flag bits 15 and 14 do not leak into the count.
                return (_rawData[Main].ToUInt16(PhyReg10, BigEndian) & IdleErrorMask).ToString();
            }

            set { }
        }


        [DisplayName("RXER Counter")]
        public string RxerCounter
        {
            // The whole 16-bit word at 0x2A is the counter, with no mask, so it ranges 0 to 65535
            // and is returned as a decimal string.
            get { return _rawData[Main].ToUInt16(PhyReg21, BigEndian).ToString(); }
            set { }
        }


        [DisplayName("Jabber Interrupt Enable Status")]
        public bool JabberInterruptEnable
        {
            // Register 27 pairs its two bytes: the enable flags in bits 15 to 8 match the occurred
            // flags in bits 7 to 0 in the same order, so bit n + 8 enables the event that bit n
            // reports (for example 15 and 7 for jabber, 8 and 0 for link up).
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(15); }
            set { }
        }

        [DisplayName("Receive Error Interrupt Enable Status")]
        public bool ReceiveErrorInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(14); }
            set { }
        }

        [DisplayName("Page Received Interrupt Enable Status")]
        public bool PageReceivedInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(13); }
            set { }
        }

        [DisplayName("Parallel Detect Fault Interrupt Enable Status")]
        public bool ParallelDetectFaultInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(12); }
            set { }
        }

        [DisplayName("Link Partner Ack Interrupt Enable Status")]
        public bool LinkPartnerAckInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(11); }
            set { }
        }

        [DisplayName("Link Down Interrupt Enable Status")]
        public bool LinkDownInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(10); }
            set { }
        }

        [DisplayName("Remote Fault Interrupt Enable Status")]
        public bool RemoteFaultInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(9); }
            set { }
        }

        [DisplayName("Link Up Interrupt Enable Status")]
        public bool LinkUpInterruptEnable
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(8); }
            set { }
        }

        [DisplayName("Jabber Occurred Status")]
        public bool JabberOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(7); }
            set { }
        }

        [DisplayName("Receive Error Occurred Status")]
        public bool ReceiveErrorOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(6); }
            set { }
        }

        [DisplayName("Page Receive Occurred Status")]
        public bool PageReceiveOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(5); }
            set { }
        }

        [DisplayName("Parallel Detect Fault Occurred Status")]
        public bool ParallelDetectFaultOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(4); }
            set { }
        }

        [DisplayName("Link Partner Ack Occurred Status")]
        public bool LinkPartnerAckOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(3); }
            set { }
        }

        [DisplayName("Link Down Occurred Status")]
        public bool LinkDownOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(2); }
            set { }
        }

        [DisplayName("Remote Fault Occurred Status")]
        public bool RemoteFaultOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(1); }
            set { }
        }

        [DisplayName("Link Up Occurred Status")]
        public bool LinkUpOccurred
        {
            get { return _rawData[Main].ToUInt16(PhyReg27, BigEndian).BitIsSet(0); }
            set { }
        }

        [DisplayName("MDI Set Status")]
        public bool MdiSetStatus
        {
            // Register 28 decodes only bits 7, 6 and 0; its other bits are not exposed.
            get { return _rawData[Main].ToUInt16(PhyReg28, BigEndian).BitIsSet(7); }
            set { }
        }

        [DisplayName("Swapoff / Crossover Status")]
        public bool SwapoffCrossover
        {
            get { return _rawData[Main].ToUInt16(PhyReg28, BigEndian).BitIsSet(6); }
            set { }
        }

        [DisplayName("PCS Loopback Status")]
        public bool PcsLoopback
        {
            get { return _rawData[Main].ToUInt16(PhyReg28, BigEndian).BitIsSet(0); }
            set { }
        }


        [DisplayName("Enable Jabber")]
        public bool EnableJabber
        {
            // Register 31 bit 9; bits 6 to 0 below are the status flags that LinkSpeed and
            // DuplexMode also read.
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(9); }
            set { }
        }

        [DisplayName("Final Speed Status 1000Base-T")]
        public bool FinalSpeedStatus1000BaseT
        {
            // Bits 6, 5 and 4 are the same bits that LinkSpeed tests with the masks 0x0040, 0x0020
            // and 0x0010.
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(6); }
            set { }
        }

        [DisplayName("Final Speed Status 100Base-T")]
        public bool FinalSpeedStatus100BaseT
        {
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(5); }
            set { }
        }

        [DisplayName("Final Speed Status 10Base-T")]
        public bool FinalSpeedStatus10BaseT
        {
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(4); }
            set { }
        }

        [DisplayName("Chip Dupplex Status")]
        public bool ChipDupplexStatus
        {
            // Register 31 bit 3, the same bit DuplexMode turns into an enum value.
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(3); }
            set { }
        }

        [DisplayName("Master/Slave Status 1000Base-T")]
        public bool MasterSlaveStatus1000BaseT
        {
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(2); }
            set { }
        }

        [DisplayName("Software Reset Status")]
        public bool SoftwareResetStatus
        {
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(1); }
            set { }
        }

        [DisplayName("Link Status Check Fail")]
        public bool LinkStatusCheckFail
        {
            // Register 31 bit 0; when set, LinkSpeed reports LinkDisconnected whatever the speed
            // bits say.
            get { return _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(0); }
            set { }
        }

        #endregion

        #region Derived Ethernet PHY Fields
        [DisplayName("Configuration Resolution")]
        public EthernetConfigurationResolution ConfigurationResolution
        {
            get
            {
                // Same bit as MasterSlaveCfgResolution: set maps to Master, clear maps to Slave,
                // and the fault flag in bit 15 does not change the result.
                var isMaster = _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(14);
                return !isMaster 
                    ? EthernetConfigurationResolution.Slave 
                    : EthernetConfigurationResolution.Master;
            }
            set { }
        }


        [DisplayName("Link Partner 1000BaseT Full Duplex Capable")]
        public bool LinkPartner1000BaseTFullDuplexCapable
        {
            // Duplicates Lp1000TFD and Lp1000THD (register 10 bits 11 and 10) under different
            // display names.
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(11); }
            set { }
        }

        [DisplayName("Link Partner 1000BaseT Half Duplex Capable")]
        public bool LinkPartner1000BaseTHalfDuplexCapable
        {
            get { return _rawData[Main].ToUInt16(PhyReg10, BigEndian).BitIsSet(10); }
            set { }
        }


        [DisplayName("Link Speed")]
        public EthernetLinkSpeed LinkSpeed
        {
            get
            {
                // linkStatus is true when bit 0 is clear, so linkDisconnected is true exactly when
                // bit 0 is set.
                var linkStatus      = !_rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(0);
                var linkDisconnected= !linkStatus;

                // A third read of register 31 from the same buffer, kept as a word so the speed
                // bits can be masked below.
                ushort SpeedValue = _rawData[Main].ToUInt16(PhyReg31, BigEndian);
                           
                // The disconnect check comes first, so a set bit 0 overrides every speed bit.
                if (linkDisconnected)
                {
                    return EthernetLinkSpeed.LinkDisconnected;
                }
                // Speed bits are tested from fastest to slowest, so if several are set the highest
                // wins; for example 0x0060 gives Link1000BaseT, 0x0030 gives Link100BaseT, and
                // 0x0041 gives LinkDisconnected because bit 0 was checked first.
                if ( (SpeedValue & 0x0040) != 0)
                {
                    return EthernetLinkSpeed.Link1000BaseT;
                }
                if ((SpeedValue & 0x0020) != 0)
                {
                    return EthernetLinkSpeed.Link100BaseT;
                }
                if ((SpeedValue & 0x0010) != 0)
                {
                    return EthernetLinkSpeed.Link10BaseT;
                }
                // Reached when bit 0 is clear but none of bits 6, 5 or 4 is set, as with word
                // 0x0000; this also reports LinkDisconnected.
                return EthernetLinkSpeed.LinkDisconnected;
            }
            set { }

        }

        [DisplayName("Duplex Mode")]
        public EthernetDuplexMode DuplexMode
        {
            get
            {
                // Register 31 bit 3 set gives FullDuplex and clear gives HalfDuplex; register 0
                // bit 8 (DuplexModeStatus) is not consulted.
                var isFullDuplex = _rawData[Main].ToUInt16(PhyReg31, BigEndian).BitIsSet(3);
                return !isFullDuplex 
                    ? EthernetDuplexMode.HalfDuplex 
                    : EthernetDuplexMode.FullDuplex;
            }
            set { }
        }
        #endregion

        #endregion
        public override string ToString()
        {
            // Runs the LinkSpeed getter, so it needs a filled buffer like every other property,
            // and appends whatever text Description() returns for the resulting enum value.
            return Name + ": " + LinkSpeed.Description();
        }
    }

}
