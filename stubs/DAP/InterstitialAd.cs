// Replacement for the DAP ad SDK's InterstitialAd, written from its callers in this repository. No interstitial is ever
// filled: LoadAd ends in InterstitialAdError 3 ("no ad") on a later frame.
namespace DAP
{
    using System;

    public class InterstitialAd
    {
        private const int NoFill = 3;
        private bool disposed;

        public Action InterstitialAdReceive;
        public Action InterstitialAdPresent;
        public Action InterstitialAdClicked;
        public Action InterstitialAdDismissed;
        public Action<int> InterstitialAdError;

        /// <summary>An ad of the placement pid (the stand-in has no ad server to ask).</summary>
        public InterstitialAd(int pid)
        {
        }

        public void LoadAd()
        {
            Later(() => InterstitialAdError?.Invoke(NoFill));
        }

        /// <summary>Presents the received ad; it is dismissed a frame later.</summary>
        public void ShowAd()
        {
            Later(() =>
            {
                InterstitialAdPresent?.Invoke();
                Later(() => InterstitialAdDismissed?.Invoke());
            });
        }

        /// <summary>A disposed ad raises no more events.</summary>
        public void Dispose()
        {
            disposed = true;
        }

        private void Later(Action action)
        {
            Loom.QueueOnMainThread(() =>
            {
                if (!disposed)
                {
                    action();
                }
            });
        }
    }
}
