/*
 * Exposes the progress, total size and file list of a download, and lets callers abort it.
 */
using System.Collections.Generic;
using Belvinia.Services;
using Selrolor.Resources;
using Selrolor.TdF;
using Selrolor.WebTools;
using Src.Utils.Singletons;
using UnityEngine;

namespace TdF.ResourcesManagement.Loading
{
    public interface IBelviniaDownloader
    {
        float DownloadProgress { get; }
        /// <summary>
        /// The size is a long, so totals beyond the int range fit.
        /// </summary>
        long DownloadSize { get; }
        List<string> FilesToLoad { get; }

        void Abort();
    }
}
