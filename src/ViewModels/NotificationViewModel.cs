/*
 * Shows a single notification's Subject and Message, which it reads from navigation parameters
 * when the page is first pushed, and goes back when the back image is tapped.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace VELVONIA.ViewModels
{
    public class NotificationViewModel : BindableBase, INavigationAware
    {
        #region INavigationAware implementation
        private INavigationService _navigationService;
        public DelegateCommand BackImgTappedCommand { get; set; }
        private string _Subject;

        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }
        public string Subject
        {
            get{ return _Subject;}
            set{ SetProperty (ref _Subject, value); }
        }
        private string _Message;

        public NotificationViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            BackImgTappedCommand = new DelegateCommand(BackImgTapped);
        }
        private async void BackImgTapped()
        {
            try
            {
                await _navigationService.GoBackAsync();
            }
            catch (Exception) { }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Resets the shared toast flag that back handlers on other pages check.
            Helpers.Settings.SetValuewithKey("isToastVisible", "0");
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            try
            {
                // Fields are filled only on a fresh push (NavigationMode.New) and only when both
                // keys are present, so going back to this page keeps the earlier text.
                if (parameters.GetNavigationMode() == NavigationMode.New )
                {
                    if (parameters.ContainsKey("Subject") && parameters.ContainsKey("Message"))
                    {
                        Message = parameters["Message"].ToString();
                        Subject = parameters["Subject"].ToString();
                    }  
                }
            }
            catch (Exception ) { }
        }
        #endregion
    }
}
