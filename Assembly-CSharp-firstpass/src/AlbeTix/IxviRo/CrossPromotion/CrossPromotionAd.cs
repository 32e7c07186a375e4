/*
 * Holds one cross-promotion ad: its target url, its image url and the sprite loaded from that
 * image. The caller must iterate the DownloadImage coroutine, which marks the ad available only if
 * a sprite was built. OnTouched returns the url only after that has happened.
 */
using System.Collections;

namespace AlbeTix.IxviRo.CrossPromotion
{
    public class CrossPromotionAd
    {
        private UnityEngine.Sprite _image;
        private string _url;
        private string _imageUrl;
        /// <summary>
        /// Only DownloadImage sets this, so assigning sprite directly does not make the ad
        /// available.
        /// </summary>
        private bool _available;
        
        public CrossPromotionAd(string url, string imageUrl)
        {
            _image = null;
            _url = url;
            _imageUrl = imageUrl;
            _available = false;
        }
        
        public UnityEngine.Sprite sprite
        {
            get
            {
                return _image;
            }

            set
            {
                _image = value;
            }
        }

        public string url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        public string imageUrl
        {
            get
            {
                return _imageUrl;
            }
        }

        public delegate void ImageDownloadDelegate();

        public IEnumerator DownloadImage(ImageDownloadDelegate callback)
        {
            UnityEngine.WWW www = new UnityEngine.WWW(_imageUrl);
            yield return www;
            
            // A null error means the request finished without an error.
            if (www.error == null)
            {
                try
                {
                    UnityEngine.Texture2D texture = www.texture;
                    // The pivot is centred and there are 56 pixels per unit, so a 112x112 texture
                    // spans 2x2 world units.
                    _image = UnityEngine.Sprite.Create(texture,
                        new UnityEngine.Rect(0, 0, texture.width, texture.height),
                        UnityEngine.Vector2.one * 0.5f, 56);
                    
                    if (_image != null)
                    {
                        _available = true;
                    }
                }
                catch (System.Exception)
                {
                }
            }
            // Disposal and the callback run on failure as well, so callers must check IsAvailable
            // rather than assume success.
            www.Dispose();

            if (callback != null)
            {
                callback();
            }
        }

        public string OnTouched()
        {
            if (IsAvailable())
            {
                return _url;
            }
            // An ad whose image has not loaded yields an empty string instead of its url.
            return string.Empty;
        }

        public bool IsAvailable()
        {
            return _available;
        }
    }
}
