namespace Helpers.Modules
{
    /// <summary>
    /// A service started by ModuleInitializator; the next one starts once IsInitialized is true.
    /// </summary>
    public interface IModule
    {
        bool IsInitialized { get; set; }
        void Initialize();
        void Dispose();
    }
}
