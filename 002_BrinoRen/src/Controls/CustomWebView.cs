/*
 * A web view whose string Uri property drives Source: each change builds a new UrlWebViewSource
 * with that address, and setting Uri to null clears Source.
 */
using Xamarin.Forms;

namespace BrinoRen.Controls
{
    /// <summary>
    /// A web view showing the page or document at Uri.
    /// </summary>
    public class CustomWebView : WebView
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so setting the same Uri again
        /// does not reload.
        /// </summary>
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((CustomWebView)bindable).Source = newValue == null ? null : new UrlWebViewSource { Url = (string)newValue });

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
