/*
 * Backs a form for claiming points for one activity. The user picks start and end dates, writes a
 * description, may attach a photo or a document, and sends the request to the web API.
 * OnNavigatedTo loads the activity and clears the form. The attachment menu routes to camera,
 * gallery or document pickers, whose results pass through DisplayImage or CheckFileType; these
 * enforce a 5 MB limit and fill byteImgArray, bFileArray and the name fields. SendRequest disables
 * Send, validates, asks before sending without evidence, and hands those shared fields to
 * SaveDataAsync, which checks connectivity, saves and navigates to MyActivity.
 */
using VELVONIA.Events;
using VELVONIA.Helpers;
using VELVONIA.Models;
using VELVONIA.ServiceCalls;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VELVONIA.ViewModels
{
    public class ClaimYourPointsViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Base name of the chosen image without folder or extension, or the full name of a non-pdf
        /// file from CheckFileType; sent as the image name.
        /// </summary>
        private string strActualImageName = "";
        private string strImagePath = "";
        /// <summary>
        /// Description field of the last accepted document, copied in CheckFileType and cleared by
        /// Refresh.
        /// </summary>
        private string strAppFilePath = "";
        /// <summary>
        /// Message of the last failing check in Validate, shown by SendRequest when validation
        /// fails.
        /// </summary>
        private string strValidate = "";
        private string _DetailsEditor = "";
        /// <summary>
        /// Name of the chosen pdf, sent with bFileArray; emptied by DropAttachment and Refresh.
        /// </summary>
        private string strActualFileName = "";
        private bool _EnableAttachmants = true;
        public DelegateCommand<object> StartDateSelectedCommand { get; set; }
        public DelegateCommand<object> EndDateSelectedCommand { get; set; }
        public DelegateCommand SendRequestCommand { get; set; }
        public DelegateCommand ResetRequestCommand { get; set; }
        public DelegateCommand BackImgTappedCommand { get; set; }
        public DelegateCommand AttachImageTappedCommand { get; set; }
        private INavigationService _navigationService;
        private IPageDialogService _pageDialogService;
        private IWebApiCalls _webapicalls;
        private IEventAggregator _eventAggregator;
        private GenericInterface _genericInterface;
        /// <summary>
        /// Guard so that only the first GetFileOnDownload event after each "Attach Document" choice
        /// reaches CheckFileType; AttachImageTapped resets it to false.
        /// </summary>
        bool _bIsTapped = false;
        DateTime _StartDate, _EndDate;
        string _ActivityName;
        int _ActivityID;
        string _Points;
        MediaFile _file;
        byte[] _byteImgArray;
        /// <summary>
        /// Passed to ImportFile and set to an empty string after each validated send; it has no
        /// initializer, so it is null until that first send.
        /// </summary>
        private string strdescprition;
        ImageSource _SrcImage;
        bool _ShowImgAttched;
        string _lblAttachment;
        bool _ShowlblClickAttach;
        byte[] _bFileArray;
        Activity _ActivityModel;
        PointsRequest _PointsRequest;
        bool _IsBusy;
        bool _IsBtnSendEnabled;
        bool _IsBtnResetEnabled;
        bool _IsSaving;
        string _StartDateText;
        string _EndDateText;
        Aspect _SrcImgAspect;
        LayoutOptions _SrcImgVerticalOptions = LayoutOptions.CenterAndExpand;

        public Activity ActivityModel
        {
            get { return _ActivityModel; }
            set { SetProperty(ref _ActivityModel, value); }
        }

        public bool IsBtnResetEnabled
        {
            get { return _IsBtnResetEnabled; }
            set { SetProperty(ref _IsBtnResetEnabled, value); }
        }

        public bool IsBtnSendEnabled
        {
            get { return _IsBtnSendEnabled; }
            // Reset follows Send: disabling Send while a request is in flight also disables Reset,
            // and re-enabling Send turns Reset back on.
            set
            {
                if (value == true)
                {
                    IsBtnResetEnabled = true;
                }
                else
                {
                    IsBtnResetEnabled = false;
                }
                SetProperty(ref _IsBtnSendEnabled, value);
            }
        }

        public bool IsSaving
        {
            get { return _IsSaving; }
            set { SetProperty(ref _IsSaving, value); }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        public string Points
        {
            get { return _Points; }
            set { SetProperty(ref _Points, value); }
        }

        public string ActivityName
        {
            get { return _ActivityName; }
            set { SetProperty(ref _ActivityName, value); }
        }

        public int ActivityID
        {
            get { return _ActivityID; }
            set { SetProperty(ref _ActivityID, value); }
        }

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { SetProperty(ref _EndDate, value); }
        }

        public DateTime StartDate
        {
            get { return _StartDate; }
            set { SetProperty(ref _StartDate, value); }
        }

        /// <summary>
        /// Current camera or gallery photo; DisplayImage and CheckFileType dispose and drop it when
        /// a file is too large.
        /// </summary>
        public MediaFile file
        {
            get { return _file; }
            set { SetProperty(ref _file, value); }
        }
        /// <summary>
        /// Image bytes that will be sent, after any resizing; also read by the image source lambdas
        /// each time the picture loads.
        /// </summary>
        public byte[] byteImgArray
        {
            get { return _byteImgArray; }
            set { SetProperty(ref _byteImgArray, value); }
        }

        /// <summary>
        /// Either the placeholder set from the "attachment.png" string, which becomes a
        /// FileImageSource, or a stream source for a chosen photo; SendRequest tests which one it
        /// holds.
        /// </summary>
        public ImageSource SrcImage
        {
            get { return _SrcImage; }
            set { SetProperty(ref _SrcImage, value); }
        }


        /// <summary>
        /// Also serves as state: while it holds the default text and SrcImage is the placeholder,
        /// SendRequest treats the claim as having no evidence. CheckFileType replaces it with the
        /// document name.
        /// </summary>
        public string lblAttachment
        {
            get { return _lblAttachment; }
            set { SetProperty(ref _lblAttachment, value); }
        }

        public bool ShowImgAttched
        {
            get { return _ShowImgAttched; }
            set { SetProperty(ref _ShowImgAttched, value); }
        }

        public string DetailsEditor
        {
            get { return _DetailsEditor; }
            set { SetProperty(ref _DetailsEditor, value); }
        }

        public bool ShowlblClickAttach
        {
            get { return _ShowlblClickAttach; }
            set { SetProperty(ref _ShowlblClickAttach, value); }
        }

        /// <summary>
        /// Bytes of the chosen pdf, set only by CheckFileType when the extension is exactly "pdf".
        /// </summary>
        public byte[] bFileArray
        {
            get { return _bFileArray; }
            set { SetProperty(ref _bFileArray, value); }
        }

        public bool EnableAttachmants
        {
            get { return _EnableAttachmants; }
            set { SetProperty(ref _EnableAttachmants, value); }
        }

        /// <summary>
        /// Null means the start date has not been picked; Validate uses the text, not StartDate, to
        /// detect that.
        /// </summary>
        public string StartDateText
        {
            get { return _StartDateText; }
            set { SetProperty(ref _StartDateText, value); }
        }

        public string EndDateText
        {
            get { return _EndDateText; }
            set { SetProperty(ref _EndDateText, value); }
        }

        public Aspect SrcImgAspect
        {
            get { return _SrcImgAspect; }
            set { SetProperty(ref _SrcImgAspect, value); }
        }

        public LayoutOptions SrcImgVerticalOptions
        {
            get { return _SrcImgVerticalOptions; }
            set { SetProperty(ref _SrcImgVerticalOptions, value); }
        }

        /// <summary>
        /// Stores the services, creates the commands and shows the empty attachment placeholder. It
        /// also subscribes CheckFileType to CallMainPageEvent, so any file published on that event
        /// goes through the same size and type checks as a picked document.
        /// </summary>
        public ClaimYourPointsViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IWebApiCalls owebapicalls, IEventAggregator eventAggregator, GenericInterface genericInterface)
        {
            _webapicalls = owebapicalls;
            _eventAggregator = eventAggregator;
            _genericInterface = genericInterface;

            StartDateSelectedCommand = new DelegateCommand<object>(StartDateSelected);
            EndDateSelectedCommand = new DelegateCommand<object>(EndDateSelected);
            SendRequestCommand = new DelegateCommand(SendRequest);
            ResetRequestCommand = new DelegateCommand(ResetRequest);
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            ShowImgAttched = true;
            ShowlblClickAttach = true;
            SrcImage = "attachment.png";
            lblAttachment = "Click to send attachment";
            //Common commands for attachment
            _eventAggregator.GetEvent<CallMainPageEvent>().Subscribe(CheckFileType);
            BackImgTappedCommand = new DelegateCommand(BackImgTapped);

            AttachImageTappedCommand = new DelegateCommand(AttachImageTapped);

        }
        /// <summary>
        /// Shows the attachment menu and runs the handler that matches the button text returned.
        /// "Dismiss" or any other result does nothing. Choosing a document resets _bIsTapped, so
        /// the next download event is handled once.
        /// </summary>
        private async void AttachImageTapped()
        {
            try
            {
                string Imageaction = await _pageDialogService.DisplayActionSheetAsync("Select Mode", "Dismiss", null, "Attach Pic From Camera", "Attach Pic From Gallery", "Attach Document");
                if (Imageaction == "Attach Pic From Camera")
                {
                    ActionSheetCamera();
                }
                else if (Imageaction == "Attach Pic From Gallery")
                {
                    ActionSheetGallery();
                }
                else if (Imageaction == "Attach Document")
                {
                    _bIsTapped = false;
                    ActionSheetDocument();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Casts the selected value to DateTime, so a null or non-date argument throws and the
        /// empty catch ignores it. The alert is not awaited and the dates are not changed; Validate
        /// checks the order again before sending.
        /// </summary>
        private void EndDateSelected(object date)
        {
            try
            {
                DateTime Edate = (DateTime)date;
                if (EndDate < StartDate)
                {
                    _pageDialogService.DisplayAlertAsync("Alert", "End Date cannot be before Start Date", "OK");
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Warns when the picked start date falls after the current EndDate. Nothing is reverted,
        /// so the warning is advisory and Validate still blocks sending.
        /// </summary>
        private void StartDateSelected(object date)
        {
            try
            {
                DateTime Sdate = (DateTime)date;
                if (Sdate > EndDate)
                {
                    _pageDialogService.DisplayAlertAsync("Alert", "Start Date cannot be after End Date", "OK");
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Drops the previous image bytes, file and document before a new attachment is chosen, so a
        /// cancelled choice leaves nothing to send and a photo replaces an earlier document.
        /// </summary>
        private void DropAttachment()
        {
            byteImgArray = null;
            file = null;
            bFileArray = null;
            strActualFileName = "";
        }
        public void ActionSheetCamera()
        {
            DropAttachment();
            CaptureCameraImage();
        }
        public void ActionSheetGallery()
        {
            DropAttachment();
            GetGalleryImage();
        }
        /// <summary>
        /// Clears the attachment and the picture, then asks the platform service for a document. On
        /// Android only loadpdf is called and no handler is attached here, so this path reaches
        /// CheckFileType only through the constructor's CallMainPageEvent subscription.
        /// </summary>
        public async void ActionSheetDocument()
        {
            DropAttachment();
            RefreshImage();
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<GenericInterface>().loadpdf();
            }
            else
            {
                // IsBusy covers only the import call. The handler is attached after ImportFile's
                // task finishes. Removing it first keeps a single subscription on the service,
                // since DependencyService.Get returns a shared instance by default, however often
                // documents are picked.
                IsBusy = true;
                await DependencyService.Get<GenericInterface>().ImportFile(strdescprition);
                IsBusy = false;
                DependencyService.Get<GenericInterface>().GetFileOnDownload -= ObjDepService_GetFileOnDownload;
                DependencyService.Get<GenericInterface>().GetFileOnDownload += ObjDepService_GetFileOnDownload;
            }

        }
        /// <summary>
        /// Copies the imported file's content, name and description into CheckFileParamerts, so
        /// documents from this path and from CallMainPageEvent share one check.
        /// </summary>
        void ObjDepService_GetFileOnDownload(object sender, ImportedFile e)
        {
            try
            {
                if (!_bIsTapped)
                {
                    _bIsTapped = true;
                    CheckFileParamerts objparams = new CheckFileParamerts();
                    objparams.Result = e.Content;
                    objparams.name = e.FileName;
                    objparams.filePath = e.Description;



                    CheckFileType(objparams);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Takes a photo, saves it to the album, reads its bytes, shrinks them when the platform
        /// service reports a large image, and passes the result to DisplayImage. A cancelled
        /// capture returns null and only resets the placeholder. Any exception, including a media
        /// plugin failure, is shown in an error alert.
        /// </summary>
        public async void CaptureCameraImage()
        {
            if (file != null)
            {
                file.Dispose();
            }

            // The media plugin must be initialised before its camera capability flags are read.
            await CrossMedia.Current.Initialize();
            try
            {
                //To check wheather the device has camera and picksphotoFrom gellary
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await _pageDialogService.DisplayAlertAsync("No Camera", ":( No camera available.", "OK");
                    return;
                }
                //To Take Picture and to save it in user's picture folder in gallery
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    PhotoSize = PhotoSize.Full,
                    CompressionQuality = 100
                });
                if (file == null)
                {
                    RefreshImage();
                    return;
                }

                // The returned stream is already disposed, but MemoryStream.ToArray still works
                // after disposal, so the bytes can be copied repeatedly.
                MemoryStream memoryImage = GetMemoryStreamImage(file);
                if (Device.RuntimePlatform == Device.Android)
                {
                    // On Android the resized bytes are shown, sent and passed to DisplayImage, so
                    // the 5 MB limit there applies after resizing.
                    if (DependencyService.Get<GenericInterface>().CheckForLargeImage(memoryImage.ToArray()))
                        byteImgArray = DependencyService.Get<GenericInterface>().ResizeImage(memoryImage.ToArray());
                    else
                        byteImgArray = memoryImage.ToArray();
                    ImageSource src = ImageSource.FromStream(() => new MemoryStream(byteImgArray));
                    DisplayImage(src, file, byteImgArray);
                    return;
                }
                byte[] imageArray;
                using (Stream streamRecieved = file.GetStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    streamRecieved.CopyTo(ms);
                    imageArray = ms.ToArray();
                }
                // On other platforms too the resized bytes are passed to DisplayImage.
                if (DependencyService.Get<GenericInterface>().CheckForLargeImage(memoryImage.ToArray()))
                    byteImgArray = await DependencyService.Get<GenericImageInterface>().ResizeImage(memoryImage.ToArray());
                else
                    byteImgArray = memoryImage.ToArray();

                ImageSource imgsrc = ImageSource.FromStream(() => new MemoryStream(byteImgArray));
                DisplayImage(imgsrc, file, byteImgArray);

            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "Cancel");
            }
        }
        /// <summary>
        /// Lets the user pick a photo, then shows it through DisplayImage. On Android the original
        /// bytes go through unresized, so the 5 MB limit applies to the picked file as is.
        /// Elsewhere, large images are resized first through the awaited image service.
        /// </summary>
        public async void GetGalleryImage()
        {

            if (file != null)
            {
                file.Dispose();
            }
            await CrossMedia.Current.Initialize();
            try
            {

                //To check wheather the device has camera and picksphotoFrom gellary
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await _pageDialogService.DisplayAlertAsync("Sorry", "U Cant Pick Photo From Gallery", "OK");
                    return;
                }
                // Returns null when the user cancels the picker, which only restores the
                // placeholder.
                file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions() { PhotoSize = PhotoSize.Full, CompressionQuality = 100 });

                if (file == null)
                {
                    RefreshImage();
                    return;
                }

                MemoryStream memoryImage = GetMemoryStreamImage(file);

                if (Device.RuntimePlatform == Device.Android)
                {
                    byteImgArray = memoryImage.ToArray();

                    ImageSource src = ImageSource.FromStream(() => new MemoryStream(byteImgArray));
                    DisplayImage(src, file, memoryImage.ToArray());
                    return;
                }
                byte[] imageArray;
                using (Stream streamRecieved = file.GetStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    streamRecieved.CopyTo(ms);
                    imageArray = ms.ToArray();

                }

                // Resizing happens before the size check in DisplayImage, so an image over 5 MB
                // can still be accepted if the resized result is smaller.
                if (DependencyService.Get<GenericInterface>().CheckForLargeImage(imageArray))
                    byteImgArray = await DependencyService.Get<GenericImageInterface>().ResizeImage(imageArray);
                else
                    byteImgArray = imageArray;

                ImageSource imgsrc = ImageSource.FromStream(() => new MemoryStream(byteImgArray));
                DisplayImage(imgsrc, file, byteImgArray);
            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "Cancel");
            }
        }

        /// <summary>
        /// Copies the whole media stream into a new MemoryStream and returns it disposed. Only
        /// ToArray and similar members stay usable, and a null file gives null.
        /// </summary>
        public MemoryStream GetMemoryStreamImage(MediaFile objFile)
        {
            MemoryStream memoryImage = null;
            if (objFile != null)
            {
                using (memoryImage = new MemoryStream())
                using (Stream streamMedia = objFile.GetStream())
                {
                    streamMedia.CopyTo(memoryImage);
                }
            }
            return memoryImage;

        }
        /// <summary>
        /// Accepts the image when its size in whole mebibytes is below 5. Integer division means
        /// 5,000,000 bytes gives 4 and passes, while 5,242,880 bytes gives 5 and is rejected. On
        /// acceptance it keeps the file, takes the name from the path, and switches the picture to
        /// fill its area.
        /// </summary>
        public async void DisplayImage(ImageSource imgSource, MediaFile objFile, byte[] byteArray)
        {
            if (byteArray.Length / 1048576 < 5)
            {

                file = objFile;

                // Takes the last "/" segment and keeps the text before its first dot:
                // "/x/IMG_7.jpg" gives "IMG_7", and "a.b.jpg" gives "a".
                string strPath = file.Path;
                string[] arrPath = strPath.Split('/');
                string[] arrPathFrmLast = arrPath[arrPath.Length - 1].Split('.');
                strActualImageName = arrPathFrmLast[0];

                strImagePath = file.Path;

                //// To display image in the image Control
                #region File Selected is an iMAGE
                SrcImage = imgSource;
                ShowImgAttched = true;
                lblAttachment = "Click to send attachment";
                ShowlblClickAttach = false;

                SrcImgAspect = Aspect.AspectFill;
                SrcImgVerticalOptions = LayoutOptions.FillAndExpand;
            }
            else
            {
                // The caller has already stored objFile in file, so the cleanup below disposes the
                // rejected photo and drops its bytes.
                RefreshImage();
                await _pageDialogService.DisplayAlertAsync("Alert", "Filesize is too large, should be less than 5MB", "OK");

                if (file != null)
                {
                    byteImgArray = null;
                    file.Dispose();
                    file = null;
                }

            }
            #endregion
        }
        /// <summary>
        /// Applies the same 5 MB rule as DisplayImage to an imported file. The extension is the
        /// text after the last dot of the last "/" segment, so "x/report.v2.pdf" gives "pdf". "doc"
        /// and "docx" are refused. A pdf fills bFileArray, and any other extension is stored as
        /// image bytes. In both accepted cases the label shows the file name and the picture stays
        /// the placeholder.
        /// </summary>
        public async void CheckFileType(CheckFileParamerts oCheckFileParamerts)
        {
            if (oCheckFileParamerts.Result.Length / 1048576 < 5)
            {
                string[] arrFileNameCharSplit = oCheckFileParamerts.name.Split('/');
                string[] arrFileName = arrFileNameCharSplit[arrFileNameCharSplit.Length - 1].Split('.');
                // A file with no dot yields its whole name as the "extension" and takes the image
                // branch.
                if (arrFileName[arrFileName.Length - 1] == "doc" || arrFileName[arrFileName.Length - 1] == "docx")
                {
                    await _pageDialogService.DisplayAlertAsync("Alert", "Only pdf allowed", "OK");
                }
                else
                {
                    lblAttachment = oCheckFileParamerts.name;
                    ShowlblClickAttach = true;
                    SrcImage = "attachment.png";
                    ShowImgAttched = false;
                    strAppFilePath = oCheckFileParamerts.filePath;
                    if (arrFileName[arrFileName.Length - 1] == "pdf")
                    {

                        strActualFileName = oCheckFileParamerts.name;

                        bFileArray = oCheckFileParamerts.Result;
                    }
                    else
                    {
                        strActualImageName = oCheckFileParamerts.name;
                        byteImgArray = oCheckFileParamerts.Result;
                    }

                }
            }
            else
            {

                await _pageDialogService.DisplayAlertAsync("Alert", "Filesize is too large, should be less than 5MB", "OK");
                // Only a camera or gallery file is disposed here; document bytes from this call
                // were never stored.
                if (file != null)
                {
                    byteImgArray = null;
                    file.Dispose();
                    file = null;
                }

            }
        }
        /// <summary>
        /// Runs every check and does not stop at the first failure, so a later failure overwrites
        /// strValidate. With an empty description and no dates, the shown message is "Please select
        /// Start Date". Future checks compare the date part with the current time, so today passes
        /// and tomorrow fails.
        /// </summary>
        private bool Validate()
        {
            bool bSuccess = true;

            strValidate = "";

            if (DetailsEditor.Trim() == "")
            {
                strValidate = "Please enter Description";
                bSuccess = false;
            }



            // Both texts null means no date was picked; the else-if chain below then matches
            // nothing, so this message stays.
            if (StartDateText == null && EndDateText == null)
            {
                strValidate = "Please select Start Date";

                bSuccess = false;
            }
            if (StartDateText != null && EndDateText == null)
            {
                strValidate = "Please select End Date";

                bSuccess = false;
            }
            else if (StartDateText == null && EndDateText != null)
            {
                strValidate = "Please select Start Date";

                bSuccess = false;
            }
            else if (StartDateText != null && EndDateText != null)
            {
                if (StartDate.Date > EndDate.Date)
                {
                    strValidate = "Start Date cannot be greater than End Date";

                    bSuccess = false;
                }
                if (StartDate.Date > DateTime.Now)
                {
                    strValidate = "Start Date cannot be a Future Date";

                    bSuccess = false;
                }
                if (EndDate.Date > DateTime.Now)
                {
                    strValidate = "End Date cannot be a Future Date";

                    bSuccess = false;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Clears the form after an accepted request and disposes and drops the media file.
        /// </summary>
        public async void SavedSucessfully()
        {
            Refresh();
            if (file != null)
            {
                file.Dispose();
                file = null;
            }

        }
        /// <summary>
        /// Returns the whole form to its empty state: placeholder picture, today's dates with the
        /// date texts unset, and empty description and names. Attachment bytes are left in place.
        /// Because the label and icon are reset, though, SendRequest treats the form as having no
        /// evidence and sends null arrays.
        /// </summary>
        private void Refresh()
        {
            SrcImgAspect = Aspect.AspectFit;
            SrcImgVerticalOptions = LayoutOptions.CenterAndExpand;
            SrcImage = "attachment.png";
            lblAttachment = "Click to send attachment";
            ShowImgAttched = true;
            ShowlblClickAttach = true;
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            StartDateText = null;
            EndDateText = null;

            DetailsEditor = "";
            strActualImageName = "";
            strActualFileName = "";
            strAppFilePath = "";
        }
        /// <summary>
        /// Restores only the placeholder picture and label, leaving dates, description and stored
        /// bytes untouched.
        /// </summary>
        private void RefreshImage()
        {
            SrcImgAspect = Aspect.AspectFit;
            SrcImgVerticalOptions = LayoutOptions.CenterAndExpand;
            SrcImage = "attachment.png";
            lblAttachment = "Click to send attachment";
            ShowImgAttched = true;
            ShowlblClickAttach = true;
        }
        private void ResetRequest()
        {
            Refresh();
        }
        /// <summary>
        /// Runs only while Send is enabled and disables it at once, so repeated taps cannot start a
        /// second save. Validation failure or declining the no-evidence prompt re-enables it. A
        /// photo shown through DisplayImage keeps the default label but sets a stream source, so it
        /// takes the else branch and is sent.
        /// </summary>
        public async void SendRequest()
        {
            if (IsBtnSendEnabled == true)
            {
                IsBtnSendEnabled = false;
                // The stream is read but its result is not used below.
                MemoryStream memoryImage = GetMemoryStreamImage(file);
                byte[] bImageArray = null;

                if (byteImgArray != null)
                    bImageArray = byteImgArray;



                if (Validate() == true)
                {

                    if (lblAttachment == "Click to send attachment" && SrcImage is FileImageSource)
                    {
                        if (((FileImageSource)SrcImage).File == "attachment.png")
                        {
                            if (await _pageDialogService.DisplayAlertAsync("", "You have not attached any evidence for your claim. \n Do you wish to proceed?", "Yes", "No"))
                            {
                                bFileArray = null;
                                bImageArray = null;
                                strActualFileName = null;
                                strActualImageName = null;
                                // SaveDataAsync is not awaited, so strdescprition is cleared while
                                // the save is still running.
                                SaveDataAsync(bImageArray, bFileArray, StartDate.ToString(), EndDate.ToString(), DetailsEditor, strActualFileName, strActualImageName);
                            }
                            else
                            {
                                IsBtnSendEnabled = true;
                            }
                        }
                    }
                    else
                    {
                        // Dates go out as current-culture text and are parsed back with the same
                        // culture in SaveDataAsync.
                        SaveDataAsync(bImageArray, bFileArray, StartDate.ToString(), EndDate.ToString(), DetailsEditor, strActualFileName, strActualImageName);
                    }
                    strdescprition = "";


                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Alert", strValidate, "OK");
                    IsBtnSendEnabled = true;
                }
            }
        }

        /// <summary>
        /// Builds a PointsRequest from the form and the stored membership ID, checks connectivity,
        /// then saves. Dates are re-emitted as month/day/year without padding, so month 3, day 5
        /// becomes "3/5/" followed by the year. Any exception, such as a non-numeric stored
        /// membership ID, ends in the catch, which clears IsSaving and re-enables Send.
        /// </summary>
        public async void SaveDataAsync(byte[] bImageArray, byte[] bFileArray, string strStartDate, string strEndDate, string strDescription, string strActualFileName, string strActualImageName)
        {
            try
            {
                IsSaving = true;
                string sysFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                PointsRequest PointModel = new PointsRequest();

                if (!string.IsNullOrEmpty(Settings.GetValuewithKey("MembershipID")))
                {
                    PointModel.MembershipID = Convert.ToInt32(Settings.GetValuewithKey("MembershipID"));
                }
                PointModel.IIMSEventID = 0;
                PointModel.ActivityID = ActivityID;
                PointModel.ActivityName = ActivityName;

                if (strStartDate != "" && strStartDate != null)
                {
                    DateTime tSDate = Convert.ToDateTime(strStartDate);
                    PointModel.StartDate = tSDate.Month + "/" + tSDate.Day + "/" + tSDate.Year;
                }
                else
                {
                    PointModel.StartDate = "";
                }
                if (strEndDate != "" && strEndDate != null)
                {
                    DateTime tEDate = Convert.ToDateTime(strEndDate);
                    PointModel.EndDate = tEDate.Month + "/" + tEDate.Day + "/" + tEDate.Year;
                }
                else
                {
                    PointModel.EndDate = "";
                }
                PointModel.Description = strDescription;
                PointModel.Status = 1;
                PointModel.EditedBy = 1001;
                PointModel.EditedOn = DateTime.Now;

                PointModel.EventActivityName = ActivityName;

                bool result = false;
                // On Android without Wi-Fi, reachability of a public host on port 80 within 5000
                // ms stands for being online; otherwise the plugin's IsConnected flag is used.
                if (Device.OS == TargetPlatform.Android)
                {
                    if (CrossConnectivity.Current.ConnectionTypes.Contains(ConnectionType.WiFi))
                    {
                        result = CrossConnectivity.Current.IsConnected;
                    }
                    else
                    {
                        result = await CrossConnectivity.Current.IsRemoteReachable("https://www.google.com", 80, 5000);
                    }
                }
                else
                {
                    result = CrossConnectivity.Current.IsConnected;
                }
                if (result)
                {
                    if (await _webapicalls.CheckForGoodConnectivity())
                    {
                        // The save is awaited before the yearly list is fetched, so the list holds
                        // the new request, and the success toast waits for the save result.
                        // The reply is expected as "OK,id,name". Anything whose first field is not
                        // "OK" counts as a failure. A short "OK" reply would throw and be caught
                        // below, which re-enables Send.
                        string[] strMessage = (await _webapicalls.SavePointRequestData(PointModel, bImageArray, bFileArray, strActualFileName, strActualImageName, sysFormat)).Split(',');
                        Settings.MyActivityListData = await _webapicalls.GetMembersYearlyData(new Member() { MembershipID = Convert.ToInt32(Settings.GetValuewithKey("MembershipID")) });
                        if (strMessage[0] == "OK")
                        {
                            _genericInterface.ShowToast("Success! \n Your request is submitted for approval.\n A notification email has been sent.");
                            PointModel.PointsRequestID = Convert.ToInt32(strMessage[1]);
                            PointModel.EventActivityName = strMessage[2];
                            SavedSucessfully();

                        }
                        else
                        {
                            _genericInterface.ShowToast("Error occured while saving data");
                            _genericInterface.Notify(PointModel.EventActivityName, -902);
                        }
                        // Both success and failure navigate to MyActivity. After a failure, Send
                        // stays disabled until OnNavigatedTo enables it when the page is shown
                        // again.
                        IsSaving = false;
                        await _navigationService.NavigateAsync("MyActivity", animated: true);

                    }
                    else
                    {
                        IsSaving = false;
                        IsBtnSendEnabled = true;
                        _genericInterface.ShowToast("Low internet connectivity");
                    }
                }
                else
                {

                    IsSaving = false;
                    IsBtnSendEnabled = true;
                    _genericInterface.ShowToast("Check your Network Connection");
                }
            }
            catch (Exception)
            {
                IsSaving = false;
                IsBtnSendEnabled = true;
            }
        }
        /// <summary>
        /// Goes back only when the stored flag is "0". With any other value, the tap waits 2000 ms
        /// and sets the flag to "0" without navigating, so a later tap goes back.
        /// </summary>
        private async void BackImgTapped()
        {
            try
            {
                if (Settings.GetValuewithKey("isToastVisible")=="0")
                {
                    await _navigationService.GoBackAsync(animated: true);
                }
                else
                {
                    await Task.Delay(2000);
                    Settings.SetValuewithKey("isToastVisible", "0");
                }
            }
            catch (Exception ex)
            {

            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Runs on each arrival: resets the toast flag, enables both buttons, loads the activity
        /// and clears the form. Points get a label: "1 - 4" and numbers above 1 give "Points",
        /// while "1" or "0" give "Point". A non-numeric value throws in Convert.ToInt32; the catch
        /// then skips Refresh, so the form is not cleared.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                Settings.SetValuewithKey("isToastVisible", "0");
                IsBtnResetEnabled = true;
                IsBtnSendEnabled = true;
                if (parameters.ContainsKey("ActivityModel"))
                {
                    ActivityModel = (Activity)parameters["ActivityModel"];
                    ActivityID = ActivityModel.ActivityID;
                    ActivityName = ActivityModel.Description;
                    if (ActivityModel.Points == "1 - 4")
                    {
                        Points = ActivityModel.Points + " Points";
                    }
                    else if (Convert.ToInt32(ActivityModel.Points) > 1)
                    {
                        Points = ActivityModel.Points + " Points";
                    }
                    else
                    {
                        Points = ActivityModel.Points + " Point";
                    }
                }
                // Runs after the activity is read so that a revisit starts with an empty form.
                Refresh();
            }
            catch (Exception ex)
            {

            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
    }
}
