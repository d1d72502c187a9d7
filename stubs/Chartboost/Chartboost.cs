// Stand-in for the Chartboost ads SDK: an interstitial shows and closes at once.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
    }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCloseInterstitial;
        /// <summary>
        /// This stub never raises this event, unlike the Chartboost SDK, which raises it when an
        /// interstitial fails to load.
        /// </summary>
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

        public static void Create()
        {
            Debug.Log("Chartboost: started");
        }

        public static void setAutoCacheAds(bool autoCache)
        {
        }

        public static void cacheInterstitial(CBLocation location)
        {
        }

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial at " + location + " shown and closed");
            if (didCloseInterstitial != null)
                didCloseInterstitial(location);
        }
    }
}
