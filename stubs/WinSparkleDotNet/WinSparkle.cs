// Stand-in for WinSparkle.NET's WinSparkle (namespace WinSparkleDotNet), the appcast update checker.
using System;

namespace WinSparkleDotNet
{
    /// <summary>
    /// No updater is present here, so an update check throws.
    /// </summary>
    public class WinSparkle
    {
        private string appcastUrl;

        public static WinSparkle Current { get; } = new WinSparkle();

        public void SetAppcastUrl(string url)
        {
            appcastUrl = url;
        }

        public void Init()
        {
        }

        public void CheckUpdateWithUI()
        {
            throw new InvalidOperationException("No update checker is available in this build; the appcast " + appcastUrl + " was not read.");
        }

        public void Cleanup()
        {
        }
    }
}
