/*
 * Shows the member's points status. When the page is navigated to as new, it reads the score and
 * accredited date that the dashboard saved, plus the cached CPD data, and sets the counts, texts
 * and colours the view binds. Its commands open ClaimPointsList or go back.
 */
using VELVONIA.Helpers;
using VELVONIA.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Forms;

namespace VELVONIA.ViewModels
{
    public class HomeViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        #region Public Properties
        public DelegateCommand GetMorePointsClickedCommand { get; set; }
        public DelegateCommand BackImgTappedCommand { get; set; }

        Xamarin.Forms.Color _PointsRequiredColor;
        Xamarin.Forms.Color _PointsStatusColor;
        Xamarin.Forms.Color _RequiredColorOnScore;
        string _PointsButtonText;
        string _PointsStatusText;
        string _FormattedStartDateOfYear;
        int _PointsRequired;
        int _Score;

        public Xamarin.Forms.Color PointsRequiredColor
        {
            get { return _PointsRequiredColor; }
            set
            {
                SetProperty(ref _PointsRequiredColor, value);
            }
        }

        public Xamarin.Forms.Color PointsStatusColor
        {
            get
            {
                return _PointsStatusColor;
            }
            set
            {
                SetProperty(ref _PointsStatusColor, value);
            }
        }

        public Xamarin.Forms.Color RequiredColorOnScore
        {
            get
            {
                return _RequiredColorOnScore;
            }
            set
            {
                SetProperty(ref _RequiredColorOnScore, value);
            }
        }

        public string PointsButtonText
        {
            get { return _PointsButtonText; }
            set { SetProperty(ref _PointsButtonText, value); }
        }

        public string PointsStatusText
        {
            get { return _PointsStatusText; }
            set { SetProperty(ref _PointsStatusText, value); }
        }

        public string FormattedStartDateOfYear
        {
            get { return _FormattedStartDateOfYear; }
            set { SetProperty(ref _FormattedStartDateOfYear, value); }
        }

        public int PointsRequired
        {
            get { return _PointsRequired; }
            set { SetProperty(ref _PointsRequired, value); }
        }

        public int Score
        {
            get { return _Score; }
            set { SetProperty(ref _Score, value); }
        }
        #endregion

        INavigationService _navigationService;
        VELVONIA.ServiceCalls.IWebApiCalls _webApiCalls;

        

        public HomeViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            GetMorePointsClickedCommand = new DelegateCommand(GetMorePointsClicked);
            BackImgTappedCommand = new DelegateCommand(BackImgTapped);
        }

        private void GetMorePointsClicked()
        {
            try
            {
                // The returned navigation task is not awaited, so the catch sees only exceptions
                // raised synchronously by the call.
                _navigationService.NavigateAsync("ClaimPointsList");
            }
            catch (Exception ex)
            {
            }
        }

        private async void BackImgTapped()
        {
            try
            {
                await _navigationService.GoBackAsync();
            }
            catch (Exception ex)
            {

            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            Settings.SetValuewithKey("isToastVisible", "0");
        }

        /// <summary>
        /// Only NavigationMode.New fills the page; other navigation modes keep the values already
        /// shown. Nothing is set while Settings.myCPDScoreData is null, which is the case until the
        /// dashboard has cached it.
        /// </summary>
        public async void OnNavigatingTo(NavigationParameters parameters)
        {
            switch (parameters.GetNavigationMode())
            {
                case NavigationMode.New:
                    try
                    {

                        if (Settings.myCPDScoreData != null)
                        {
                            // MyVelvoniaScore holds the text the dashboard saved from its score. A
                            // missing value converts to 0.
                            Score = Convert.ToInt32(Settings.GetValuewithKey("MyVelvoniaScore"));
                            FormattedStartDateOfYear = Settings.GetValuewithKey("CurrentAccreditedDate");

                            // 10 points is the threshold. At 10 or more, the page shows the
                            // server's PointsRequired and the congratulations text and sets all
                            // three colours.
                            if (Score >= 10)
                            {
                                PointsRequired = Settings.myCPDScoreData.PointsRequired;
                                PointsRequiredColor = Color.FromHex("#3f7489");
                                RequiredColorOnScore = Color.FromHex("#3f7489");
                                PointsStatusColor = Color.FromHex("#FFFFFF");
                                // The server text marks line breaks with "<br/>", which is
                                // replaced with newlines for the label.
                                PointsStatusText = Settings.myCPDScoreData.CongratulationsText.Replace("<br/>", "\n");
                            }
                            else
                            {
                                // Below 10, the page shows how many points are left; for example,
                                // a Score of 7 gives PointsRequired 3. In this branch
                                // PointsRequiredColor and PointsStatusColor keep whatever they
                                // held before.
                                PointsRequired = (10 - Score);
                                RequiredColorOnScore = Color.FromHex("#FFFFFF");
                                PointsStatusText = Settings.myCPDScoreData.PointsRequiredText.Replace("<br/>", "\n");
                            }
                            PointsButtonText = Settings.myCPDScoreData.PlanToGetLinkText;
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    break;
            }
        }
    }


}
