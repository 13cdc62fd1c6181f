/*
 * Holds the state of one asset bundle download in progress: its WWW request, a reference count
 * that starts at one, and callback lists for success and failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLin.ResourcesManagement
{
    public class DownloadingAssetBundle
    {

        public WWW Download;
        public int DownloadSize;
        public int ReferenceCount;
        public List<Action<LoadedAssetBundle>> waitingForSuccess = new List<Action<LoadedAssetBundle>>();
        public List<Action> waitingForFail = new List<Action>();

        public DownloadingAssetBundle( WWW www )
        {

            Download = www;
            ReferenceCount = 1;

        }
    }
}
