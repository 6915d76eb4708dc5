using System;
using Common;

namespace ZenreVex.Poker
{
	public partial class Card : IEquatable<Card>, IComparable<Card>
	{
		#region Properties
		public int Rank { get; private set; }
		public Suits Suit { get; private set; }
		public ulong Mask { get; private set; }
		public string Abbreviation { get; private set; }
		public string RankAbbreviation { get; private set; }
		#endregion

		private Card() { }

		/// <summary>
		/// Создает карту которая не указывает конкретной масти. 
		/// Т.е. в покерный софт будет отправлено только ранг карты, но не масть.
		/// </summary>
		/// <param name="rank">Ранг карты</param>
		/// <returns>Экземпляр класса карты</returns>
		public static Card Suitless(int rank)
		{
			Card card = new Card();
			card.Rank = rank;
			// Suit and Mask keep their defaults, so Equals matches this card with any card of the
			// same rank and the default suit.
			card.Abbreviation = rank + "blind";
			return card;
		}

		/// <summary>
		/// Создает карту не в рестриктед.
		/// </summary>
		public static Card UnfilledCard(int rank, Suits suit)
		{
			Card card = new Card();
			card.Rank = rank;
			card.Suit = suit;
			card.Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit);
			return card;
		}

		/// <summary>
		/// Only Suitless abbreviations (rank followed by "blind") are longer than three characters;
		/// parsed cards have two.
		/// </summary>
		public bool IsBlind() => Abbreviation?.Length > 3;

		/// <summary>
		/// Преображает строку длинной два символа в эклемпляр класса карты.
		/// Первый символ это ранг карты, а второй масть.
		/// </summary>
		/// <param name="str">Cтрока с информацией о карте</param>
		/// <returns>Т.к. это TryParse - вернется null, если не сможет получить инфу</returns>
		public static Card TryParse(string str)
		{
			if (!(str.Length == 2 && CharExtensions.IsCardRank(str[0]) && CharExtensions.IsCardSuit(str[1])))
				return null;
			return new Card(str);
		}

		public override string ToString() => Abbreviation;

		public static bool TryParse(char firstChar, char secondChar, out Card card)
		{
			card = null;
			int rank = CardExtentions.ToCardRank(firstChar);
			// Zero marks a character that is not a rank.
			if (rank != 0)
			{
				Suits? nullableSuit = CardExtentions.ToCardSuitOrNull(secondChar);
				if (!((nullableSuit == null) || (!nullableSuit.HasValue)))
				{
					Suits value = nullableSuit.Value;
					card = new Card(rank, value, firstChar, secondChar);
					return true;
				}
			}

			return false;
		}

		public static bool TryParse(string str, out Card card)
		{
			// Case-sensitive: ranks upper-case, suits lower-case. A null string throws rather than
			// returning false.
			if (str.Length != 2 || !"AKQJT98765432".Contains(str[0].ToString()) || !"shdc".Contains(str[1].ToString()))
			{
				card = null;
				return false;
			}
			card = new Card(str);
			return true;
		}

		/// <summary>
		/// Сравнивает карту с другой. Если другая карта равна null, то вернет 1
		/// </summary>
		/// <param name="other">Другая карта</param>
		/// <returns>-1 = текущий экземпляр меньше other; 1 = текущий экземпляр больше</returns>
		public int CompareTo(Card other)
		{
			if (other == null)
				return 1;
			if (ReferenceEquals(this, other))
				return 0;
			// Rank decides first; suit order only breaks ties between cards of equal rank.
			int rankResult = Rank.CompareTo(other.Rank);
			return rankResult != 0
				? rankResult
				: Suit.ToRank().CompareTo(other.Suit.ToRank());
		}

		public bool Equals(Card other)
		{
			return other != null && (ReferenceEquals(this, other) || (Rank == other.Rank && Suit == other.Suit));
		}

		public override bool Equals(object obj)
		{
			return !ReferenceEquals(null, obj) && (ReferenceEquals(this, obj) || (obj.GetType() == GetType() && Equals((Card) obj)));
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Uses only Rank and Suit, the fields Equals compares, so equal cards hash alike;
				// unchecked lets the multiply wrap instead of throwing.
				return (Rank * 397) ^ (int) Suit;
			}
		}
	}
}
