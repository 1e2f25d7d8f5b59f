/*
 * Saves a byte array as a file and opens it in an external viewer. SaveFiles writes the bytes to
 * the app's personal folder and passes the path to OpenFile. OpenFile reads the bytes back, copies
 * them into the public Downloads folder, chooses a MIME type from the extension and shares the
 * copy through a FileProvider content URI in an ACTION_VIEW intent. The context used for the URI
 * is captured from Forms.Context when the object is created.
 */
using System;

using System.Threading.Tasks;
using Java.IO;
using File = System.IO.File;

using Android.OS;
using BrinoRen.Helpers;
using Xamarin.Forms;
using Android.Support.V4.Content;
using Android.Content;
using Android.Content.PM;
using Android.Widget;

namespace BrinoRen.Droid.Helper
{
    public class SaveFile : ISaveFile
    {
        private Android.Content.Context context = Forms.Context;

        public async Task SaveFiles(string filename,byte[] bytes)
        {
            await Task.Delay(100);

            var root = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var filePath = System.IO.Path.Combine(root, filename);
            File.WriteAllBytes(filePath, bytes);
            OpenFile(filePath,filename);
        }


        public void OpenFile(string filePath,string filename)
        {
            var bytes = File.ReadAllBytes(filePath);

            var root = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath;
          


            string extension = System.IO.Path.GetExtension(filePath);

            string mimeType = "";

            // Lowercased so the extension match ignores case; unknown types fall back to any.
            switch (extension.ToLower())
            {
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
                case ".jpeg":
                    mimeType = "image/jpeg";
                    break;
                case ".png":
                    mimeType = "image/png";
                    break;
                default:
                    mimeType = "*/*";
                    break;
            }


            var downloadPath = System.IO.Path.Combine(root, filename);
            File.WriteAllBytes(downloadPath, bytes);


            Java.IO.File javaFile = new Java.IO.File(downloadPath);
            javaFile.SetReadable(true);

            // The authority is the package name plus a fixed suffix and must equal a provider
            // authority declared in the manifest, or GetUriForFile throws; the file must also lie
            // under a path that provider exposes.
            Android.Net.Uri fileUri = FileProvider.GetUriForFile(context, context.ApplicationContext.PackageName + ".com.BeldeRia.BrinoRen.provider", javaFile);
           


            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(fileUri, mimeType);
            intent.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);
            // The read grant lets the receiving app open the content URI without holding storage
            // permission of its own.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            try
            {
                Xamarin.Forms.Forms.Context.StartActivity(intent);
            }
            catch (System.Exception)
            {
                Toast.MakeText(Xamarin.Forms.Forms.Context, "There's no app to open pdf files", ToastLength.Short).Show();
            }
        }



    }
}
