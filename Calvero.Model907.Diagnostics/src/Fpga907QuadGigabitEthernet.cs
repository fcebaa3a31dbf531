using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Model for the quad gigabit Ethernet card, decoding the same 0x100-byte "Main" image. The
    /// identity, link, SFP and switch bytes sit at the same offsets as on Fpga907Plus.
    /// </summary>
    [Serializable]
    public class Fpga907QuadGigabitEthernet : FormattedData, IFpga
    {
        #region Global Variables and Constructor
        // ********************************** PUBLIC CONSTANTS ************************************
        public const int RawDataLengthMain = 0x100;

        // ********************************** PRIVATE CONSTANTS ************************************
        private const string Main = "Main";
        private const int NumCopperPorts = 4;

        private readonly List<EthernetCopperPort> _portStatus = new List<EthernetCopperPort>(NumCopperPorts)
        {
            new EthernetCopperPort("Port 0"),
            new EthernetCopperPort("Port 1"),
            new EthernetCopperPort("Port 2"),
            new EthernetCopperPort("Port 3")
        };

        public Fpga907QuadGigabitEthernet() : base(RawDataConfigs)
        {
        }

        // ********************************** PUBLIC PROPERTIES ************************************
        // This property was create to hold the parameters of the fpga in an agnostic fashion. The I2CDeviceConfig will not know the fpga type or internal
        // makeup that it's representing so this should allow to partition the underlying data in a more flexible way and expose it to the app.
        // rawData["Spi"][0-3] would represent the SPI transaction of the fpga if it had one.
        // rawData["I2c"][0-13] would represent the data from an I2C read transaction.
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };


        // In an FPGA Type and an ID value are returned. This tells what kind of FPGA or ASIC and rev of that part number is returned.
        // This is a modified read only version of the ID command.
        [DisplayName("ID")]
        public FpgaId Id
        {
            get
            {
                if ( ! Enum.IsDefined(typeof(FpgaId), (int) this._rawData[Main][0]))
                {
                    return FpgaId.Unknown;
                }
                return (FpgaId) this._rawData[Main][0];
            }
            set
            {
            }
        }

        // The bits in the FPGA status MSB register indicate the FW version of the FPGA.
        public string Version
        {
            get
            {
                // Always reads the card-info fields from the register image. There is no A1
                // redirect to an I2C device here.
                return string.Format("{0:X2}", this._rawData[Main][2]).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        public string SerialNumber
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 0x50, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        public string DateCode
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 0x60, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        public string AssemblyNumber
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 0x70, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        public string PcbNumber
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 0x80, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }
        public Func<byte, byte[], bool> WriteData { get; set; }

        // Tell what the external switches are set to. This list is buildable, so start off small and add more items as required.
        // This is a modified  version of the read only ACTIVE SWITCH SETTINGS command that now returns this FPGA revision only.
        [DisplayName("Active Switch Settings")]
        public ushort ActiveSwitchSettings
        {
            get
            {
                return (ushort)this._rawData[Main][3];
            }
            set
            {
            }
        }

        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            get 
            { 
                return ! this._rawData[Main][6].BitIsSet(0);
            }
            set
            {
            }
        }

        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            get 
            { 
                return this._rawData[Main][8].BitIsSet(0);
            }
            set
            {
            }
        }

        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get
            {
                return this._rawData[Main][8].BitIsSet(1);
            }
            set
            {
            }
        }

        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get 
            { 
                return this._rawData[Main][8].BitIsSet(2);
            }
            set
            {
            }
        }

        [DisplayName("DIP Switch 2 Status")]
        public byte DipSwitch2Status
        {
            get
            {
                // Only the low nibble of byte 9 is exposed.
                return (byte)(this._rawData[Main][9] & 0x0F);
            }
            set
            {
            }
        }

        public ReadOnlyCollection<EthernetCopperPort> PortStatus
        {
            get
            {

                // In byte 10, bit i and bit i+4 together give the speed of port i.
                var status = this._rawData[Main][10];
                    for (var i = 0; i < NumCopperPorts; i++)
                        {
                            var speed1000 = status.BitIsSet(i);
                            var speed100 = status.BitIsSet(i + 4);

                            EthernetLinkSpeed linkSpeed;
                            // Mapping of the (100 bit, 1000 bit) pair: (1,0) is 10BASE-T, (0,0) is
                            // 100BASE-T, (0,1) is 1000BASE-T, and (1,1) is disconnected. For
                            // example, 0x12 puts port 0 at 10 Mbit, port 1 at gigabit, and ports 2
                            // and 3 at 100 Mbit.
                            if ( speed100 && ! speed1000)
                            {
                                linkSpeed = EthernetLinkSpeed.Link10BaseT;
                            } 
                            else if ( ! speed100 && ! speed1000)
                            {
                                linkSpeed = EthernetLinkSpeed.Link100BaseT;
                            } 
                            else if ( ! speed100 && speed1000)
                            {
                                linkSpeed = EthernetLinkSpeed.Link1000BaseT;
                            }
                            else // speed100 && speed1000
                            {
                                linkSpeed = EthernetLinkSpeed.LinkDisconnected;
                            }

                            this._portStatus[i].LinkSpeed = linkSpeed;
                        }
                    return this._portStatus.AsReadOnly();
            }
            set
            {
            }
        }
        #endregion
    }
}
