namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// A service that finishes its set-up once every service has been registered.
    /// </summary>
    public interface IPostInitialize
    {
        void PostInitialize();
    }
}
