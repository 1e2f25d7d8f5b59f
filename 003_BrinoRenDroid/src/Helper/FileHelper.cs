using System;
using System.IO;
using BrinoRen.Helpers;

namespace BrinoRen.Droid.Helper
{
    public class FileHelper : IFileHelper
    {
        /// <summary>
        /// A path in the app's private folder (created if missing), e.g. for the history database.
        /// </summary>
        public string GetLocalFilePath(string filename)
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return Path.Combine(root, filename);
        }
    }
}
