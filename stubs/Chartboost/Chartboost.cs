// Stand-in for the Chartboost ads SDK: cached locations show at once and raise the SDK's events.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string name;

        public static readonly CBLocation Default = new CBLocation("Default");

        CBLocation(string name)
        {
            this.name = name;
        }

        public static CBLocation locationFromName(string name)
        {
            return new CBLocation(name);
        }

        public override bool Equals(object obj)
        {
            var other = obj as CBLocation;
            return other != null && other.name == name;
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound
    }

    public class Chartboost
    {
        // Nobody clicks an ad here, so the two click events are never raised.
#pragma warning disable 0414
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didClickRewardedVideo;
#pragma warning restore 0414
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;

        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

        // Host: while true the ad network has no ad to give, so caching leaves the location not ready.
        // (No failure event here: the game re-caches from its failure handlers, which would loop.)
        public static bool noFill;

        public static bool hasInterstitial(CBLocation location)
        {
            return interstitials.Contains(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return rewardedVideos.Contains(location);
        }

        public static void cacheInterstitial(CBLocation location)
        {
            if (noFill)
            {
                Console.WriteLine("Chartboost: no interstitial to cache at " + location);
                return;
            }
            // The location is ready as soon as this returns, with no cache event; the SDK loads
            // the ad over the network and reports when it is cached.
            interstitials.Add(location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (noFill)
            {
                Console.WriteLine("Chartboost: no rewarded video to cache at " + location);
                return;
            }
            rewardedVideos.Add(location);
        }

        // The ad plays through at once: displayed, then dismissed and closed by the player.
        public static void showInterstitial(CBLocation location)
        {
            // Each event here fires in order inside this call, before it returns, whereas the SDK
            // shows the ad and raises its events later, as the player watches and closes it.
            if (!interstitials.Remove(location))
            {
                Console.WriteLine("Chartboost: no interstitial ready at " + location);
                if (didFailToLoadInterstitial != null)
                    didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
                return;
            }
            Console.WriteLine("Chartboost: interstitial shown at " + location);
            if (didDisplayInterstitial != null)
                didDisplayInterstitial(location);
            if (didDismissInterstitial != null)
                didDismissInterstitial(location);
            if (didCloseInterstitial != null)
                didCloseInterstitial(location);
        }

        // The video plays to its end: displayed, completed (reward 0), then dismissed and closed.
        public static void showRewardedVideo(CBLocation location)
        {
            // Same for videos: display, completion, dismissal and closing all run synchronously
            // here, not over the seconds the SDK's video plays.
            if (!rewardedVideos.Remove(location))
            {
                Console.WriteLine("Chartboost: no rewarded video ready at " + location);
                if (didFailToLoadRewardedVideo != null)
                    didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                return;
            }
            Console.WriteLine("Chartboost: rewarded video shown at " + location);
            if (didDisplayRewardedVideo != null)
                didDisplayRewardedVideo(location);
            if (didCompleteRewardedVideo != null)
                didCompleteRewardedVideo(location, 0);
            if (didDismissRewardedVideo != null)
                didDismissRewardedVideo(location);
            if (didCloseRewardedVideo != null)
                didCloseRewardedVideo(location);
        }

        // Subscriptions belong to game objects, which a reset destroys, so they go too.
        internal static void ResetState()
        {
            interstitials.Clear();
            rewardedVideos.Clear();
            noFill = false;
            didClickInterstitial = null;
            didCloseInterstitial = null;
            didDismissInterstitial = null;
            didDisplayInterstitial = null;
            didFailToLoadInterstitial = null;
            didClickRewardedVideo = null;
            didCompleteRewardedVideo = null;
            didCloseRewardedVideo = null;
            didDismissRewardedVideo = null;
            didFailToLoadRewardedVideo = null;
            didDisplayRewardedVideo = null;
        }
    }
}
