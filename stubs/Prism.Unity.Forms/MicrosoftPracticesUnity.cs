// Stand-in for Prism for Xamarin.Forms (not served here): the Microsoft.Practices.Unity names the app uses,
// as a thin face over Unity 5.
using global::Unity.Lifetime;

namespace Microsoft.Practices.Unity
{
    public class ContainerControlledLifetimeManager : global::Unity.Lifetime.ContainerControlledLifetimeManager
    {
    }

    public static class UnityContainerExtensions
    {
        public static global::Unity.IUnityContainer RegisterType<TFrom, TTo>(this global::Unity.IUnityContainer container, ITypeLifetimeManager lifetimeManager)
            where TTo : TFrom =>
            container.RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager);

        public static T Resolve<T>(this global::Unity.IUnityContainer container) => (T)container.Resolve(typeof(T), null);
    }
}
