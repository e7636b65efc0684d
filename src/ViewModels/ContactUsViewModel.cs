/*
 * Backs a contact form whose view binds Name, EmailAddress, Subject and Message.
 * SendBtnClickedCommand runs btnSendData, which checks those fields in order. It then builds a
 * ContactModel from the stored membership number and any attachment bytes and sends it through the
 * static Email_HelpRequired call. The bItem_Tapped flag blocks a second send while one is awaited,
 * and IsBusy and IsbtnEnabled are switched around the work so the view can show progress and lock
 * the button. After a successful send the text fields and the attachment prompt are reset, and
 * OnNavigatedTo clears the flag each time the page is shown.
 */
using System;
using System.Text.RegularExpressions;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Services;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Events;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using VELVONIA.Helpers;

namespace VELVONIA.ViewModels
{
    public class ContactUsViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        #region Public Properties
        public DelegateCommand BackImgTappedCommand { get; set; }
        public DelegateCommand SendBtnClickedCommand { get; set; }
        public DelegateCommand AttachImageTappedCommand { get; set; }

        /// <summary>
        /// Re-entry guard for btnSendData. It is set only once every field has passed validation,
        /// and it is reset after the send finishes, after any exception, and on each navigation to
        /// the page.
        /// </summary>
        bool bItem_Tapped = false;
        private bool _IsbtnEnabled=true;
        public bool IsbtnEnabled
        {
            get { return _IsbtnEnabled; }
            set { SetProperty(ref _IsbtnEnabled, value); }
        }
        string strActualImageName = "";
        string strImagePath = "";
        string strAppFilePath = "";
        string strActualFileName = "";
        /// <summary>
        /// Sent as AttachDocument in the ContactModel that btnSendData builds; byteImgArray is sent
        /// the same way as AttachImage.
        /// </summary>
        byte[] _bFileArray;
        public byte[] bFileArray
        {
            get { return _bFileArray; }
            set { SetProperty(ref _bFileArray, value); }
        }
        int _MembershipID;
        /// <summary>
        /// btnSendData fills this from the stored MembershipID setting. Unlike the other
        /// properties, its setter raises no property-changed notification.
        /// </summary>
        public int MembershipID
        {
            get { return _MembershipID; }
            set { _MembershipID = value; }
        }
        string _Name = "";
        string _Subject;
        string _EmailAddress;
        string _Message;
        ImageSource _SrcImage;
        byte[] _byteImgArray;
        MediaFile _file;

        Prism.Navigation.INavigationService _navigationService;
        GenericInterface _genericInterface;
        VELVONIA.ServiceCalls.IWebApiCalls _webapicalls;
        
