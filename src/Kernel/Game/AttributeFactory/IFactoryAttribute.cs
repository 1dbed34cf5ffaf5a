namespace Kernel.Game.AttributeFactory
{
    /// <summary>
    /// An attribute that registers its class under Code.
    /// </summary>
    public interface IFactoryAttribute<TKey>
    {
        TKey Code { get; }
    }
}
