/*
 * Serializes a chat packet and a leaderboard packet, reads each back from the written bytes into a
 * new instance, and prints the received fields, showing what a receiving side would get.
 */
using System;
using Lidgren.Network;
using ZeepkistNetworking;

// Command-line arguments are joined with single spaces into the chat text; with none, a fixed
// greeting is sent.
string text = args.Length > 0 ? string.Join(" ", args) : "Hello, lobby.";

var chat = new CLB_Packet_CustomChatMessage { SteamIDTarget = 76561198000000001, theMessage = text, hostname = "Host" };
var om = new NetOutgoingMessage();
chat.Serialize(om);
var chatIn = new CLB_Packet_CustomChatMessage();
chatIn.Deserialize(new NetIncomingMessage(om.Data));
Console.WriteLine($"Chat to {chatIn.SteamIDTarget} from {chatIn.hostname}: {chatIn.theMessage}");

var entry = new CLB_Packet_AddRemovePlayerFromLeaderboard
{
    SteamID = 76561198000000002, time = 61.25f, checkpoints = 4, notifyPlayer = true, isOverridePacket = true,
    theOverrideTimeString = "1:01.25", theOverridePositionString = "1.", theOverrideNameString = "Racer",
    theOverridePointsString = "12.5", theOverridePointsWonString = "+2.5"
};
// A fresh message is needed because writes accumulate: reusing the chat message would leave its
// bytes ahead of the leaderboard fields.
om = new NetOutgoingMessage();
entry.Serialize(om);
var entryIn = new CLB_Packet_AddRemovePlayerFromLeaderboard();
entryIn.Deserialize(new NetIncomingMessage(om.Data));
Console.WriteLine($"Leaderboard {entryIn.SteamID}: time {entryIn.time}, checkpoints {entryIn.checkpoints}, notify {entryIn.notifyPlayer}");
Console.WriteLine($"  time '{entryIn.theOverrideTimeString}', position '{entryIn.theOverridePositionString}', name '{entryIn.theOverrideNameString}', points '{entryIn.theOverridePointsString}', points won '{entryIn.theOverridePointsWonString}'");
