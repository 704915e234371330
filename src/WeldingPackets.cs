/*
 * Defines Lidgren message payloads for lobby control and a custom leaderboard. Each IPacket struct
 * has a Serialize that writes its fields to a NetOutgoingMessage and a Deserialize that reads them
 * back in exactly the same order, since the stream carries no field names. Several packets write
 * an optional section only after a leading flag, so the reader must test the same flag before
 * reading on. Strings are written as string.Empty when null or empty, and some leaderboard strings
 * swap dots for a marker string while in transit.
 */
using System;
using System.Collections.Generic;
using Lidgren.Network;

namespace ZeepkistNetworking
{
    /// <summary>
    /// Carries a single flag, written and read as one boolean.
    /// </summary>
    public struct KillLobbyPacket : IPacket
    {
        public bool kill;

        public void Deserialize(NetIncomingMessage im)
        {
            kill = im.ReadBoolean();
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(kill);
        }
    }

    // '''Note to the future'''
    // do not pack strings into this packet if you can avoid it.
    // if strings don't have value use string.Empty instead of null
    public struct CLB_Packet_CustomChatMessage : IPacket
    {
        public ulong SteamIDTarget;
        public string theMessage;
        public string hostname;

        /// <summary>
        /// Reads the target ID, message and hostname in the order Serialize writes them; reordering
        /// either side would misalign every later field.
        /// </summary>
        public void Deserialize(NetIncomingMessage im)
        {
            SteamIDTarget = im.ReadUInt64();
            theMessage = im.ReadString();
            hostname = im.ReadString();
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(SteamIDTarget);
            om.Write(theMessage);
            // Only hostname is normalised here, so a missing hostname goes out as an empty string.
            om.Write(string.IsNullOrEmpty(hostname) ? string.Empty : hostname);
        }
    }

    public struct CLB_Packet_AddRemovePlayerFromLeaderboard : IPacket
    {
        public ulong SteamID;
        public bool removePerson;

        // warning, potential bloated packet. keep in mind this exists.
        public float time;
        public int checkpoints;
        public bool notifyPlayer;
        public bool isOverridePacket;
        public string theOverrideTimeString;
        public string theOverridePositionString;
        public string theOverrideNameString;
        public string theOverridePointsString;
        public string theOverridePointsWonString;

        /// <summary>
        /// A removal carries only SteamID and removePerson; every later field is read only when
        /// removePerson is false, matching the branch in Serialize.
        /// </summary>
        public void Deserialize(NetIncomingMessage im)
        {
            SteamID = im.ReadUInt64();
            removePerson = im.ReadBoolean();
            if (!removePerson)
            {
                time = im.ReadFloat();
                checkpoints = im.ReadInt32();
                notifyPlayer = im.ReadBoolean();

                // This boolean is the isOverridePacket flag written by Serialize. When it is false
                // the five override strings are not on the wire, and isOverridePacket keeps
                // whatever value the struct already held.
                if (im.ReadBoolean())
                {
                    isOverridePacket = true;
                    theOverrideTimeString = im.ReadString();
                    theOverridePositionString = im.ReadString();
                    theOverrideNameString = im.ReadString();
                    theOverridePointsString = im.ReadString();
                    theOverridePointsWonString = im.ReadString();
                }
                // Restores the dots that Serialize replaced with the marker string, for the
                // position, points and points-won strings only. When these strings were not read,
                // they are null on a fresh struct and become empty strings, while the time and
                // name override strings stay null.
                theOverridePositionString = theOverridePositionString != null ? theOverridePositionString.Replace("!$!☻☺♠♣♥♦", ".") : "";
                theOverridePointsString = theOverridePointsString != null ? theOverridePointsString.Replace("!$!☻☺♠♣♥♦", ".") : "";
                theOverridePointsWonString = theOverridePointsWonString != null ? theOverridePointsWonString.Replace("!$!☻☺♠♣♥♦", ".") : "";
            }
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(SteamID);
            om.Write(removePerson);

            if (!removePerson)
            {
                om.Write(time);
                om.Write(checkpoints);
                om.Write(notifyPlayer);

                // In the non-removal branch the override flag is always written, so the reader
                // knows whether five strings follow.
                om.Write(isOverridePacket);
                if (isOverridePacket)
                {
                    om.Write(string.IsNullOrEmpty(theOverrideTimeString) ? string.Empty : theOverrideTimeString);
                    // Dots in the position, points and points-won strings are swapped for the
                    // marker string before writing, and Deserialize reverses the swap. Example:
                    // "1.5" goes out as "1", the marker, then "5", and comes back as "1.5".
                    om.Write(string.IsNullOrEmpty(theOverridePositionString) ? string.Empty : theOverridePositionString.Replace(".", "!$!☻☺♠♣♥♦"));
                    om.Write(string.IsNullOrEmpty(theOverrideNameString) ? string.Empty : theOverrideNameString);
                    om.Write(string.IsNullOrEmpty(theOverridePointsString) ? string.Empty : theOverridePointsString.Replace(".", "!$!☻☺♠♣♥♦"));
                    om.Write(string.IsNullOrEmpty(theOverridePointsWonString) ? string.Empty : theOverridePointsWonString.Replace(".", "!$!☻☺♠♣♥♦"));
                }
            }
        }
    }

