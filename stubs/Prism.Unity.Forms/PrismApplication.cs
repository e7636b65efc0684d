// Stand-in for Prism for Xamarin.Forms (not served here): PrismApplication, the Unity-backed application base,
// and IPlatformInitializer.
using System.Reflection;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IUnityContainer container);
    }

    public abstract class PrismApplication : Application
    {
        /// <summary>Builds the container, then calls initializer.RegisterTypes, RegisterTypes and OnInitialized,
        /// all before the derived constructor's body runs.</summary>
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Container = new UnityContainer();
            Registry = NavigationRegistry.Of(Container);
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterInstance<IPageDialogService>(new PageDialogService());
            Container.RegisterFactory<INavigationService>(c => new PageNavigationService(this, null));
            NavigationService = Container.Resolve<INavigationService>();
            ViewModelLocator.ViewModelFactory = CreateViewModel;
            initializer?.RegisterTypes(Container);
            RegisterTypes();
            OnInitialized();
        }

        public IUnityContainer Container { get; }

        /// <summary>The application-level navigation service: it works on MainPage.</summary>
        protected INavigationService NavigationService { get; }

        internal NavigationRegistry Registry { get; }

        protected abstract void RegisterTypes();

        protected abstract void OnInitialized();

        /// <summary>The view model of a view: the registered pair, else by convention
        /// "N.Views.X" to "N.ViewModels.XViewModel" in the view's assembly; null when there is none. The
        /// container builds it, with a navigation service bound to the view for "navigationService".</summary>
        object CreateViewModel(BindableObject view)
        {
            var viewType = view.GetType();
            var viewModelType = Registry.ViewModelFor(viewType)
                ?? viewType.GetTypeInfo().Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (viewModelType == null)
                return null;
            var navigationService = new PageNavigationService(this, view as Page);
            return Container.Resolve(viewModelType, null, new ParameterOverride("navigationService", navigationService));
        }
    }
}
