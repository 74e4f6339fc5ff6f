// Stand-in for the StartApp ad SDK (namespace StartApp), written for this project: a plain ad
// stand-in that shows nothing and prints "ad ..." lines. Loading marks a mode loaded, showing
// uses it up, and a shown rewarded video reports its completion on a later frame.
using System.Collections.Generic;
using UnityEngine;

namespace StartApp
{
    public class StartAppWrapper
    {
        public enum AdMode { FULLPAGE, REWARDED_VIDEO }
        public enum BannerType { AUTOMATIC }
        public enum BannerPosition { BOTTOM }

        public interface VideoListener
        {
            void onVideoCompleted();
        }

        static readonly HashSet<AdMode> loaded = new HashSet<AdMode>();
        static VideoListener listener;

        public static void init() { Host.Out("ad init"); }
        public static void showSplash() { Host.Out("ad splash"); }
        public static void setVideoListener(VideoListener videoListener) { listener = videoListener; }
        public static void addBanner(BannerType type, BannerPosition position) { Host.Out("ad banner " + position); }
        public static void removeBanner() { Host.Out("ad banner removed"); }

        public static void loadAd(AdMode mode = AdMode.FULLPAGE)
        {
            loaded.Add(mode);
            Host.Out("ad load " + mode);
        }

        /// <summary>Shows a loaded rewarded video first, else a loaded full-page ad.</summary>
        public static void showAd()
        {
            if (loaded.Remove(AdMode.REWARDED_VIDEO))
            {
                Host.Out("ad show " + AdMode.REWARDED_VIDEO);
                VideoListener watching = listener;
                if (watching != null) { Host.Later(() => watching.onVideoCompleted()); }
            }
            else if (loaded.Remove(AdMode.FULLPAGE))
            {
                Host.Out("ad show " + AdMode.FULLPAGE);
            }
            else
            {
                Host.Out("ad none loaded");
            }
        }

        /// <summary>Takes the back key by showing a loaded full-page ad; false when none is loaded.</summary>
        public static bool onBackPressed(string gameObjectName)
        {
            if (!loaded.Remove(AdMode.FULLPAGE)) { return false; }
            Host.Out("ad show " + AdMode.FULLPAGE + " on back");
            return true;
        }
    }
}
