using Autofac;

namespace Core.Common
{
    /// <summary>
    /// Holds the application's one Autofac container, built by the composition root, and resolves
    /// services from it for code that is not itself resolved through the container.
    /// </summary>
    public static class AutofacDependencyInjector
    {
        private static IContainer s_container;

        public static void InitializeContainer(IContainer container)
        {
            s_container = container;
        }

        /// <summary>
        /// The container, or null before InitializeContainer has run.
        /// </summary>
        public static IContainer UseContainer()
        {
            return s_container;
        }

        public static T ResolveService<T>()
        {
            return s_container.Resolve<T>();
        }
    }
}
