/*
 * Handles the Android side of storing and opening files. SaveClientImageFile puts client profile
 * images in MyPictures, under a folder named after the source image's parent folder, and
 * LoadClientImageFile reads them from there. Downloaded attachments go under
 * MyPictures/Download/<attachmentId>. Files are shown to other apps through the app's file
 * provider with a view intent, and caller-supplied names pass through CombineWithinFolder before
 * bytes are written. AppSettings takes the server protocol, host and port from environment
 * variables, with fixed defaults.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;

using ScreenOrientation = Android.Content.PM.ScreenOrientation;

using PriviLor.Droid;
using PriviLor.Interface;
using Xamarin.Forms;
using static Xamarin.Forms.Forms;
using Plugin.CurrentActivity;
using Java.IO;
using Android.Support.V4.Content;

[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.SaveAndLoad))]
[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.AppSettings))]

namespace PriviLor.Droid
{
	class SaveAndLoad : ISaveAndLoad
	{
        public string LoadClientImageFile(int clientId, int midwifeid)
        {
            string picturesFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            // The folder name is the two ids joined by "_", so client 12 with midwife 3 gives
            // "12_3", apart from client 1 with midwife 23.
            string profileFilePath = picturesFolder + "/" + clientId.ToString() + "_" + midwifeid.ToString() + "/Profile.jpg";
            if (System.IO.File.Exists(profileFilePath))
            {
                return profileFilePath;
            }
            // An empty string, not null, means no stored profile image.
            return "";
        }

        public void LoadFile(string filePath)
        {
            string mimeType = "";

            var extension = Path.GetExtension(filePath);
            switch (extension.ToLower())
            {
                case ".txt":
                    mimeType = "text/plain";
                    break;
                case ".doc":
                case ".docx":
                    mimeType = "application/msword";
                    break;
                case ".pdf":
                    mimeType = "application/pdf";
                    break;
                case ".xls":
                case ".xlsx":
                    mimeType = "application/vnd.ms-excel";
                    break;
                case ".jpg":
                case ".png":
                case ".jpeg":
                    mimeType = "image/jpeg";
                    break;
                default:
                    mimeType = "*/*";
                    break;
            }
            

            Java.IO.File file = new Java.IO.File(filePath);
            file.SetReadable(true);
            // The authority must match the file provider declared for the app, and GetUriForFile
            // throws when the file lies outside that provider's configured paths.
            Android.Net.Uri uri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", file);
     
            Intent intent = new Intent();
            intent.SetFlags(ActivityFlags.NewTask);
            // Added to NewTask, so both flags are set.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.SetAction(Intent.ActionView);
            intent.SetDataAndType(uri, mimeType);
            // If no installed app handles the type, StartActivity throws and nothing here catches
            // it.
            Forms.Context.StartActivity(intent);
        }

        public void DeleteFile(string filename)
        {
            // A missing file is a no-op, and a failed delete is ignored.
            if (System.IO.File.Exists(filename))
            {
                try
                {
                    System.IO.File.Delete(filename);
                }
                catch (Exception)
                {

                    
                }
            }
        }

        public void SaveClientImageFile(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                // The image is copied into MyPictures under its parent folder's name, so
                // .../12_3/Profile.jpg lands in MyPictures/12_3/Profile.jpg, the path
                // LoadClientImageFile checks for client 12 and midwife 3; overwrite is on, so a
                // newer image replaces the old one.
                var sourceFolder = Directory.GetParent(filePath);
                string picturesFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                var sofistFolder = Path.Combine(picturesFolder, sourceFolder.Name);
                if (!Directory.Exists(sofistFolder))
                {
                    Directory.CreateDirectory(sofistFolder);
                }
                var keptProfilePath = Path.Combine(sofistFolder, Path.GetFileName(filePath));
                System.IO.File.Copy(filePath, keptProfilePath, true);
                if (System.IO.File.Exists(keptProfilePath))
                {
                    // Only once the copy exists is the whole source folder deleted, recursively,
                    // along with any other files in it.
                    Directory.Delete(Directory.GetParent(filePath).FullName, true);
                }


                Java.IO.File file = new Java.IO.File(keptProfilePath);
                // Passing false for ownerOnly makes the kept file readable and writable by all,
                // not just the app.
                file.SetReadable(true, false);
                file.SetWritable(true, false);
            }
        }

        public string SaveTextToFile(string filename, string text)
        {
            string personalFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            var filePath = CombineWithinFolder(personalFolder, filename);

            // The text is base64; invalid input throws FormatException before anything is written,
            // and an existing file of that name is overwritten.
            byte[] bytesArr = System.Convert.FromBase64String(text);
            System.IO.File.WriteAllBytes(filePath, bytesArr);

            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    Java.IO.File file = new Java.IO.File(filePath);
                    file.SetReadable(true, false);
                    // A file URI may not leave the app on Android 7 and later, so the file provider
                    // shares it, as in LoadFile.
                    Android.Net.Uri fileUri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".fileprovider", file);
                    Intent viewIntent = new Intent(Intent.ActionView);
                    viewIntent.SetDataAndType(fileUri, "image/*");
                    // SetFlags replaces any earlier flags with exactly these three.
                    viewIntent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewDocument | ActivityFlags.NewTask);
                    Forms.Context.StartActivity(Intent.CreateChooser(viewIntent, "Select App"));
                }
                catch (Exception)
                {
                }
            }

            // Callers receive an empty string, not the written path.
            return string.Empty;
        }

        public string SaveAttachmentToFile(string filename, byte[] bytes, int attachmentId)
        {
            var attachmentFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            // Each attachment id gets its own folder, such as MyPictures/Download/42, so
            // same-named files from different attachments do not collide.
            attachmentFolder = Path.Combine(attachmentFolder, Android.OS.Environment.DirectoryDownloads, attachmentId.ToString());
            if (!Directory.Exists(attachmentFolder))
            {
                Directory.CreateDirectory(attachmentFolder);
            }
            var filePath = CombineWithinFolder(attachmentFolder, filename);
            System.IO.File.WriteAllBytes(filePath, bytes);
            Java.IO.File file = new Java.IO.File(filePath);
            file.SetReadable(true, false);
            file.SetWritable(true, false);

            return filePath;
        }

        private static string CombineWithinFolder(string folder, string fileName)
        {
            // A null or empty folder resolves against the current directory.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            // The separator on the prefix stops a sibling such as docs2 passing for docs; a name
            // like "../x", or a rooted path, resolves outside the folder and is refused with
            // ArgumentException.
            if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new ArgumentException("The file name must refer to a file inside its folder.", nameof(fileName));
            }
            // The returned path keeps the caller's folder form rather than the resolved full path.
            return Path.Combine(folder, fileName);
        }
    }


    public class AppSettings : IAppSettings
    {
        public bool IsAustralia => false;

        // PRIVILOR_SERVER_PROTOCOL, _HOST and _PORT point the app at another server, such as one on this machine.
        public string WebserverProtocol => System.Environment.GetEnvironmentVariable("PRIVILOR_SERVER_PROTOCOL") ?? "https";
        public string WebserverUrl => System.Environment.GetEnvironmentVariable("PRIVILOR_SERVER_HOST") ?? "clientportal-au.example";
        /// <summary>
        /// Environment values are read on every access; a non-numeric port makes int.Parse throw
        /// FormatException.
        /// </summary>
        public int Port => int.Parse(System.Environment.GetEnvironmentVariable("PRIVILOR_SERVER_PORT") ?? "443");
    }
}
