using Autofac;

namespace BrinoRen.Helpers.Contracts
{
    /// <summary>
    /// The container that ViewModelLocator.RegisterDependencies builds.
    /// </summary>
    public static class AppContainer
    {
        public static IContainer Instance { get; set; }
    }
}
