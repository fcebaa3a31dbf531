/*
 * Provides the shared fixture that starts a card server loaded from stack.txt and builds a
 * Model907 against it, plus tests of connection, onboard readings, saved configurations, recovery
 * when no card answers, and the TCP transfer layer. Discover and Refresh turn the model's events
 * into blocking waits, so assertions run only after a complete poll. Dispose closes the model
 * before stopping the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Calvero.Model907.Diagnostics;
using Calvero.Model907.Diagnostics.Communications;
using Calvero.Model907.Diagnostics.Models;
using Model907Card;
using Xunit;

namespace Calvero.Tests
{
    using Model907 = Calvero.Model907.Diagnostics.Model907;

    /// <summary>
    /// A Model907 as the UI creates it, against the 907 card stand-in loaded from stack.txt.
    /// </summary>
    public abstract class Model907Stack : IDisposable
    {
        /// <summary>
        /// xUnit creates a class instance per test, so each test gets its own server and card
        /// memory.
        /// </summary>
        protected readonly Model907CardServer Card = new Model907CardServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stack.txt"));
        protected Model907 Model;
        /// <summary>
        /// Each Set releases a single wait, so a pass counts only once.
        /// </summary>
        private readonly AutoResetEvent _refreshed = new AutoResetEvent(false);
        /// <summary>
        /// Stays set once signalled, even after Model is replaced by a later Create.
        /// </summary>
        private readonly ManualResetEvent _stackDetermined = new ManualResetEvent(false);

        protected Model907Stack()
        {
            // Started on port 0; Create then connects to whatever Card.Port reports.
            Card.Start(0);
            Model = Create(Card.Port);
        }

        public virtual void Dispose()
        {
            // The model is closed first, so it stops using the server before the server stops.
            Model.ResetConnection();
            Card.Stop();
        }

        protected Model907 Create(int port)
        {
            var model = new Model907(IPAddress.Loopback, port, 300);
            model.AllDataRefreshComplete += (s, e) => _refreshed.Set();
            model.StackConfigDetermined += (s, e) => _stackDetermined.Set();
            return model;
        }

        /// <summary>Starts the refresh and waits for the stack and one whole pass after it.</summary>
        protected void Discover()
        {
            Model.StartDataRefresh();
            // Because this event is never reset, a second Discover on the same fixture passes this
            // wait at once and relies on Refresh alone.
            Assert.True(_stackDetermined.WaitOne(15000));
            Refresh();
        }

        /// <summary>Waits for a whole pass that starts after this call.</summary>
        protected void Refresh()
        {
            // The first completion may belong to a pass already running when Refresh was called.
            // Only the second wait, after a fresh Reset, covers a pass that began afterwards.
            _refreshed.Reset();
            Assert.True(_refreshed.WaitOne(10000));
            _refreshed.Reset();
            Assert.True(_refreshed.WaitOne(10000));
        }
    }

    public class Model907Tests : Model907Stack
    {
        [Fact]
        public void ConnectDiscoversTheStackAndKeepsRefreshingUntilStopped()
        {
            // The handlers are attached before Discover so the connect event isn't missed.
            var connected = false;
            var disconnected = false;
            Model.CommsConnected += (s, e) => connected = true;
            Model.CommsDisconnected += (s, e) => disconnected = true;
            Discover();

            Assert.True(connected);
            Assert.True(Model.IsStackConfigDetermined);
            // Single fails unless the stack has exactly one master card on each link side.
            var console = Model.DiagMasterCards.Single(c => c.LinkSide == LinkSide.Console);
            var remote = Model.DiagMasterCards.Single(c => c.LinkSide == LinkSide.Remote);
            Assert.IsType<Fpga907E2>(console.Fpga);
            Assert.Equal("B2", console.Fpga.Version);
            Assert.Equal("E20001234", ((Fpga907E2)console.Fpga).SerialNumber);
            Assert.IsType<Fpga907E3>(remote.Fpga);
            Assert.True(console.SfpDetected && remote.SfpDetected);
            Assert.Equal("CALVERO OPTICS  ", console.Sfp.VendorName);

            var slave = Model.DiagSlaveCards.Single(c => c.FpgaDetected);
            Assert.Equal("Media Converter 1", slave.Description);
            Assert.IsType<Fpga907Serial>(slave.Fpga);
            Assert.IsType<SfpGbe>(slave.Sfp);
            Assert.True(Model.DiagFlexCards.Single(c => c.CardConfiguration == 0).SfpDetected);
            Assert.IsType<Fpga907QuadGigabitEthernet>(Model.DiagExpansionCards.Single(c => c.FpgaDetected).Fpga);
            // the console aux flex card found a copper SFP, so the console FPGA reads aux line 1 from 0xAC
            Assert.Equal(0xAC, Card.Device(0x28)[0xE3]);

            Model.StopDataRefresh();
            // The 500 ms lets any pass still in flight finish before passes are counted.
            Thread.Sleep(500);
            var passes = 0;
            Model.AllDataRefreshComplete += (s, e) => passes++;
            Thread.Sleep(700);
            Assert.Equal(0, passes);
            Assert.False(Model.IsAutoDataRefreshEnabled);

            Model.ResetConnection();
            Assert.True(disconnected);
        }

        [Fact]
        public void OnboardDataShowsTheCardsReadings()
        {
            Discover();
            var onboard = Model.DiagCardOnboardData;

            Assert.Equal("26", onboard.FirmwareVersion);
            Assert.Equal("DIAG907000321", onboard.SerialNumber);
            Assert.Equal("20240612", onboard.DateCode);
            Assert.Equal("9070003", onboard.AssemblyNumber);
            Assert.Equal("PCB907R2", onboard.PcbNumber);
            Assert.Equal(1.2, onboard.AnalogReadings.Voltage12.Measured);
            Assert.Equal(3.3, onboard.AnalogReadings.Voltage33.Measured);
            Assert.Equal(IPAddress.Parse("192.168.0.100"), onboard.NetworkConfig.IP);
            Assert.Equal(IPAddress.Parse("255.255.255.0"), onboard.NetworkConfig.SubnetMask);
            Assert.Equal(IPAddress.Parse("192.168.0.1"), onboard.NetworkConfig.Gateway);
            // LED configs are indexed by group, then by position within the group.
            var led = onboard.LedConfigs[LedGroup.Header][3];
            Assert.Equal(0x10, led.I2CAddress);
            Assert.Equal(0x10, led.I2CRegNum);
            Assert.Equal("Connected", onboard.FosReadings.FosStatus);
            Assert.Equal("Auto (DIAG-E Control)", onboard.FosReadings.FosMode);
            Assert.True(onboard.FosReadings.FosF1Selected);
            Assert.Equal("3", onboard.FosReadings.FosCounter);
            Assert.Equal("22", onboard.SystemConfiguration);
            Assert.Equal("400", onboard.I2cSpeed);
        }

        [Fact]
        public void SavedConfigurationsReachTheCardAndAreReadBack()
        {
            Discover();
            var onboard = Model.DiagCardOnboardData;

            onboard.NetworkConfig.IP = IPAddress.Parse("10.1.2.3");
            onboard.NetworkConfig.Gateway = IPAddress.Parse("10.1.2.1");
            Assert.True(onboard.SaveNetworkConfig());
            // The IP occupies bytes 0-3 of the card's network block and the gateway bytes 8-11.
            Assert.Equal(new byte[] { 10, 1, 2, 3 }, Card.NetworkConfig.Take(4));
            Assert.Equal(new byte[] { 10, 1, 2, 1 }, Card.NetworkConfig.Skip(8).Take(4));

            var led = onboard.LedConfigs[LedGroup.Onboard][2];
            led.I2CAddress = 0x30;
            led.ComparisonValue = 0x1234;
            Assert.True(onboard.SaveLedConfigs());
            // The address is byte 0, and the comparison value 0x1234 is stored little endian in
            // bytes 5-6.
            Assert.Equal(new byte[] { 0x30, 0x00, 0x00, 0x00, 0x00, 0x34, 0x12 }, Card.LedConfig(0, 2));

            onboard.FosReadings.FosAuto = false;
            onboard.FosReadings.FosForceF2 = true;
            Assert.True(onboard.SaveFosConfig());
            Assert.Equal(0x04, Card.FosConfig);

            // The strings are read as hex, as the assert shows: device 0x56, register 0x17, "7302"
            // split into 0x73 and 0x02, and value 0x14.
            onboard.SystemConfig.I2CAddress = "56";
            onboard.SystemConfig.StartByteIndex = "17";
            onboard.SystemConfig.MuxNumAddressCtrl = "7302";
            onboard.SystemConfig.DataToWrite = "14";
            Assert.True(onboard.SaveSystemConfig());
            Assert.Equal(0x14, Card.MuxDevice(0x56, 0x73, 0x02)[0x17]);

            // Changing the card's own copies proves the values after Refresh were read back, not
            // kept from the edits above.
            Card.NetworkConfig[3] = 4;
            Card.LedConfig(0, 2)[1] = 0x21;
            Refresh();
            Assert.Equal(IPAddress.Parse("10.1.2.4"), onboard.NetworkConfig.IP);
            Assert.Equal(0x21, onboard.LedConfigs[LedGroup.Onboard][2].I2CRegNum);
            Assert.True(onboard.FosReadings.FosF2Selected);
            Assert.False(onboard.FosReadings.FosF1Selected);

            // the system configuration is read once per connection of a Model907
            Model.ResetConnection();
            // Model is reassigned so that Dispose resets the new connection.
            Model = Create(Card.Port);
            Discover();
            Assert.Equal("20", Model.DiagCardOnboardData.SystemConfiguration);
        }

        [Fact]
        public void WithNoCardListeningRefreshReportsErrorsUntilTheCardStarts()
        {
            Model.ResetConnection();
            Card.Stop();
            // A listener on port 0 finds a free port, and stopping it leaves that port with nobody
            // listening.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var errors = new ManualResetEvent(false);
            Model = Create(port);
            Model.CommsError += (s, e) => errors.Set();
            Model.StartDataRefresh();
            Assert.True(errors.WaitOne(5000));
            Assert.False(Model.IsStackConfigDetermined);

            // The card starts on the same port, and Discover succeeds without restarting the
            // model's refresh.
            Card.Start(port);
            Discover();
            Assert.IsType<Fpga907E2>(Model.DiagMasterCards[0].Fpga);
        }
    }

    public class TcpCommunicationsTests
    {
        [Fact]
        public void AReplyInTwoPartsIsReadWholeAndADeniedSendLeavesTheRunningTransfer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var secondPart = new ManualResetEvent(false);
            var device = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    // Reads the 2-byte command, then replies in two parts separated by the wait.
                    stream.Read(new byte[2], 0, 2);
                    stream.Write(new byte[] { 1, 2 }, 0, 2);
                    secondPart.WaitOne(5000);
                    stream.Write(new byte[] { 3, 4 }, 0, 2);
                    // This read blocks until the client sends or closes, which keeps the
                    // connection open for the whole test.
                    stream.Read(new byte[1], 0, 1);
                }
            });
            var comms = new TcpCommunications(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, 1000);
            var completed = 0;
            comms.TransferComplete += (s, e) => completed++;
            Assert.True(comms.OpenCommunications());

            var response = new byte[4];
            // Runs in the background so the second send can be tried while this transfer waits for
            // its second part.
            var first = Task.Run(() => comms.SendCommand(new byte[] { 9, 9 }, ref response));
            SpinWait.SpinUntil(() => comms.TransferInProgress, 5000);
            var denied = new byte[4];
            // Refused while the first transfer is running. It returns false, leaves
            // TransferInProgress set, and raises no TransferComplete.
            Assert.False(comms.SendCommand(new byte[] { 8, 8 }, ref denied));
            Assert.True(comms.TransferInProgress);
            Assert.Equal(0, completed);

            secondPart.Set();
            Assert.True(first.Result);
            // Worked: the two 2-byte writes 1, 2 and 3, 4 arrive as a single 4-byte response.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, response);
            Assert.Equal(1, completed);
            comms.CloseCommunications();
            device.Wait(5000);
            listener.Stop();
        }
    }
}
