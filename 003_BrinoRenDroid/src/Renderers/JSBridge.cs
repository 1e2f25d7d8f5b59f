/*
 * Exposes invokeAction to JavaScript running in an Android WebView and forwards each string it
 * receives to the renderer's Element. The renderer is held only weakly, so the bridge does not
 * keep it alive.
 */
using System;
using Android.Webkit;
using Java.Interop;

using BrinoRen.Controls;

namespace BrinoRen.Droid.Renderers
{
    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }

        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            HybridWebViewRenderer hybridRenderer;

            // If the renderer has already been collected, the call is dropped silently.
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                hybridRenderer.Element.InvokeAction(data);
            }
        }

    }
}
