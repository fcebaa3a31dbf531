using System;
using System.IO;
using System.Linq;
using System.Net;
using Calvero.Model907.Diagnostics.UI.WPF.Common.DataAccess;
using Xunit;

namespace Calvero.Tests
{
    public class Model907UiTests
    {
        [Fact]
        public void DiagCardConfigRepositoryLoadsAddsAndRemovesThroughTheXmlFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                // With both flags set, each AddConfig and RemoveConfig writes the file at once.
                var repository = new DiagCardConfigRepository(path) { SaveRepositoryOnConfigAddition = true, SaveRepositoryOnConfigRemoval = true };
                Assert.Empty(repository.DiagCardConfigs);

                repository.AddConfig(new DiagCardConfig("Rack 1", IPAddress.Parse("10.0.0.5"), 250, 1500, false));
                repository.AddConfig(new DiagCardConfig("Rack 2", IPAddress.Parse("10.0.0.6"), 500, 2000, true));

                // A second repository over the same path shows what actually reached the file.
                var loaded = new DiagCardConfigRepository(path).DiagCardConfigs.ToList();
                Assert.Equal(new[] { "Rack 1", "Rack 2" }, loaded.Select(c => c.Description));
                Assert.Equal("10.0.0.6", loaded[1].IP);
                Assert.Equal(500, loaded[1].DataRefreshInterval);
                Assert.Equal(2000, loaded[1].Timeout);
                Assert.Equal(new[] { false, true }, loaded.Select(c => c.AutoConnectEnabled));

                // Changing a held config is written to the file by SaveConfigs.
                repository.DiagCardConfigs.Last().IP = "10.0.0.7";
                repository.SaveConfigs();
                Assert.Equal("10.0.0.7", new DiagCardConfigRepository(path).DiagCardConfigs.Last().IP);

                repository.RemoveConfig(repository.DiagCardConfigs.First());
                Assert.Equal(new[] { "Rack 2" }, new DiagCardConfigRepository(path).DiagCardConfigs.Select(c => c.Description));

                // Without the save flags, AddConfig leaves the file unchanged, so it still holds
                // one config.
                var unsaved = new DiagCardConfigRepository(path);
                unsaved.AddConfig(new DiagCardConfig("Rack 3", IPAddress.Loopback, 100, 100, false));
                Assert.Single(new DiagCardConfigRepository(path).DiagCardConfigs);
            }
            finally
            {
                // File.Delete does not throw when the file is absent.
                File.Delete(path);
            }
        }
    }
}
