namespace ZenreVex
{
    /// <summary>
    /// A feature of the product that only a licence opens (see ProductPermissions).
    /// </summary>
    public class ProductFeature
    {
        public static class ByWin
        {
            public static readonly ProductFeature MassCloneField = new ProductFeature();
        }
    }
}
