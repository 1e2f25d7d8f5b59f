using System;
using Xamarin.Forms;

namespace BrinoRen.Controls
{
    /// <summary>
    /// A web view whose page can call back into the app: the platform bridge passes each message
    /// to InvokeAction, which hands it to the registered action.
    /// </summary>
    public class HybridWebView : View
    {
        private Action<string> _action;

        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView), null);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public void RegisterAction(Action<string> callback)
        {
            _action = callback;
        }

        public void Cleanup()
        {
            _action = null;
        }

        public void InvokeAction(string data)
        {
            _action?.Invoke(data);
        }
    }
}
