// Stand-in for Prism for Xamarin.Forms (not served here): ViewModelLocator.AutowireViewModel, the attached
// property that gives a page its view model.
using System;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutowireViewModelProperty, value);

        /// <summary>Builds the view model for a view, or returns null when it has none. Set by
        /// Prism.Unity.PrismApplication in its constructor (the latest application wins).</summary>
        internal static Func<BindableObject, object> ViewModelFactory;

        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is bool autowire) || !autowire)
                return;
            var viewModel = ViewModelFactory?.Invoke(bindable);
            if (viewModel != null)
                bindable.BindingContext = viewModel;
        }
    }
}
