using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Calvero.Communications.Modbus;
using Model906Card;
using Xunit;

namespace Calvero.Tests
{
    public class ModbusControllerTests : IDisposable
    {
        private readonly Model906CardServer _card = new Model906CardServer(null);
        private readonly ModbusController _controller;

        public ModbusControllerTests()
        {
            _card.Start(0);
            _controller = new ModbusController(IPAddress.Loopback, _card.Port, 1000, 50);
        }

        public void Dispose()
        {
            _controller.StopDataRefresh();
            _card.Stop();
        }

        [Fact]
        public void PollingFillsTagsIncludingBlocksOfMoreThan100Registers()
        {
            for (var i = 0; i < 250; i++) _card[40101 + i] = (ushort)(1000 + i);
            _card[40003] = 0xBEEF;
            var block = Enumerable.Range(0, 250).Select(i => (ITag)new ModbusTag((ushort)(40101 + i), MBRegType.Holding)).ToList();
            var single = new ModbusTag(40003, MBRegType.Holding);
            _controller.TagGroups = new[] { new TagGroup("block", block), new TagGroup(new ITag[] { single }) };
            var refreshed = new ManualResetEvent(false);
            _controller.DataRefreshComplete += (s, e) => refreshed.Set();

            Assert.True(_controller.StartDataRefresh());
            Assert.True(refreshed.WaitOne(5000));

            Assert.Equal(0xBEEF, single.Value);
            Assert.Equal(Enumerable.Range(1000, 250).Select(v => (ushort)v), block.Select(t => t.Value));
            Assert.True(_controller.StopDataRefresh());
            Assert.False(_controller.StopDataRefresh());
        }

        [Fact]
        public void ARefusedChunkEndsItsBlockForThePassAndLeavesItsTags()
        {
            // 49900-50009: the first chunk of 100 is read, the second lies past the card's bank.
            var block = Enumerable.Range(0, 110).Select(i => (ITag)new ModbusTag((ushort)(49900 + i), MBRegType.Holding) { Value = 9 }).ToList();
            var single = new ModbusTag(40003, MBRegType.Holding);
            _card[40003] = 0xBEEF;
            _controller.TagGroups = new[] { new TagGroup("past the bank", block), new TagGroup(new ITag[] { single }) };
            var refreshed = new ManualResetEvent(false);
            _controller.DataRefreshComplete += (s, e) => refreshed.Set();

            Assert.True(_controller.StartDataRefresh());
            Assert.True(refreshed.WaitOne(5000));

            Assert.Equal(0xBEEF, single.Value);
            Assert.All(block, t => Assert.Equal(9, t.Value));
        }

        [Fact]
        public void WriteHoldingRegisterChangesTheCardAndIsCounted()
        {
            Assert.True(_controller.WriteHoldingRegister(new ModbusTag(40010, MBRegType.Holding), 1234));

            Assert.Equal(1234, _card[40010]);
            Assert.Equal(1UL, _controller.StatKeeper.NumCommandsSent);
            Assert.Equal(1UL, _controller.StatKeeper.NumCommandsSuccessful);
            Assert.Throws<ArgumentException>(() => _controller.WriteHoldingRegister(new ModbusTag(1, MBRegType.Coil), 1));
        }

        [Fact]
        public void BlockWriteThenBlockReadRoundTrip()
        {
            var tag = new ModbusTag(40200, MBRegType.Holding);
            var written = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC };
            var read = new byte[6];

            Assert.True(_controller.BlockWriteHoldingRegister(tag, 3, written));
            Assert.True(_controller.BlockReadHoldingRegister(tag, 3, read));

            Assert.Equal(written, read);
            Assert.Equal(0x9ABC, _card[40202]);
        }

        [Fact]
        public void ExceptionAnswerIsReportedAndCounted()
        {
            var received = new List<Calvero.Utilities.EventArgs<int, string>>();
            _controller.ModbusExceptionCodeReceived += (s, e) => received.Add(e);

            Assert.False(_controller.WriteHoldingRegister(new ModbusTag(50001, MBRegType.Holding), 1));

            Assert.Equal(2, received.Single().Value);
            Assert.Equal("IllegalDataAddress", received.Single().Value2);
            Assert.Equal(1UL, _controller.StatKeeper.NumCommandsFailed);
            Assert.Equal(new[] { 2 }, _controller.StatKeeper.ExceptionCodes);
        }
    }
}
