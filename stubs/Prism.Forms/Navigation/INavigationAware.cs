// Stand-in for Prism for Xamarin.Forms (not served here): the navigation lifecycle interfaces that pages and
// view models implement.
namespace Prism.Navigation
{
    public interface INavigatedAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    public interface IDestructible
    {
        void Destroy();
    }
}
