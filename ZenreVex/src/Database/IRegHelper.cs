using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Tells regulars from recreational players ("fish").
	/// </summary>
	public interface IRegHelper
	{
		bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption);

		bool IsReg(int aliasId, GameTypeOption gameTypeOption);
	}
}
