// Stand-in for Com.OneSignal (not served on NuGet): the init chain App calls. Headless, nothing is
// received, so the recorded opened-handler is never called.
using System;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        private string _appId;
        private OSInFocusDisplayOption _inFocusDisplayOption;
        private Action<OSNotificationOpenedResult> _notificationOpened;

        public Builder StartInit(string appId)
        {
            return new Builder(this, appId);
        }

        public class Builder
        {
            private readonly OneSignal _owner;
            private readonly string _appId;
            private OSInFocusDisplayOption _inFocusDisplayOption = OSInFocusDisplayOption.InAppAlert;
            private Action<OSNotificationOpenedResult> _notificationOpened;

            internal Builder(OneSignal owner, string appId)
            {
                _owner = owner;
                _appId = appId;
            }

            public Builder InFocusDisplaying(OSInFocusDisplayOption option)
            {
                _inFocusDisplayOption = option;
                return this;
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
            {
                _notificationOpened = handler;
                return this;
            }

            /// <summary>
            /// Here EndInit only copies the builder's settings onto Current; the real SDK's EndInit
            /// also starts the SDK and registers the device for push, which this stub never does.
            /// </summary>
            public void EndInit()
            {
                _owner._appId = _appId;
                _owner._inFocusDisplayOption = _inFocusDisplayOption;
                _owner._notificationOpened = _notificationOpened;
            }
        }
    }
}
