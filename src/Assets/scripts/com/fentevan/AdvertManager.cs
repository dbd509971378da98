/*
 * Bridges ad calls to a static Java ad class through Unity's Android JNI helpers. Every call is
 * posted to the Android UI thread with ProxyUtils.runOnMainThread. The calls that take callbacks
 * wrap the C# delegates in AndroidJavaProxy listeners that implement the Java listener interfaces,
 * so Java-side events reach the matching delegate. Banner and interstitial ads each have show and
 * dismiss operations, and any callback left null is skipped when its event fires.
 */
using UnityEngine;

namespace com.fentevan
{
    public class AdvertManager
    {
        /// <summary>
        /// Created once by the static initializer; an AndroidJavaClass lookup only works in an
        /// Android player.
        /// </summary>
        static AndroidJavaClass FentevanAdvertSdk = new AndroidJavaClass("com.fentevan.memeda2.advert.AdViewManager");
        public static bool isBannerClosed = false;

        public void BannerAddAndShow(BannerClickDelegate callbackClick = null,
                                    BannerShowDelegate callbackShow = null,
                                    BannerCloseDelegate callbackClose = null)
        {
            ProxyUtils.runOnMainThread(delegate {
                AndroidBannerListener listener = new AndroidBannerListener(
                    callbackClick, callbackShow, callbackClose);
                // The app id and listener are the two Java arguments, so the Java class needs a
                // static method with this name taking them, or CallStatic fails.
                FentevanAdvertSdk.CallStatic("bannerAddAndShow", Admob.APP_ID, listener);
            });

        }

        public void BannerShow()
        {
            ProxyUtils.runOnMainThread(delegate {
                // Calls the same Java method name with no arguments, so a no-argument static
                // overload must exist on the Java side.
                FentevanAdvertSdk.CallStatic("bannerAddAndShow");
            });
        }



        public void BannerDismiss()
        {
            ProxyUtils.runOnMainThread(delegate {
                FentevanAdvertSdk.CallStatic("dismissBanner");
            });
        }

        public void InstlShow(InstlReceiveDelegate callbackReceive = null,
                              InstlShowDelegate callbackShow = null,
                              InstlCloseDelegate callbackClose = null,
                              InstlClickDelegate callbackClick = null,
                              InstlFailDelegate callbackFailDelegate = null)
        {
            ProxyUtils.runOnMainThread(delegate {
                AndroidInstlListener listener = new AndroidInstlListener(
                    callbackReceive, callbackShow, callbackClose, callbackClick, callbackFailDelegate);

                // The five delegates map one-to-one onto the listener's receive, show, close,
                // click and fail events.
                FentevanAdvertSdk.CallStatic("showInstal", Admob.APP_ID, listener);
            });
        }

        public void InstlDismiss()
        {
            ProxyUtils.runOnMainThread(delegate {
                FentevanAdvertSdk.CallStatic("dismissInstal");
            });
        }

        /// <summary>
        /// The Java side invokes these methods by name when the listener interface is called, so
        /// each name must match an interface method exactly.
        /// </summary>
        private class AndroidBannerListener : AndroidJavaProxy
        {
            private BannerClickDelegate mBannerClickDelegate;
            private BannerShowDelegate mBannerShowDelegate;
            private BannerCloseDelegate mBannerCloseDelegate;

            public AndroidBannerListener(BannerClickDelegate callbackClick,
                                         BannerShowDelegate callbackShow,
                                         BannerCloseDelegate callbackClose)
                : base("com.fentevan.memeda2.advert.OnBannerListener")
            {
                mBannerClickDelegate = callbackClick;
                mBannerShowDelegate = callbackShow;
                mBannerCloseDelegate = callbackClose;
            }

            public void onBannerClick()
            {
                // Each handler forwards only when its delegate was supplied; an event with no
                // delegate is dropped, not queued.
                if (mBannerClickDelegate != null)
                    mBannerClickDelegate();
            }

            public void onBannerShow()
            {
                if (mBannerShowDelegate != null)
                    mBannerShowDelegate();
            }

            public void onBannerClose()
            {
                if (mBannerCloseDelegate != null)
                    mBannerCloseDelegate();
            }

        }

        /// <summary>
        /// These delegate types are the signatures callers supply; only the interstitial fail
        /// delegate carries an argument.
        /// </summary>
        public delegate void BannerClickDelegate();

        public delegate void BannerShowDelegate();

        public delegate void BannerCloseDelegate();


        /// <summary>
        /// Same pattern as the banner listener, for interstitial events.
        /// </summary>
        private class AndroidInstlListener : AndroidJavaProxy
        {
            private InstlReceiveDelegate mInstlReceiveDelegate;
            private InstlShowDelegate mInstlShowDelegate;
            private InstlCloseDelegate mInstlCloseDelegate;
            private InstlClickDelegate mInstlClickDelegate;
            private InstlFailDelegate mInstlFailDelegate;

            public AndroidInstlListener(InstlReceiveDelegate callbackReceive,
                                        InstlShowDelegate callbackShow,
                                        InstlCloseDelegate callbackClose,
                                        InstlClickDelegate callbackClick,
                                        InstlFailDelegate callbackFailDelegate)
                : base("com.fentevan.memeda2.advert.OnInstlListener")
            {
                mInstlReceiveDelegate = callbackReceive;
                mInstlShowDelegate = callbackShow;
                mInstlCloseDelegate = callbackClose;
                mInstlClickDelegate = callbackClick;
                mInstlFailDelegate = callbackFailDelegate;
            }

            void onInstlReceive()
            {
                if (mInstlReceiveDelegate != null)
                    mInstlReceiveDelegate();
            }

            void onInstlShow()
            {
                if (mInstlShowDelegate != null)
                    mInstlShowDelegate();
            }

            void onInstlClose()
            {
                if (mInstlCloseDelegate != null)
                    mInstlCloseDelegate();
            }

            void onInstlClick()
            {
                if (mInstlClickDelegate != null)
                    mInstlClickDelegate();
            }

            void onInstlFail(string errorMessage)
            {
                // The only event with a payload; the Java error message string is passed through
                // unchanged.
                if (mInstlFailDelegate != null)
                    mInstlFailDelegate(errorMessage);
            }

        }

        public delegate void InstlReceiveDelegate();

        public delegate void InstlShowDelegate();

        public delegate void InstlCloseDelegate();

        public delegate void InstlClickDelegate();

        public delegate void InstlFailDelegate(string errorMessage);

    }
}
