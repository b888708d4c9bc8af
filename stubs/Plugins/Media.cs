// Stand-in for the Plugin.Media package, which no registry here serves: a camera that "takes" a
// 1x1 grey JPEG and writes it to <personal folder>/Camera/<options.Directory>/<options.Name>.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }

        public string Directory { get; set; }

        public bool? AllowCropping { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public bool RotateImage { get; set; }

        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        /// <summary>
        /// The photo every shot produces: a valid baseline JPEG, 1x1 pixel, grey.
        /// </summary>
        private static readonly byte[] m_photo = Convert.FromBase64String(
            "/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA" +
            "/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z");

        public bool IsCameraAvailable { get; } = true;

        public bool IsTakePhotoSupported { get; } = true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Written outside MyPictures: the caller copies the file there and then deletes its
        /// source folder.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Camera", options.Directory);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, options.Name);
            File.WriteAllBytes(path, m_photo);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
