/*
 * Opens a URL; the contact detail page dials numbers through tel: URLs.
 */
using System;

namespace BrinoRen.Services.OpenUrl
{
    public interface IOpenUrlService
    {
        void OpenUrl(string url);
    }
}
