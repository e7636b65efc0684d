// The phone head's own part, for this machine: what the Android or iOS project (not in this
// repository) does on a phone. It implements GenericInterface and GenericImageInterface, registers
// them with the DependencyService and the container, and shows what the app asks it to show
// through the phone host stand-in (stubs/PhoneHost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PhoneHost;
using Prism.Events;
using Prism.Unity;
using SkiaSharp;
using Unity;
using VELVONIA;
using VELVONIA.Events;
using Xamarin.Forms;

public class PhoneHead : GenericInterface, GenericImageInterface, IPlatformInitializer
{
    /// <summary>Photos whose longer side exceeds this are scaled down before they are sent.</summary>
    const int MaxSide = 1280;

    readonly List<int> notifications = new List<int>();

    public event EventHandler<ImportedFile> GetFileOnDownload;

    public void RegisterTypes(IUnityContainer container)
    {
        DependencyService.RegisterSingleton<GenericInterface>(this);
        DependencyService.RegisterSingleton<GenericImageInterface>(this);
        container.RegisterInstance<GenericInterface>(this);
        container.RegisterInstance<GenericImageInterface>(this);
    }

    public string AppVersion => global::Version.Plugin.CrossVersion.Current.Version;

    public string GetPackageName() => "com.landetec.velvonia";

    public void ShowToast(string strMsg)
    {
        Phone.Record("Toast", strMsg);
        VELVONIA.Helpers.Settings.isToastVisible = "1";
    }

    public void Notify(string strMessage, int iValue)
    {
        notifications.Add(iValue);
        Phone.Record("Notification", strMessage);
    }

    /// <summary>The user taps the latest notification.</summary>
    public void TapNotification()
    {
        var value = notifications[notifications.Count - 1];
        notifications.RemoveAt(notifications.Count - 1);
        Events().GetEvent<NotificationTappedEvent>().Publish(value);
    }

    public void ClearNotification() => notifications.Clear();

    public void KillApp() => Phone.End("KillApp");

    public void OnFinish() => Phone.End("OnFinish");

    /// <summary>Takes the document the user chose; the file arrives through GetFileOnDownload after
    /// this returns.</summary>
    public Task<ImportedFile> ImportFile(string descp)
    {
        var path = Phone.ChooseFile();
        if (path == null)
            return Task.FromResult<ImportedFile>(null);
        var file = new ImportedFile(Path.GetFileName(path), File.ReadAllBytes(path), path);
        Device.BeginInvokeOnMainThread(() => GetFileOnDownload?.Invoke(this, file));
        return Task.FromResult(file);
    }

    /// <summary>Takes the document the user chose and hands it to the app, as the Android head does.</summary>
    public void loadpdf()
    {
        var path = Phone.ChooseFile();
        if (path == null)
            return;
        Events().GetEvent<CallMainPageEvent>().Publish(new CheckFileParamerts { name = Path.GetFileName(path), Result = File.ReadAllBytes(path), filePath = path });
    }

    static IEventAggregator Events() => ((PrismApplication)Application.Current).Container.Resolve<IEventAggregator>();

    public bool CheckForLargeImage(byte[] imageData)
    {
        var info = SKBitmap.DecodeBounds(imageData);
        return Math.Max(info.Width, info.Height) > MaxSide;
    }

    public byte[] ResizeImage(byte[] imageData)
    {
        using (var bitmap = SKBitmap.Decode(imageData))
        {
            var scale = (float)MaxSide / Math.Max(bitmap.Width, bitmap.Height);
            if (scale >= 1)
                return imageData;
            using (var resized = bitmap.Resize(new SKImageInfo((int)(bitmap.Width * scale), (int)(bitmap.Height * scale)), SKFilterQuality.Medium))
            using (var data = resized.Encode(SKEncodedImageFormat.Jpeg, 90))
                return data.ToArray();
        }
    }

    public string GetImageHeightWidth(byte[] imageData)
    {
        var info = SKBitmap.DecodeBounds(imageData);
        return info.Height + "," + info.Width;
    }

    Task<byte[]> GenericImageInterface.ResizeImage(byte[] imageData) => Task.FromResult(ResizeImage(imageData));

    Task<string> GenericImageInterface.GetImageHeightWidth(byte[] imageData) => Task.FromResult(GetImageHeightWidth(imageData));
}
