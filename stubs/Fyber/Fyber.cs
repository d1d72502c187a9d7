// Stand-in for the Fyber ads SDK: every request finds an ad on the next frame, and a started ad finishes as watched.
using System;
using System.Collections;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat
    {
        INTERSTITIAL,
        REWARDED_VIDEO
    }

    public enum AdStatus
    {
        OK
    }

    public class RequestError
    {
        public string Description;
    }

    public class AdResult
    {
        public AdFormat AdFormat;
        public AdStatus Status;
        public string Message;
    }

    public class Ad
    {
        public AdFormat AdFormat;
        public string PlacementId;

        public void Start()
        {
            Debug.Log("Fyber: " + AdFormat + " shown to the end");
            FyberCallback.Finish(new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
        }
    }

    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        /// <summary>
        /// This stub never raises AdNotAvailable or RequestFail, unlike the Fyber SDK, which raises
        /// them when no ad is available or a request fails.
        /// </summary>
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<AdResult> AdFinished;

        // As the SDK does, the answer to a request comes later, on the next frame.
        internal static void Available(AdFormat format)
        {
            GameObject go = new GameObject("FyberAnswer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<FyberAnswer>().StartCoroutine(Answer(go, format));
        }

        static IEnumerator Answer(GameObject go, AdFormat format)
        {
            yield return null;
            UnityEngine.Object.Destroy(go);
            if (AdAvailable != null)
                AdAvailable(new Ad { AdFormat = format, PlacementId = "local" });
        }

        class FyberAnswer : MonoBehaviour
        {
        }

        internal static void Finish(AdResult result)
        {
            if (AdFinished != null)
                AdFinished(result);
        }
    }

    public class Fyber
    {
        /// <summary>
        /// The app id here and the security token below are ignored; the Fyber SDK uses them to
        /// identify the app to its servers.
        /// </summary>
        public static Fyber With(string appId)
        {
            return new Fyber();
        }

        public Fyber WithSecurityToken(string token)
        {
            return this;
        }

        public void Start()
        {
            Debug.Log("Fyber: started");
        }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create()
        {
            return new InterstitialRequester();
        }

        public void Request()
        {
            FyberCallback.Available(AdFormat.INTERSTITIAL);
        }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool notify)
        {
            return this;
        }

        public void Request()
        {
            FyberCallback.Available(AdFormat.REWARDED_VIDEO);
        }
    }
}
