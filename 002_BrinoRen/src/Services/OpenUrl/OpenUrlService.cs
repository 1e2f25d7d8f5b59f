/*
 * Opens a URL via Device.OpenUri; new Uri throws for null or relative strings.
 */
using System;
using FFImageLoading.Helpers;
using Xamarin.Forms;

namespace BrinoRen.Services.OpenUrl
{
    public class OpenUrlService : IOpenUrlService
    {

        public void OpenUrl(string url)
        {
            Device.OpenUri(new Uri(url));
        }

    }
}
