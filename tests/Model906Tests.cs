using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Calvero.Model906.Diagnostics;
using Calvero.Model906.Diagnostics.Models;
using Calvero.Utilities;
using Model906Card;
using Xunit;

namespace Calvero.Tests
{
    using Model906 = Calvero.Model906.Diagnostics.Model906;

    public class Model906Tests : IDisposable
    {
        private readonly Model906CardServer _card = new Model906CardServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registers.txt"));
        private readonly Model906 _model;
        private readonly AutoResetEvent _refreshed = new AutoResetEvent(false);

        public Model906Tests()
        {
            _card.Start(0);
            _model = new Model906(IPAddress.Loopback, _card.Port, 1000, 20);
            _model.TagDataRefreshed += (s, e) => _refreshed.Set();
            _model.ModbusController.StartDataRefresh();
            Refresh();
        }

        public void Dispose()
        {
            _model.ModbusController.StopDataRefresh();
            _card.Stop();
        }

        /// <summary>Waits for a whole poll that starts after this call.</summary>
        private void Refresh()
        {
            _refreshed.Reset();
            Assert.True(_refreshed.WaitOne(5000));
            _refreshed.Reset();
            Assert.True(_refreshed.WaitOne(5000));
        }

        [Fact]
        public void RefreshDecodesTheCardData()
        {
            Assert.Equal("Board Info", _model.BoardInfo.Description);
            Assert.Equal("906-0001234L", _model.BoardInfo.SerialNumberL);
            Assert.Equal("906-1000-02", _model.BoardInfo.AssemblyNumberR);
            Assert.Equal(0x12, _model.BoardInfo.FirmwareRevision);
            Assert.Equal(7, _model.BoardInfo.FpgaRevisionR);
            Assert.Equal(ResetCause.Watchdog, _model.BoardInfo.CauseOfLastMicroprocessorResetR);

            var sfp = _model.Sfps[0];
            Assert.Equal("CALVERO OPTICS", sfp.VendorName);
            Assert.Equal("A1", sfp.VendorRevision);
            Assert.Equal(1310, sfp.Wavelength);
            Assert.Equal(35.5, sfp.Temperature);
            Assert.Equal(3.3, sfp.Voltage, 6);
            Assert.Equal(6.0, sfp.TxBias, 6);
            Assert.Equal(0.3, sfp.RxPower, 6);
            Assert.Equal(41.25, _model.Sfps[1].Temperature);

            Assert.Equal(10000u, _model.LinkStatus.TxPacketsCh1L);
            Assert.True(_model.LinkStatus.CanActivityR);
            Assert.Equal(1, _model.SwitchInfo.ControlStatus);
            Assert.Equal(3.302, _model.AdcStatus.Voltage3_3VL, 6);
            Assert.Equal(500, _model.CardStatus.CanBaudSetL);
            Assert.Equal(2, _model.CardStatus.CanErrorR);
            Assert.Equal(1, _model.FirmwareStatus.StatusR);
            Assert.False(_model.SfpStatus.Sfp1Disabled);
            Assert.Equal(1u, _model.LinkCounterInfoExtended.Rem_OpticalLinkLossCountFpga.Count);
            Assert.Equal(5u, _model.LinkCounterInfoExtended.Loc_Phy0_UnlinkCounter.Count);
            Assert.Equal(0xAAu, _model.LinkCounterInfoExtended.Loc_Reset_Stat.Count);
        }

        [Fact]
        public void SfpAndModeControlSetAndClearTheBitsOf40002()
        {
            Assert.True(_model.SfpDisable(Model906.SfpIdent.SFP2));
            Assert.Equal(2, _card[40002]);
            Refresh();
            Assert.True(_model.SfpStatus.Sfp2Disabled);

            Assert.True(_model.RedundantMode());
            Assert.Equal(3, _card[40002]);
            Refresh();
            Assert.True(_model.SfpEnable(Model906.SfpIdent.SFP2));
            Assert.Equal(1, _card[40002]);
            Refresh();
            Assert.True(_model.NormalMode());
            Assert.Equal(0, _card[40002]);
        }

        [Fact]
        public void LinkSpeedForceWritesTheCopperPortBitsOf40175()
        {
            Assert.True(_model.EnableLinkSpeedForce(Model906.CopperPortIdent.Cu4, EthernetLinkSpeed.Link1000BaseT));
            Assert.Equal(0x0088, _card[40175]);
            Refresh();
            Assert.True(_model.EnableLinkSpeedForce(Model906.CopperPortIdent.Cu2, EthernetLinkSpeed.Link1000BaseT));
            Assert.Equal(0x00AA, _card[40175]);
            Refresh();
            Assert.True(_model.DisableLinkSpeedForce(Model906.CopperPortIdent.Cu4));
            Assert.Equal(0x00A2, _card[40175]);
            Assert.Throws<ArgumentOutOfRangeException>(() => _model.EnableLinkSpeedForce(Model906.CopperPortIdent.Cu5, EthernetLinkSpeed.Link100BaseT));
            Assert.Throws<ArgumentOutOfRangeException>(() => _model.DisableLinkSpeedForce(Model906.CopperPortIdent.Cu5));
            Assert.Equal(0x00A2, _card[40175]);
        }

        [Fact]
        public void SwitchTriggersAndRegisterAssignWrite40175To40181()
        {
            Assert.True(_model.TriggerSwitchBootFromEeprom());
            Assert.Equal(0x0002, _card[40175]);
            Refresh();
            Assert.True(_model.TriggerSwitchWriteToEeprom());
            Assert.Equal(0x0003, _card[40175]);

            Assert.True(_model.AssignSwAConfig("1A3", "5F"));
            Assert.Equal(new ushort[] { 0xA3, 0x5F, 0x01 }, new[] { _card[40176], _card[40177], _card[40178] });

            Assert.True(_model.AssignIndividualSwBConfig("12", "34"));
            Assert.Equal(0x12, _card[40179]);
            Assert.Equal(0x34, _card[40180]);
            Assert.True(_card[40181].BitIsSet(2));
            Assert.Throws<FormatException>(() => _model.AssignSwAConfig("XY", "00"));
        }

        [Fact]
        public void SwitchConfigurationGoesToAFileAndBackToTheCard()
        {
            var path = Path.GetTempFileName();
            try
            {
                _card[40262 + 120] = 0x5A;
                Assert.True(_model.TriggerSwitchConfig(40178, 1));
                Assert.Equal(0x0002, _card[40178]);

                var stream = _model.BlockReadMbData(40262, 121);
                _model.WriteStreamFile(stream, path);
                var lines = File.ReadAllLines(path);
                Assert.Equal(121, lines.Length);
                Assert.Equal("00,11", lines[0]);
                Assert.Equal("78,5A", lines.Last());

                Assert.True(_model.WriteNewSwitchConfig(path, 1));
                Assert.Equal(0x78, _card[40179]);
                Assert.Equal(0x5A, _card[40180]);
                Assert.Equal(0x0001, _card[40181]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
