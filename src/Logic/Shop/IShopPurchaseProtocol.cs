namespace Logic.Shop
{
    /// <summary>
    /// How a shop section completes a purchase; the room and equipment managers each expose one.
    /// </summary>
    public interface IShopPurchaseProtocol
    {
    }
}
