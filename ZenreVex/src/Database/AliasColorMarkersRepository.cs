using System.Globalization;

namespace ZenreVex.Database
{
    /// <summary>
    /// The markers the user set on aliases, by alias id.
    /// </summary>
    public class AliasColorMarkersRepository : ColorMarkersRepositoryBase<int>
    {
        public AliasColorMarkersRepository() : base("alias_color_markers")
        {
        }

        protected override string ToName(int key) => key.ToString(CultureInfo.InvariantCulture);
    }
}
