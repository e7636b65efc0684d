// Stand-in for Prism for Xamarin.Forms (not served here): RegisterTypeForNavigation, and the registry of views'
// view models kept in each container.
using System;
using System.Collections.Generic;
using Unity;
using Unity.Injection;
using Xamarin.Forms;

namespace Prism.Unity
{
    public static class PrismUnityExtensions
    {
        /// <summary>Registers the page for navigation under name (default: its class name).</summary>
        public static void RegisterTypeForNavigation<TView>(this IUnityContainer container, string name = null)
            where TView : Page =>
            Register(container, typeof(TView), null, name);

        /// <summary>Registers the page for navigation under name (default: its class name), with its view model.</summary>
        public static void RegisterTypeForNavigation<TView, TViewModel>(this IUnityContainer container, string name = null)
            where TView : Page =>
            Register(container, typeof(TView), typeof(TViewModel), name);

        static void Register(IUnityContainer container, Type viewType, Type viewModelType, string name)
        {
            // The parameterless constructor, so that NavigationPage is not built around a blank root page.
            container.RegisterType(typeof(object), viewType, name ?? viewType.Name, null, new InjectionConstructor());
            if (viewModelType != null)
                NavigationRegistry.Of(container).SetViewModel(viewType, viewModelType);
        }
    }

    /// <summary>The views' registered view models, one registry per container.</summary>
    internal sealed class NavigationRegistry
    {
        readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        public static NavigationRegistry Of(IUnityContainer container)
        {
            if (!container.IsRegistered(typeof(NavigationRegistry), null))
                container.RegisterInstance(typeof(NavigationRegistry), null, new NavigationRegistry(), null);
            return (NavigationRegistry)container.Resolve(typeof(NavigationRegistry), null);
        }

        public void SetViewModel(Type viewType, Type viewModelType)
        {
            lock (_viewModels)
                _viewModels[viewType] = viewModelType;
        }

        public Type ViewModelFor(Type viewType)
        {
            lock (_viewModels)
                return _viewModels.TryGetValue(viewType, out var viewModelType) ? viewModelType : null;
        }
    }
}
