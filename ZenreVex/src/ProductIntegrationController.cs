namespace ZenreVex
{
    /// <summary>
    /// The product's licence checks, reached as ProductIntegrationController.ByWin.
    /// </summary>
    public class ProductIntegrationController
    {
        public static ProductIntegrationController ByWin { get; } = new ProductIntegrationController();

        public ProductPermissions ProductPermissions { get; } = new ProductPermissions();
    }
}
