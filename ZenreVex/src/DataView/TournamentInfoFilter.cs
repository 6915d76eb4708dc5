/*
 * Holds tournament criteria that protobuf-net serializes through numbered members, and decides
 * whether a TournamentInfo passes them. HitsAllHands tells whether the filter narrows nothing,
 * Hits checks one tournament against every criterion, and Equals compares the filters field by
 * field.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace ZenreVex.DataView
{
  [ProtoContract]
  public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
  {
    [ProtoMember(1)]
    public Range BuyIn;
    [ProtoMember(2)]
    public Range InitialStacksizeInBb;
    [ProtoMember(3)]
    public bool HasBounty;
    [ProtoMember(4)]
    public Rooms? Room;
    [ProtoMember(5)]
    public Range TableSize;
    [ProtoMember(6)]
    public Range TotalPlayers;

    /// <summary>
    /// Counts as open only when the buy-in, starting-stack and player-count ranges overlap
    /// zero-to-infinity, the table-size range overlaps 2 to 10, and neither a bounty nor a room is
    /// required.
    /// </summary>
    public bool HitsAllHands()
    {
      return (this.BuyIn.Overlaps(Range.ZeroToInf) && this.InitialStacksizeInBb.Overlaps(Range.ZeroToInf) && (!this.HasBounty && !this.Room.HasValue && this.TableSize.Overlaps(new Range(2.0, 10.0)))) && this.TotalPlayers.Overlaps(Range.ZeroToInf);
    }

    public bool Hits(TournamentInfo info)
    {
      // Fails on a room mismatch when a room is set, on a table size or player count outside its
      // range, on a known buy-in or stack outside its range, or on a missing bounty when one is
      // required. For example, with HasBounty true and info.HasBounty false, this returns false.
      if (!(!this.Room.HasValue || info.Room == this.Room.GetValueOrDefault()) || (!this.TableSize.Contains((double) info.TableSize) || (!(info.BuyIn.HasValue ? this.BuyIn.Contains((double) info.BuyIn.Value) : this.BuyIn.Overlaps(Range.ZeroToInf)) || (!(info.InitialStacksizeInBb.HasValue ? this.InitialStacksizeInBb.Contains(info.InitialStacksizeInBb.Value) : this.InitialStacksizeInBb.Overlaps(Range.ZeroToInf)) || this.HasBounty && !info.HasBounty) || !this.TotalPlayers.Contains((double) info.TotalPlayers))))
        return false;
      else
        return true;
    }

    public bool Equals(TournamentInfoFilter other)
    {
      // Room compares both HasValue and the value, so a null room and a room set to the enum's
      // default are unequal.
      if (!this.BuyIn.Equals(other.BuyIn) || !this.InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) || this.HasBounty != other.HasBounty || this.Room.GetValueOrDefault() != other.Room.GetValueOrDefault() || this.Room.HasValue != other.Room.HasValue || !this.TableSize.Equals(other.TableSize))
        return false;
      else
        return this.TotalPlayers.Equals(other.TotalPlayers);
    }
  }
}
