/*
 * Downloads image resources, picks those whose label contains the logo-atlas name, and slices each
 * one into square sprites stored as ClanLogoInfo entries. Until a load has added logos, the
 * getters return null or -1, and every read of the logo list while it is empty shows an error
 * popup. Load callbacks accumulate and are invoked once, with the success flag, when the download
 * returns.
 */
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using System;
using UnityEngine;
using Zenject;
using Linq = System.Linq.Enumerable;
using System.Linq;


namespace Selrolor.Social.Clans
{
    public class ClanLogosFromBelvinia : IClanLogoGetter
    {
        [Inject]
        private Selrolor.UI.IPopup Popup { get; set; }
        [Inject]
        private ILocalizationService LocalizationService { get; set; }

        private List<ClanLogoInfo> _logos = new List<ClanLogoInfo>();
        private List<ClanLogoInfo> Logos
        {
            get
            {
                if (_logos.Count == 0)
                {
                    Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CLAN_LOGOS));
                }
                return _logos;
            }
        }

        private Action<bool> onLogosLoaded;
        public bool AreLogosReady()
        {
            return _logos.Count > 0;
        }
        public void LoadLogos(Action<bool> _onLogosLoaded)
        {
            DebugClans.Log(DebugTopic.CACHING, "Loading logos ");
            // Each call adds its callback and starts another download; all waiting callbacks fire
            // on the first result that arrives.
            onLogosLoaded += _onLogosLoaded;
            MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(
                MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetImageResourcesFromBelvinia(OnAtlasReceivedFromBelvinia)
            );
        }
        public void GetDefaultLogo(Action<ClanLogoInfo> _onDefaultLogoReceived)
        {
            if (_onDefaultLogoReceived != null)
            {
                // Picks a random logo; Random.Range with ints excludes the upper bound, so every
                // index it returns is valid.
                _onDefaultLogoReceived.Invoke(Logos.Count > 0 ? Logos[UnityEngine.Random.Range(0, Logos.Count)] : null);
            }
        }
        public void GetLogo(int _logoID, Action<Sprite> _onLogoReceived)
        {
            if (_onLogoReceived != null)
            {
                // Indexes by logo ID, which equals the slice position assigned in SetLogos; an ID
                // outside the list throws.
                _onLogoReceived.Invoke(Logos.Count > 0 ? Logos[_logoID].Logo : null);
            }
        }
        public void GetLogoCount(Action<int> _onLogoCountReceived)
        {
            if (_onLogoCountReceived != null)
            {
                _onLogoCountReceived.Invoke(Logos.Count > 0 ? Logos.Count : -1);
            }
        }

        public void GetLogos(Action<ClanLogoInfo[]> _onLogosReceived)
        {
            if (_onLogosReceived != null)
            {
                _onLogosReceived.Invoke(Logos.Count > 0 ? Logos.ToArray() : null);
            }
        }
        private void OnAtlasReceivedFromBelvinia(List<BelviniaImageResource> _images, bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CLAN_LOGOS_SERVER));
            }
            else if (_images.Count == 0)
            {
                Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CLAN_LOGOS_EMPTY));
            }
            foreach (BelviniaImageResource _atlas in _images)
            {
                if (_atlas.FileHandler.Label.Contains(ClanConstants.CLANS_SQUARE_ATLAS_NAMING_CONVENTION))
                {
                    // The 2x2 size is replaced when LoadImage decodes the bytes.
                    Texture2D atlasTexture = new Texture2D(2, 2);
                    atlasTexture.LoadImage(_atlas.Content);

                    // Without these properties, the atlas is treated as one cell holding one
                    // sprite.
                    int dimension = 1;
                    if (_atlas.FileHandler.Properties.ContainsKey(ClanConstants.ATLAS_DIMENSION_KEY))
                    {
                        dimension = Convert.ToInt32(_atlas.FileHandler.Properties[ClanConstants.ATLAS_DIMENSION_KEY]);
                    }
                    int spriteCount = 1;
                    if (_atlas.FileHandler.Properties.ContainsKey(ClanConstants.ATLAS_ELEMENTS_KEY))
                    {
                        spriteCount = Convert.ToInt32(_atlas.FileHandler.Properties[ClanConstants.ATLAS_ELEMENTS_KEY]);
                    }
                    Sprite[] slicedSprites = new Sprite[spriteCount];

                    // Cells run left to right, then upward from Unity's bottom-left texture
                    // origin, and cell height reuses the width. For example, dimension 4 on a
                    // 512-pixel-wide texture gives 128-pixel cells, and i = 6 maps to x 2, y 1,
                    // rect (256, 128, 128, 128).
                    for (int i = 0; i < slicedSprites.Length; i++)
                    {
                        int x = i % dimension;
                        int y = i / dimension;
                        int width = atlasTexture.width / dimension;
                        slicedSprites[i] = Sprite.Create(atlasTexture, new Rect(x * width, y * width, width, width), new Vector2(0.5f, 0.5f));
                    }
                    SetLogos(slicedSprites);
                }
            }

            // Callbacks get the server's success flag even if no atlas matched.
            if (onLogosLoaded != null)
            {
                onLogosLoaded.Invoke(_isSuccessful);
                onLogosLoaded = null;
            }
        }
        /// <summary>
        /// Appends, so repeated loads or several atlases add more entries, with IDs restarting at 0
        /// for each atlas.
        /// </summary>
        private void SetLogos(Sprite[] spriteLogos)
        {
            for (int i = 0; i < spriteLogos.Length; i++)
            {
                _logos.Add(new ClanLogoInfo(i, spriteLogos[i]));
            }
        }

    }
}
