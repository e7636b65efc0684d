// Stand-in for Prism for Xamarin.Forms (not served here): INavigationService, navigation by page name or URI.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>Goes back one page. useModalNavigation is accepted and ignored.</summary>
        Task GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>Navigates along "Name?a=b/Other": a leading "/" replaces the main page. useModalNavigation
        /// is accepted and ignored.</summary>
        Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>The same as the string overload, with uri.OriginalString.</summary>
        Task NavigateAsync(Uri uri, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }
}
