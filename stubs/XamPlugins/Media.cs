// Stand-in for Xam.Plugin.Media (not served here): this machine has no camera, so taking a photo
// is not supported and answers null; picking a photo from the gallery takes the next file the
// user chooses from PhoneHost.Phone.FileChoices (none queued means the user cancelled).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full
    }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    /// <summary>A chosen photo: its path, and a fresh stream of the file on each GetStream call.</summary>
    public sealed class MediaFile : IDisposable
    {
        bool disposed;

        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(MediaFile));
            return File.OpenRead(Path);
        }

        public void Dispose() => disposed = true;
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly MediaImplementation current = new MediaImplementation();

        public static MediaImplementation Current => current;
    }

    public sealed class MediaImplementation
    {
        internal MediaImplementation() { }

        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var path = PhoneHost.Phone.ChooseFile();
            return Task.FromResult(path == null ? null : new MediaFile(path));
        }
    }
}
