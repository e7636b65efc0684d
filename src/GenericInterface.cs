/*
 * Contracts for platform-specific services. GenericImageInterface is an async image helper.
 * GenericInterface covers synchronous image resizing and size checks, PDF loading, file import
 * with a completion event, notifications, toasts, app lifecycle actions, and the app's version and
 * package name.
 */
using System;

namespace VELVONIA
{
    public interface GenericImageInterface
    {
        System.Threading.Tasks.Task<byte[]> ResizeImage(byte[] imageData);
        System.Threading.Tasks.Task<string> GetImageHeightWidth(byte[] imageData);
    }

    public interface GenericInterface
    {

        byte[] ResizeImage(byte[] imageData);
        bool CheckForLargeImage(byte[] imageData);
        string GetImageHeightWidth(byte[] imageData);

        void loadpdf();
        System.Threading.Tasks.Task<VELVONIA.ImportedFile> ImportFile(string descp);
        event EventHandler<ImportedFile> GetFileOnDownload;

        void Notify(string strMessage, int iValue);
        string AppVersion { get; }
        void ShowToast(string strMsg);
        void OnFinish();
        void KillApp();
        void ClearNotification();
        string GetPackageName();
    }
}