        string strdescprition;
        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }
        public string Subject
        {
            get { return _Subject; }
            set { SetProperty(ref _Subject, value); }
        }
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { SetProperty(ref _EmailAddress, value); }
        }
        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }
        public ImageSource SrcImage
        {
            get { return _SrcImage; }
            set { SetProperty(ref _SrcImage, value);}
        }

        bool _ShowImgAttched;
        public bool ShowImgAttched
        {
            get { return _ShowImgAttched; }
            set { SetProperty(ref _ShowImgAttched, value); }
        }

        Aspect _SrcImgAspect;
        IPageDialogService _pageDialogService;
        public Aspect SrcImgAspect
        {
            get { return _SrcImgAspect; }
            set { SetProperty(ref _SrcImgAspect, value); }
        }
        
        LayoutOptions _SrcImgVerticalOptions = LayoutOptions.CenterAndExpand;
        public LayoutOptions SrcImgVerticalOptions
        {
            get { return _SrcImgVerticalOptions; }
            set { SetProperty(ref _SrcImgVerticalOptions, value); }
        }
        
        string _lblAttachment = "";
        public string lblAttachment
        {
            get { return _lblAttachment; }
            set { SetProperty(ref _lblAttachment, value); }
        }

        bool _ShowlblClickAttach;
        public bool ShowlblClickAttach
        {
            get { return _ShowlblClickAttach; }
            set { SetProperty(ref _ShowlblClickAttach, value); }
        }
        public byte[] byteImgArray
        {
            get { return _byteImgArray; }
            set { SetProperty(ref _byteImgArray, value); }
        }
        public MediaFile file
        {
            get { return _file; }
            set { SetProperty(ref _file, value); }
        }
        bool _IsBusy = false;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        private IEventAggregator _eventAggregator;

        #endregion
        public ContactUsViewModel(Prism.Navigation.INavigationService navigationService, IPageDialogService pageDialogService, VELVONIA.ServiceCalls.IWebApiCalls owebapicalls
            ,IEventAggregator eventAggregator
            , GenericInterface genericInterface
            )
        {
            try
            {
                _webapicalls = owebapicalls;
                _genericInterface = genericInterface;
                _eventAggregator = eventAggregator;
                _navigationService = navigationService;
                BackImgTappedCommand = new DelegateCommand(BackImgTapped);
                SendBtnClickedCommand = new DelegateCommand(btnSendData);
               _pageDialogService = pageDialogService;
                // Initial attachment state: the placeholder image "attachment.png" and the prompt
                // text. btnSendData restores these same two values after a successful send.
                ShowImgAttched = true;
                ShowlblClickAttach = true;
                SrcImage = "attachment.png";
                lblAttachment = "Click to send attachment";
              
            }
            catch (Exception ex)
            {



            }
        }
        /// <summary>
        /// Does nothing while a send is in flight. Validation stops at the first failing field and
        /// shows a toast, in this order: name, email, subject, message. IsbtnEnabled and IsBusy are
        /// set back to true and false both after a rejected field and after a completed send, so
        /// the button returns in either case.
        /// </summary>
        public async void btnSendData()
        {
            try
            {
                if (!bItem_Tapped)
                {
                    IsBusy = true;
                    IsbtnEnabled = false;

                    /// Validating Forms Data
                    if (string.IsNullOrEmpty(_Name))
                    {
                        _genericInterface.ShowToast("Please enter your name"); 
                    }
                    else if (string.IsNullOrEmpty(EmailAddress)||validateEmail())
                    {
                        _genericInterface.ShowToast("Please enter a valid email address");
                    }
                    else if (string.IsNullOrEmpty(Subject))
                    {
                        _genericInterface.ShowToast("Please enter subject");
                    }
                    else if (string.IsNullOrEmpty(Message))
                    {
                        _genericInterface.ShowToast("Please enter your details");
                    }
                    else
                    {
                        // Set only after validation has passed, so a rejected form never blocks
                        // later taps.
                        bItem_Tapped = true;
                        // A missing MembershipID setting becomes 0. A stored value that is not an
                        // integer makes Convert.ToInt32 throw, which ends in the catch block with
                        // the "Internal Server Error" toast.
                        if (!string.IsNullOrEmpty(VELVONIA.Helpers.Settings.GetValuewithKey("MembershipID")))
                        {
                            MembershipID = Convert.ToInt32(VELVONIA.Helpers.Settings.GetValuewithKey("MembershipID"));
                        }
                        else
                        {
                            MembershipID = 0;
                        }

                        VELVONIA.Models.ContactModel ContactapiProperties = new VELVONIA.Models.ContactModel()
                        {
                            MembershipID = MembershipID,
                            Name = Name,
                            Subject = Subject,
                            EmailAddress = EmailAddress,
                            Message = Message,
                            AttachImage = byteImgArray,
                            AttachDocument = bFileArray
                        };

                        // Calls the static WebApiCalls method, not the injected _webapicalls
                        // instance. A false result shows the error toast and keeps the entered
                        // text so it can be sent again.
                        if (await VELVONIA.ServiceCalls.WebApiCalls.Email_HelpRequired(ContactapiProperties))
                        {
                            _genericInterface.ShowToast("Email was sent successfully");

                            Name = "";//clear the data after success
                            EmailAddress = "";
                            Subject = "";
                            Message = "";
                            SrcImage = "attachment.png";
                            lblAttachment = "Click to send attachment";
                        }
                        else
                        { _genericInterface.ShowToast("Internal Server Error"); }

                        bItem_Tapped = false;
                    }
                    IsbtnEnabled = true;
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the network call or from parsing MembershipID, resets the
                // guard, the button and the busy state so the form can be sent again.
                bItem_Tapped = false;
                IsbtnEnabled = true;
                IsBusy = false;
                _genericInterface.ShowToast("Internal Server Error");
            }
        }

        private bool validateEmail()
        {
            string strregex = @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";
            if (Regex.IsMatch(EmailAddress, strregex) == true)
            {
                    return false;

            }
            else
            {
                return true;
            }

        }


        /// <summary>
        /// A failure in the back navigation is caught and ignored, so the user stays on the page.
        /// </summary>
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

        /// <summary>
        /// Clears the guard each time the page appears, so a flag still set when the page was left
        /// does not block sending on return.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            bItem_Tapped = false;
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
    }
}
