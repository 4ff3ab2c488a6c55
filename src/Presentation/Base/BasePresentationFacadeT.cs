namespace Presentation.Base
{
    /// <summary>
    /// A presentation facade bound to one logic facade; the bridge hands the partner to the
    /// subclass's subscribe method, which stores it in logic.
    /// </summary>
    public abstract class BasePresentationFacade<TLogic> : BasePresentationFacade where TLogic : class
    {
        protected TLogic logic;
    }
}
