/*
 * Round-trips each packet type through a message and checks that the fields set come back on the
 * reading side. Edge-case tests cover three situations. A removal packet must be read exactly to
 * its last bit. An add without override must return empty strings. A points packet's list must be
 * skipped when the flag is off, come back empty when null, and be rejected when its count exceeds
 * the values that follow.
 */
using System.Collections.Generic;
using Lidgren.Network;
using Xunit;

namespace ZeepkistNetworking.Tests
{
    public class PacketTests
    {
        // Serializes the packet and reads it back into a new one, as the receiving side does.
        private static T RoundTrip<T>(T packet) where T : struct, IPacket
        {
            var om = new NetOutgoingMessage();
            packet.Serialize(om);
            // The struct constraint makes new T() a default instance, so a field the reader skips
            // keeps its default instead of the sent value.
            var received = new T();
            received.Deserialize(new NetIncomingMessage(om.Data));
            return received;
        }

        [Fact]
        public void KillLobby_CarriesKillFlag()
        {
            Assert.True(RoundTrip(new KillLobbyPacket { kill = true }).kill);
        }

        [Fact]
        public void CustomChatMessage_CarriesTargetMessageAndHostname()
        {
            var received = RoundTrip(new CLB_Packet_CustomChatMessage { SteamIDTarget = 42, theMessage = "Go go go.", hostname = "Host" });

            Assert.Equal(42UL, received.SteamIDTarget);
            Assert.Equal("Go go go.", received.theMessage);
            Assert.Equal("Host", received.hostname);
        }

        [Fact]
        public void AddPlayerWithOverride_CarriesFieldsAndRestoresDots()
        {
            var received = RoundTrip(new CLB_Packet_AddRemovePlayerFromLeaderboard
            {
                SteamID = 7, time = 12.5f, checkpoints = 3, notifyPlayer = true, isOverridePacket = true,
                theOverrideTimeString = "0:12.50", theOverridePositionString = "1.", theOverrideNameString = "A.B",
                theOverridePointsString = "10.5", theOverridePointsWonString = "+0.5"
            });

            Assert.Equal(7UL, received.SteamID);
            Assert.False(received.removePerson);
            Assert.Equal(12.5f, received.time);
            Assert.Equal(3, received.checkpoints);
            Assert.True(received.notifyPlayer);
            Assert.True(received.isOverridePacket);
            Assert.Equal("0:12.50", received.theOverrideTimeString);
            Assert.Equal("1.", received.theOverridePositionString);
            Assert.Equal("A.B", received.theOverrideNameString);
            Assert.Equal("10.5", received.theOverridePointsString);
            Assert.Equal("+0.5", received.theOverridePointsWonString);
        }

        [Fact]
        public void BlockPlayerTimes_CarriesEveryFlagInOrder()
        {
            // The flags alternate between set and unset in the order asserted below. If they are
            // written in that order, reading two neighbouring flags swapped would flip both of
            // their asserts.
            var received = RoundTrip(new CLB_Packet_BlockPlayerTimes { SteamID = 9, notifyPlayer = true, unblockOnePlayer = true, blockEveryone = true });

            Assert.Equal(9UL, received.SteamID);
            Assert.True(received.notifyPlayer);
            Assert.False(received.blockOnePlayer);
            Assert.True(received.unblockOnePlayer);
            Assert.False(received.unblockEveryone);
            Assert.True(received.blockEveryone);
        }

        [Fact]
        public void PointsDistribution_CarriesListBaselineAndDnf()
        {
            var received = RoundTrip(new CLB_Packet_PointsDistribution
            {
                useCustomPointsDistribution = true, pointsDistibution = new List<int> { 25, 18, 15 }, baseline = 1, dnf = -2
            });

            Assert.True(received.useCustomPointsDistribution);
            // Assert.Equal compares the lists element by element, so both the order and the count
            // of 25, 18, 15 must survive.
            Assert.Equal(new List<int> { 25, 18, 15 }, received.pointsDistibution);
            Assert.Equal(1, received.baseline);
            Assert.Equal(-2, received.dnf);
        }

        [Fact]
        public void SmallLeaderboardSort_CarriesChampionshipSorting()
        {
            Assert.True(RoundTrip(new CLB_Packet_SmallLeaderboardSort { useChampionshipsorting = true }).useChampionshipsorting);
        }

        [Fact]
        public void OverrideLobbyChampionship_CarriesPointsAndDisplay()
        {
            // A negative change display checks that the sign survives the trip, not only the
            // magnitude.
            var received = RoundTrip(new OverrideLobbyChampionshipPacket { SteamID = 5, championshipPoint = 120, championshipChangeDisplay = -3, notifyPlayer = true });

            Assert.Equal(5UL, received.SteamID);
            Assert.Equal(120, received.championshipPoint);
            Assert.Equal(-3, received.championshipChangeDisplay);
            Assert.True(received.notifyPlayer);
        }

        [Fact]
        public void Leaderboard_RemovalAndAddWithoutOverride()
        {
            var om = new NetOutgoingMessage();
            // Kept as separate steps instead of RoundTrip so the incoming message stays at hand
            // for the position check.
            new CLB_Packet_AddRemovePlayerFromLeaderboard { SteamID = 7, removePerson = true, time = 3f, checkpoints = 2 }.Serialize(om);
            var im = new NetIncomingMessage(om.Data);
            var removed = new CLB_Packet_AddRemovePlayerFromLeaderboard();
            removed.Deserialize(im);
            Assert.True(removed.removePerson);
            // Position equal to LengthBits means every written byte was consumed, so the reader
            // took exactly what the removal packet wrote, with no field left over or read past the
            // end.
            Assert.Equal(im.LengthBits, im.Position);

            // isOverridePacket stays false here, and the override strings are expected back as
            // empty strings, not null.
            var added = RoundTrip(new CLB_Packet_AddRemovePlayerFromLeaderboard { SteamID = 7, time = 3f });
            Assert.False(added.isOverridePacket);
            Assert.Equal("", added.theOverridePositionString);
            Assert.Equal("", added.theOverridePointsString);
            Assert.Equal("", added.theOverridePointsWonString);
        }

        [Fact]
        public void PointsDistribution_OffNullListAndOversizedCount()
        {
            var om = new NetOutgoingMessage();
            new CLB_Packet_PointsDistribution { pointsDistibution = new List<int> { 1 }, baseline = 4 }.Serialize(om);
            // With useCustomPointsDistribution false, the whole message is a single byte, the flag
            // written as a bool. This means neither the list nor baseline is sent.
            Assert.Single(om.Data);

            // A null list with the flag on is expected to read back as an empty list, not null.
            Assert.Empty(RoundTrip(new CLB_Packet_PointsDistribution { useCustomPointsDistribution = true }).pointsDistibution);

            om = new NetOutgoingMessage();
            // Hand-built input: the flag on, a count of 3, then only two ints. The packet is
            // expected to reject this with NetException.
            om.Write(true);
            om.Write(3);
            om.Write(10);
            om.Write(20);
            var packet = new CLB_Packet_PointsDistribution();
            Assert.Throws<NetException>(() => packet.Deserialize(new NetIncomingMessage(om.Data)));
        }
    }
}
