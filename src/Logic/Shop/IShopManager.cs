namespace Logic.Shop
{
    /// <summary>
    /// The shop manager the core exposes.
    /// </summary>
    public interface IShopManager
    {
    }
}
