using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Calvero.Model906.Diagnostics.UI.WPF.Common.DataAccess;
using Calvero.Model906.Diagnostics.UI.WPF.Common.ViewModels;
using Calvero.Utilities;
using Model906Card;
using Xunit;

namespace Calvero.Tests
{
    using Model906 = Calvero.Model906.Diagnostics.Model906;

    public class Model906UiTests
    {
        [Fact]
        public void ConfigRepositoryLoadsAddsAndRemovesThroughTheXmlFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var repository = new Model906ConfigRepository(path) { SaveRepositoryOnConfigAddition = true, SaveRepositoryOnConfigRemoval = true };
                Assert.Empty(repository.Configs);

                repository.AddConfig(new Model906Config("Rack 1", IPAddress.Parse("10.0.0.5"), 250, 1500));
                repository.AddConfig(new Model906Config("Rack 2", IPAddress.Parse("10.0.0.6"), 500, 2000));

                var loaded = new Model906ConfigRepository(path).Configs.ToList();
                Assert.Equal(new[] { "Rack 1", "Rack 2" }, loaded.Select(c => c.Description));
                Assert.Equal("10.0.0.6", loaded[1].IP);
                Assert.Equal(500, loaded[1].DataRefreshInterval);
                Assert.Equal(2000, loaded[1].Timeout);

                repository.RemoveConfig(repository.Configs.First());
                Assert.Equal(new[] { "Rack 2" }, new Model906ConfigRepository(path).Configs.Select(c => c.Description));

                var unsaved = new Model906ConfigRepository(path);
                unsaved.AddConfig(new Model906Config("Rack 3", IPAddress.Loopback, 100, 100));
                Assert.Single(new Model906ConfigRepository(path).Configs);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CardCommandsReachTheCardAndCloseAsksToBeClosed()
        {
            var card = new Model906CardServer(null);
            card.Start(0);
            var vm = new Model906ViewModel(new Model906(IPAddress.Loopback, card.Port, 1000, 20)) { Description = "Rack 1" };
            var refreshed = new AutoResetEvent(false);
            vm.Card.TagDataRefreshed += (s, e) => refreshed.Set();
            try
            {
                vm.StartDataRefreshCommand.Execute(null);
                Assert.True(refreshed.WaitOne(5000));

                vm.SfpDisableCommand.Execute("SFP2");
                Assert.Equal(2, card[40002]);
                vm.SwitchRegisterNumber = "1F";
                vm.SwitchRegisterData = "C3";
                vm.AssignSwBConfigCommand.Execute(null);
                Assert.Equal(new ushort[] { 0x1F, 0xC3, 0x01 }, new[] { card[40179], card[40180], card[40181] });
                Assert.Equal(new[] { EthernetLinkSpeed.Link100BaseT, EthernetLinkSpeed.Link1000BaseT, EthernetLinkSpeed.Link2500BaseT }, vm.LinkSpeeds);
                vm.SelectedCopperPort = Model906.CopperPortIdent.Cu4;
                vm.SelectedLinkSpeed = vm.LinkSpeeds[2];
                vm.EnableLinkSpeedForceCommand.Execute(null);
                Assert.Equal(0x0108, card[40175]);

                vm.StopDataRefreshCommand.Execute(null);
                Assert.False(vm.Card.ModbusController.StopDataRefresh());

                object closing = null;
                vm.RequestClose += (s, e) => closing = s;
                vm.CloseCommand.Execute(null);
                Assert.Same(vm, closing);
            }
            finally
            {
                vm.Card.ModbusController.StopDataRefresh();
                card.Stop();
            }
        }
    }
}
