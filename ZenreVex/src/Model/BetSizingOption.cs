/*
 * Holds one bet-sizing choice as a protobuf-serializable record: action type, hand stage, an
 * amount range and flags saying how the amount is measured. The fluent methods change this
 * instance and return it, so calls can be chained. SetInBB and SetToPrevAction also clear ToPot.
 * GetKey reduces an option to its action type and hand stage.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;
using ValueRange = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
  [ProtoContract]
  public class BetSizingOption : IEquatable<BetSizingOption>
  {
    [ProtoMember(1)]
    public int IdShort;

    [ProtoMember(2)]
    public string Description;

    /// <summary>
    /// IsRequired makes protobuf-net write this member even when it holds the enum's default value.
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public ActionTypes ActionType;
    
    [ProtoMember(5, IsRequired = true)]
    public HandStage HandStage;

    [ProtoMember(6)]
    public ValueRange AmountRange;

    [ProtoMember(7, IsRequired = true)]
    public bool ToPot;

    [ProtoMember(8)]
    public bool InBB;

    [ProtoMember(9)]
    public bool ToPrevAction;

    [ProtoMember(10)]
    public ValueRange StacksizeToXRange;

    [ProtoMember(11)]
    public bool IsAllin;

    [ProtoMember(12)]
    public bool NotAllin;

    [ProtoMember(13)]
    public bool InM;

    public BetSizingOption WithAmountRange(double left, double right)
    {
      AmountRange = new ValueRange(left, right);
      return this;
    }

    public BetSizingOption SetInBB(bool value = true)
    {
      ToPot = false;
      InBB = value;
      return this;
    }

    public BetSizingOption SetToPrevAction(bool value = true)
    {
      ToPot = false;
      ToPrevAction = value;
      return this;
    }

    /// <summary>
    /// Sets ToPrevAction but, unlike SetToPrevAction, leaves ToPot untouched.
    /// </summary>
    public BetSizingOption WithStackToPrevAction(double from, double to)
    {
      ToPrevAction = true;
      StacksizeToXRange = new ValueRange(from, to);
      return this;
    }
    
    /// <summary>
    /// other is dereferenced directly, so it must not be null.
    /// </summary>
    public bool Equals(BetSizingOption other)
    {
      return other.IdShort == IdShort && other.Description == Description && other.ActionType == ActionType && other.HandStage == HandStage && other.AmountRange.Equals(AmountRange) && other.ToPot == ToPot && other.InBB == InBB && other.ToPrevAction == ToPrevAction && other.StacksizeToXRange.Equals(StacksizeToXRange) && other.IsAllin == IsAllin && other.NotAllin == NotAllin;
    }

    /// <summary>
    /// Options that differ only in amounts or flags yield equal keys.
    /// </summary>
    public BetSizingOptionKey GetKey()
    {
      var key = new BetSizingOptionKey();
      key.ActionType = ActionType;
      
      key.HandStage = HandStage;
      
      return key;
    }
  }
}
