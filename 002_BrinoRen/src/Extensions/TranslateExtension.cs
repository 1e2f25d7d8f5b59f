using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.Resx;

namespace BrinoRen.Extensions
{
    /// <summary>
    /// Looks up a text of AppResources in the language stored in the application's
    /// "currentLanguage" property ("en" or "zh"). Needs no service provider.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            var language = "en";
            var properties = Application.Current?.Properties;
            if (properties != null && properties.TryGetValue("currentLanguage", out var stored) && stored != null)
                language = stored.ToString();

            return AppResources.ResourceManager.GetString(Text, new CultureInfo(language)) ?? Text;
        }
    }
}