    public struct CLB_Packet_BlockPlayerTimes : IPacket
    {
        public ulong SteamID;
        public bool notifyPlayer;
        public bool blockOnePlayer;
        public bool unblockOnePlayer;
        public bool unblockEveryone;
        public bool blockEveryone;

        /// <summary>
        /// Reads six fields in a fixed order: SteamID, notifyPlayer, then the four block and
        /// unblock flags. Serialize writes them in the same order.
        /// </summary>
        public void Deserialize(NetIncomingMessage im)
        {
            SteamID = im.ReadUInt64();
            notifyPlayer = im.ReadBoolean();
            blockOnePlayer = im.ReadBoolean();
            unblockOnePlayer = im.ReadBoolean();
            unblockEveryone = im.ReadBoolean();
            blockEveryone = im.ReadBoolean();
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(SteamID);
            om.Write(notifyPlayer);
            om.Write(blockOnePlayer);
            om.Write(unblockOnePlayer);
            om.Write(unblockEveryone);
            om.Write(blockEveryone);
        }
    }

    public struct CLB_Packet_PointsDistribution : IPacket
    {
        public bool useCustomPointsDistribution;
        public List<int> pointsDistibution;
        public int baseline;
        public int dnf;

        public void Deserialize(NetIncomingMessage im)
        {
            useCustomPointsDistribution = im.ReadBoolean();
            // The list, baseline and dnf are on the wire only when this flag is true; otherwise
            // pointsDistibution keeps its prior value.
            if (useCustomPointsDistribution)
            {
                pointsDistibution = new List<int>();
                int customPointsCount = im.ReadInt32();
                // Caps the count by the bits left in the message, at 32 bits per Int32, before
                // looping. A huge count read from the stream then throws NetException instead of
                // reading past the data. Example: with 200 bits left, at most 6 entries are
                // allowed, and a count of 7 throws.
                long remainingBits = im.LengthBits - im.Position;
                if (customPointsCount > remainingBits / 32)
                {
                    throw new NetException("Points distribution count exceeds message length.");
                }
                for (int i = 0; i < customPointsCount; i++)
                {
                    pointsDistibution.Add(im.ReadInt32());
                }
                baseline = im.ReadInt32();
                dnf = im.ReadInt32();
            }
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(useCustomPointsDistribution);
            if (useCustomPointsDistribution)
            {
                // A null list is sent as a count of 0 followed by baseline and dnf, so the reader
                // builds an empty list rather than null.
                int customPointsCount = (pointsDistibution != null) ? pointsDistibution.Count : 0;
                om.Write(customPointsCount);
                for (int i = 0; i < customPointsCount; i++)
                {
                    om.Write(pointsDistibution[i]);
                }
                om.Write(baseline);
                om.Write(dnf);
            }
        }
    }

    public struct CLB_Packet_SmallLeaderboardSort : IPacket
    {
        public bool useChampionshipsorting;

        public void Deserialize(NetIncomingMessage im)
        {
            useChampionshipsorting = im.ReadBoolean();
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(useChampionshipsorting);
        }
    }

    public struct OverrideLobbyChampionshipPacket : IPacket
    {
        public ulong SteamID;
        public int championshipPoint;
        public int championshipChangeDisplay;
        public bool notifyPlayer;

        public void Deserialize(NetIncomingMessage im)
        {
            SteamID = im.ReadUInt64();
            championshipPoint = im.ReadInt32();
            championshipChangeDisplay = im.ReadInt32();
            notifyPlayer = im.ReadBoolean();
        }

        public void Serialize(NetOutgoingMessage om)
        {
            om.Write(SteamID);
            om.Write(championshipPoint);
            om.Write(championshipChangeDisplay);
            om.Write(notifyPlayer);
        }
    }

    /// <summary>
    /// Holds per-player override texts keyed by SteamID; it defines no Serialize or Deserialize of
    /// its own.
    /// </summary>
    public struct LeaderboardOverrideItem
    {
        public ulong SteamID;
        public string overrideTimeText;
        public string overridePositionText;
        public string overrideNameText;
        public string overridePointsText;
        public string overridePointsWonText;
    }
}
