// Replacement for the DAP ad SDK's VideoAd, written from its callers in this repository. No video is ever filled
// (LoadAd ends in VideoAdError 3, "no ad found", on a later frame) unless a test's own call fills the next one.
namespace DAP
{
    using System;

    public class VideoAd
    {
        private const int NoFill = 3;
        private static bool fillNext;
        private bool disposed;

        public Action<bool, bool> VideoAdEnd;
        public Action<int> VideoAdError;
        public Action VideoAdPlayable;
        public Action VideoAdStart;

        /// <summary>An ad of the placement pid (the stand-in has no ad server to ask).</summary>
        public VideoAd(int pid)
        {
        }

        /// <summary>Test only: the next video ad loaded is filled.</summary>
        public static void FillNextForTests()
        {
            fillNext = true;
        }

        public void LoadAd()
        {
            var filled = fillNext;
            fillNext = false;
            Later(() =>
            {
                if (filled)
                {
                    VideoAdPlayable?.Invoke();
                }
                else
                {
                    VideoAdError?.Invoke(NoFill);
                }
            });
        }

        /// <summary>Starts the video on a later frame; it ends, viewed and not clicked, a frame after.</summary>
        public void PlayAdVideo()
        {
            Later(() =>
            {
                VideoAdStart?.Invoke();
                Later(() => VideoAdEnd?.Invoke(true, false));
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
