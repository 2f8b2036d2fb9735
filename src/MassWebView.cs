/*
 * Downloads an ad layout as JSON plus its images from a server, optionally caches both on disk,
 * and shows them as a fading overlay on the first active canvas. Each static entry point forwards
 * to the singleton instance. A preload moves state_ from NONE to PRELOADING, fetches the config,
 * parses it into adConfig_ as AdElement subclasses and image entries, then downloads the images
 * one at a time before reporting success. Any failure falls back to the disk cache and reports
 * success if the cache loads. Showing needs PRELOADED: it builds a root, a background and a
 * ScaleRoot, lets each element build its own UI, rescales when the canvas size changes, and on
 * close destroys everything and returns state_ to NONE, so each show needs a fresh preload.
 */
using System;
using System.Collections.Generic;
using SolvaVo.Collections;
using MassUtilsCollection.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// MassWebView.
/// </summary>
public class MassWebView: Singleton<MassWebView>
{
	/* Public */

    // AD properties
    public class AdConfig
    {
        /// <summary>
        /// Set true only once every image has a texture, from download or from the disk cache;
        /// showing and rescaling refuse to run while it is false.
        /// </summary>
        public bool isOk_ = false;
        /// <summary>
        /// Holds the parsed version; parsing fails unless it compares equal to AD_VERSION.
        /// </summary>
        public float version_ = 0f;
        /// <summary>
        /// Ad's design size in its own units; CheckChangeResolution divides by both components to
        /// get the aspect ratio and the scale, so a zero component gives an infinite ratio or
        /// scale.
        /// </summary>
        public Vector2 size_;
        /// <summary>
        /// Margins are fractions of the canvas size in the order left, top, right, bottom (x, y, z,
        /// w); 0.1 on a 1000-wide canvas reserves 100 units.
        /// </summary>
        public Vector4 margins_ = new Vector4(0f, 0f, 0f, 0f);
        public Color backgroundColor_;
        /// <summary>
        /// Filled in JSON order and shown in that order, so later elements are drawn over earlier
        /// ones.
        /// </summary>
        public List<AdElement> elements_ = new List<AdElement>();
        /// <summary>
        /// Keyed by the image id that AdImage elements reference; the same id is also the cache
        /// file name.
        /// </summary>
        public Dictionary<string, AdImageFile> imageFiles_ = new Dictionary<string, AdImageFile>();
        /// <summary>
        /// Raw JSON text of the last parsed config, written to disk unchanged by _SaveAdToCache so
        /// the cache can be parsed again by the same parser.
        /// </summary>
        public string cachedJsonConfig_ = null;

        public AdConfig()
        {
            Reset();
        }

        /// <summary>
        /// Clears only the ok flag and the two collections; version, size, margins, colour and
        /// cached JSON keep their old values until the next parse overwrites them.
        /// </summary>
        public void Reset()
        {
            isOk_ = false;
            elements_.Clear();
            imageFiles_.Clear();
        }

        public bool isOk()
        {
            return isOk_;
        }

        public float marginLeft()
        {
            return margins_.x;
        }

        public float marginTop()
        {
            return margins_.y;
        }

        public float marginRight()
        {
            return margins_.z;
        }

        public float marginBottom()
        {
            return margins_.w;
        }
    }

    /// <summary>
    /// url_ comes from parsing; texture_ is filled by a download or by a cache load.
    /// </summary>
    public class AdImageFile
    {
        public string url_;
        public string filePath_;
        public Texture texture_ = null;
    }

    /// <summary>
    /// Base for the parsed layout pieces; position and size are in the ad's design units under
    /// ScaleRoot, which is scaled as a whole.
    /// </summary>
    public abstract class AdElement
    {
        public Vector2 position_;
        public Vector2 size_;

        /// <summary>
        /// Each subclass creates its own UI GameObject under _parent and reads the shared images
        /// and callbacks through _webView.
        /// </summary>
        public abstract void Show(Transform _parent, MassWebView _webView);
    }

    public class AdImage: AdElement
    {
        public string id_;
        public Color color_;

        /// <summary>
        /// Creates a plain Image with the element's position, size and tint; a new RectTransform
        /// has centred anchors, so anchoredPosition is an offset from ScaleRoot's centre.
        /// </summary>
        public override void Show(Transform _parent, MassWebView _webView)
        {
            // Add image GameObject
            GameObject adElement = new GameObject();
            adElement.name = "AdImage";
            adElement.transform.SetParent(_parent);
            adElement.transform.localPosition = Vector3.zero;
            adElement.transform.localRotation = Quaternion.identity;
            adElement.transform.localScale = Vector3.one;
            adElement.AddComponent<RectTransform>();
            adElement.AddComponent<Image>();
            RectTransform adElementRectTransform = adElement.GetComponent<RectTransform>();
            Image adElementImage = adElement.GetComponent<Image>();

            // Set position
            adElementRectTransform.anchoredPosition = position_;

            // Set size
            adElementRectTransform.sizeDelta = size_;

            // Set color
            adElementImage.color = color_;

            // Set image
            SetImage(adElementImage, _webView);
        }

        /// <summary>
        /// Leaves the image as a flat colour when the id is empty, is not in imageFiles_, or its
        /// texture is still null; otherwise it wraps the whole texture in a centre-pivoted sprite.
        /// </summary>
        public void SetImage(Image _elementImage, MassWebView _webView)
        {
            if (string.IsNullOrEmpty(id_))
            {
                return;
            }

            AdImageFile imageFile;
            if (_webView.adConfig_.imageFiles_.TryGetValue(id_, out imageFile) == false)
            {
                return;
            }

            if (imageFile.texture_ == null)
            {
                return;
            }

            // The sprite rect covers the full texture, and the Image stretches it to the
            // RectTransform's sizeDelta, not to the texture's pixel size.
            _elementImage.sprite = Sprite.Create((Texture2D) imageFile.texture_, new Rect(0, 0, imageFile.texture_.width, imageFile.texture_.height), new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Same visual as AdImage plus a Button whose click always closes the ad.
    /// </summary>
    public class AdImageButton: AdImage
    {
        public Color colorNormal_;
        public Color colorPressed_;

        /// <summary>
        /// Builds the object itself instead of calling base.Show, since base.Show would create a
        /// second, separate GameObject.
        /// </summary>
        public override void Show(Transform _parent, MassWebView _webView)
        {
            // Add Button GameObject
            GameObject adElement = new GameObject();
            adElement.name = "AdImageButton";
            adElement.transform.SetParent(_parent);
            adElement.transform.localPosition = Vector3.zero;
            adElement.transform.localRotation = Quaternion.identity;
            adElement.transform.localScale = Vector3.one;
            adElement.AddComponent<RectTransform>();
            adElement.AddComponent<Image>();
            RectTransform adElementRectTransform = adElement.GetComponent<RectTransform>();
            Image adElementImage = adElement.GetComponent<Image>();

            // Set position
            adElementRectTransform.anchoredPosition = position_;

            // Set size
            adElementRectTransform.sizeDelta = size_;

            // Set color
            adElementImage.color = color_;

            // Add Button component.
            adElement.AddComponent<Button>();
            Button adElementButton = adElement.GetComponent<Button>();

            // Set button colors.
            ColorBlock colors = ColorBlock.defaultColorBlock;
            colors.normalColor = colorNormal_;
            // Highlighted uses the normal colour, so hovering gives no visual change.
            colors.highlightedColor = colorNormal_;
            colors.pressedColor = colorPressed_;
            adElementButton.colors = colors;

            // Pressing event
            adElementButton.onClick.AddListener(() =>
            {
                // Starts the fade-out and drops the back-button listener; see CancelButtonPressed.
                _webView.CancelButtonPressed();
            });

            // Set image
            SetImage(adElementImage, _webView);
        }        
    }

    /// <summary>
    /// Button whose click runs the action named in action_ instead of closing the ad.
    /// </summary>
    public class AdImageButtonAction: AdImageButton
    {
        public string action_;
        public string actionValue_;
        public string actionValue2_;

        public override void Show(Transform _parent, MassWebView _webView)
        {
            // Add Button GameObject
            GameObject adElement = new GameObject();
            adElement.name = "AdImageButtonAction";
            adElement.transform.SetParent(_parent);
            adElement.transform.localPosition = Vector3.zero;
            adElement.transform.localRotation = Quaternion.identity;
            adElement.transform.localScale = Vector3.one;
            adElement.AddComponent<RectTransform>();
            adElement.AddComponent<Image>();
            RectTransform adElementRectTransform = adElement.GetComponent<RectTransform>();
            Image adElementImage = adElement.GetComponent<Image>();

            // Set position
            adElementRectTransform.anchoredPosition = position_;

            // Set size
            adElementRectTransform.sizeDelta = size_;

            // Set color
            adElementImage.color = color_;

            // Add Button component.
            adElement.AddComponent<Button>();
            Button adElementButton = adElement.GetComponent<Button>();

            // Set button colors.
            ColorBlock colors = ColorBlock.defaultColorBlock;
            colors.normalColor = colorNormal_;
            colors.highlightedColor = colorNormal_;
            colors.pressedColor = colorPressed_;
            adElementButton.colors = colors;

            // Pressing event
            switch (action_)
            {
                // open_url opens actionValue_ as a URL; any action other than the two constants
                // adds no listener, so the button does nothing when clicked.
                case BUTTON_ACTION_OPEN_URL: 
                    adElementButton.onClick.AddListener(() =>
                    {
                        _webView.OpenUrlButtonPressed(actionValue_);
                    });
                    break;

                case BUTTON_ACTION_SHOW_APP:
                    // Checked when the ad is shown, not when it is clicked: if the in-app store
                    // cannot show actionValue_, the button opens actionValue2_ as a URL instead.
                    if (MassPack.CanDisplayStoreProductInApp(actionValue_))
                    {
                        adElementButton.onClick.AddListener(() =>
                        {
                            _webView.ShowAppButtonPressed(actionValue_);
                        });
                    }
                    else
                    {
                        adElementButton.onClick.AddListener(() =>
                        {
                            _webView.OpenUrlButtonPressed(actionValue2_);
                        });
                    }
                    break;
            }

            // Set image
            SetImage(adElementImage, _webView);
        }
    }

    /// <summary>
    /// NONE, then PRELOADING while requesting, then PRELOADED on success or a cache hit; closing a
    /// shown ad returns it to NONE.
    /// </summary>
    public enum State
    {
        NONE = 0,
        PRELOADING,
        PRELOADED
    }

    /// <summary>
    /// Static and off by default; while false every cache method returns at once, and a failed
    /// preload has nothing to fall back on.
    /// </summary>
    public static bool isAdCacheEnabled_ = false;

	/* Private */
	
    void Awake()
    {
        // Starts in NONE so the first preload is accepted.
        state_ = State.NONE;
    }

    /// <summary>
    /// Only reads Instance and calls a method with no body, so its one effect is whatever obtaining
    /// the instance does.
    /// </summary>
    public static void Initialization()
    {
        Singleton<MassWebView>.Instance.DoNothing();
    }

    private void DoNothing()
    {
        // Do nothing.
    }

    /// <summary>
    /// Takes the first canvas, in FindObjectsOfType's order, whose own GameObject is active; if
    /// none is, canvas_ and canvasRectTransform_ keep their previous values, which are null before
    /// any match.
    /// </summary>
    void SetCanvas()
    {
        Canvas[] canvasArray = GameObject.FindObjectsOfType<Canvas>();
        for (int i = 0; i < canvasArray.Length; i++)
        {
            if (canvasArray[i].gameObject.activeSelf)
            {
                canvas_ = canvasArray[i];
                canvasRectTransform_ = canvas_.GetComponent<RectTransform>();
                break;
            }
        }
    }

    /// <summary>
    /// Deletes the previous cache before saving the new one; the delete reads the old config file
    /// to find its images, and reversing the order would remove files just written under repeated
    /// ids.
    /// </summary>
    void PreloadSuccess()
    {
        state_ = State.PRELOADED;
        _DeleteAdFromCache();
        _SaveAdToCache(adConfig_);

        // Preload success event
        if (preloadSuccessEvent_ != null)
        {
            preloadSuccessEvent_();
        }
    }

    /// <summary>
    /// Every download or parse failure lands here; a readable disk cache is loaded into adConfig_
    /// and reported as success, so callers cannot tell the two cases apart.
    /// </summary>
    void PreloadFailure()
    {
        if (_LoadAdFromCache(adConfig_))
        {
            state_ = State.PRELOADED;
            
            // Preload success event
            if (preloadSuccessEvent_ != null)
            {
                preloadSuccessEvent_();
            }
        }
        else
        {
            // Back to NONE so a later preload is accepted.
            state_ = State.NONE;

            // Preload failure event
            if (preloadFailureEvent_ != null)
            {
                preloadFailureEvent_();
            }
        }
    }

    void ShowStart()
    {
        if (showStartEvent_ != null)
        {
            showStartEvent_();
        }
    }

    void ShowEnd()
    {
        if (showEndEvent_ != null)
        {
            showEndEvent_();
        }
    }

    public static void PreloadWebView(string _url, WWWForm _wwwForm, Action _successEvent, Action _failureEvent)
    {
        Singleton<MassWebView>.Instance._PreloadWebView(_url, _wwwForm, _successEvent, _failureEvent);
    }

    /// <summary>
    /// Callbacks are stored before any other work so that the immediate no-connection failure below
    /// can still report to them.
    /// </summary>
    void _PreloadWebView(string _url, WWWForm _wwwForm, Action _successEvent, Action _failureEvent)
    {        
        // Only one Preload.
        if (state_ != State.NONE)
        {
            // Returns without calling either callback, so a caller arriving while PRELOADING or
            // PRELOADED gets no answer.
            return;
        }

        preloadSuccessEvent_ = _successEvent;
        preloadFailureEvent_ = _failureEvent;

        // Lock no duplicate
        state_ = State.PRELOADING;

        // No internet connection.
        if (MassPack.IsInternetConnection() == false)
        {
            // Skips the server and tries the disk cache at once.
            PreloadFailure();
            return;
        }

        // Request Ad config from server.
        adConfig_.Reset();
        // Runs asynchronously; _ServerAdConfigResult continues the chain when the request
        // finishes.
        _ServerAdConfig(_url, _wwwForm);
    }

    void _ServerAdConfig(string _url, WWWForm _wwwForm)
    {
        // The null comes back as the connection id, which the result handler ignores.
        StartCoroutine(MassUtils.WaitForRequest(_url, _wwwForm, _ServerAdConfigResult, null));
    }

    /// <summary>
    /// A request error and a parse failure both end in PreloadFailure; on success the raw text is
    /// kept for caching before the images are downloaded.
    /// </summary>
    void _ServerAdConfigResult(WwwResult _result, string _connectionId)
    {
        // No error.
        if (!string.IsNullOrEmpty(_result.Error))
        {
            PreloadFailure();
            return;
        }

        // Convert the result string to a dictionary.
        Dictionary<string, object> json = Json.Deserialize(_result.Text) as Dictionary<string, object>;

        // Successfully parsed the Server data.
        if (_ParseAdConfigServerData(adConfig_, json))
        {
            // Downloading Media Data
            adConfig_.cachedJsonConfig_ = _result.Text;
            // cachedJsonConfig_ is set before the downloads so that PreloadSuccess can write it to
            // disk once they finish.
            _DownloadMediaData();
        }
        // Failed to parse the Server data.
        else
        {
            PreloadFailure();
        }
    }

    /// <summary>
    /// Image ids in dictionary order and the index of the one being fetched; the downloads form a
    /// chain in which each result starts the next request.
    /// </summary>
    List<string> imageDownloadList_ = new List<string>();
    int imageDownloadListCounter_ = 0;

    /// <summary>
    /// A key list is used because the chain walks by index and each result writes back into the
    /// dictionary.
    /// </summary>
    void _DownloadMediaData()
    {
        // Ready to download all assets.
        imageDownloadList_.Clear();
        foreach (KeyValuePair<string, AdImageFile> pair in adConfig_.imageFiles_)
        {
            imageDownloadList_.Add(pair.Key);
        }
        
        // Start download
        imageDownloadListCounter_ = 0;
        _GetAdImageFile();
    }

    void _DownloadMediaDataSuccess()
    {
        // Ready to adConfig.
        adConfig_.isOk_ = true;

        // Preload success.
        PreloadSuccess();
    }

    /// <summary>
    /// With no images the first call ends the chain at once with success; an image with no URL
    /// fails the whole preload instead of being skipped.
    /// </summary>
    void _GetAdImageFile()
    {
        // Finish all file downloads.
        if (imageDownloadListCounter_ >= imageDownloadList_.Count)
        {
            _DownloadMediaDataSuccess();
            return;
        }
        
        // Check URL from counter index.
        string url = adConfig_.imageFiles_[imageDownloadList_[imageDownloadListCounter_]].url_;
        if (String.IsNullOrEmpty(url))
        {
            PreloadFailure();
            return;
        }
        // The id goes with the request and comes back as _id, tying the result to its dictionary
        // entry.
        StartCoroutine(MassUtils.WaitForRequest(url, _GetAdImageFileResult, imageDownloadList_[imageDownloadListCounter_]));
    }

    /// <summary>
    /// A request error or a null texture fails the whole preload; only a received texture advances
    /// the counter and fetches the next image.
    /// </summary>
    void _GetAdImageFileResult(WwwResult _result, string _id)
    {
        // No error.
        if (!string.IsNullOrEmpty(_result.Error))
        {
            PreloadFailure();
            return;
        }

        // Successfully downloaded the image file.
        if (_result.Texture != null)
        {
            AdImageFile imageFile = adConfig_.imageFiles_[_id];
            imageFile.texture_ = _result.Texture;
            // AdImageFile is a class, so this write-back stores the same object that was already
            // updated above.
            adConfig_.imageFiles_[_id] = imageFile;
            imageDownloadListCounter_++;
            _GetAdImageFile();
        }   // Failed to download the image file. So fail.
        else
        {
            PreloadFailure();
        }
    }

    /// <summary>
    /// Requires ad, version, size, margins, background_color and ad_elements, and each listed image
    /// needs both id and url; one bad element or image fails the whole config. ad_images may be
    /// absent, in which case imageFiles_ keeps whatever it already held.
    /// </summary>
    bool _ParseAdConfigServerData(AdConfig _adConfig, Dictionary<string, object> _dictionary)
    {
        // [ad]
        object adDictionaryObject = MassUtils.GetObjectFromDictionary(_dictionary, "ad");
        if (adDictionaryObject != null)
        {
            // Invalid data.
            Dictionary<string, object> adDictionary = adDictionaryObject as Dictionary<string, object>;
            if (adDictionary == null)
            {
                return false;
            }

            // [ad][version]
            _adConfig.version_ = MassUtils.GetFloatValueFromDictionary(adDictionary, "version");
            // Exact float comparison: the parsed value must equal AD_VERSION.
            if (_adConfig.version_ != AD_VERSION)
            {
                return false;
            }

            // [ad][size]
            if (!MassUtils.GetVector2ValueFromDictionary(adDictionary, "size", out _adConfig.size_))
            {
                return false;
            }

            // [ad][margins]
            if (!MassUtils.GetVector4ValueFromDictionary(adDictionary, "margins", out _adConfig.margins_))
            {
                return false;
            }

            // [ad][backgroundColor]
            if (!MassUtils.GetColorValueFromDictionary(adDictionary, "background_color", out _adConfig.backgroundColor_))
            {
                return false;
            }

            // [ad][ad_elements]
            object adElementsObject = MassUtils.GetObjectFromDictionary(adDictionary, "ad_elements");
            if (adElementsObject != null)
            {
                // Clear Ad Elements
                _adConfig.elements_.Clear();

                // Parse all ad elements
                List<object> adElementsList = adElementsObject as List<object>;
                foreach (object adElement in adElementsList)
                {
                    AdElement element = GetAdElementValueFromObject(adElement);
                    if (element == null)
                    {
                        return false;
                    }
                    _adConfig.elements_.Add(element);
                }
            }
            else
            {
                return false;
            }

            // [ad][ad_images]
            object adImagesObject = MassUtils.GetObjectFromDictionary(adDictionary, "ad_images");
            if (adImagesObject != null)
            {
                // Clear Ad Image Files
                _adConfig.imageFiles_.Clear();

                // Parse all ad image files
                List<object> adImageFilesList = adImagesObject as List<object>;
                foreach (object adImageFileObject in adImageFilesList)
                {
                    Dictionary<string, object> adImageFileDictionary = adImageFileObject as Dictionary<string, object>;

                    string id = MassUtils.GetStringValueFromDictionary(adImageFileDictionary, "id"); 
                    string url = MassUtils.GetStringValueFromDictionary(adImageFileDictionary, "url"); 

                    // Invalid id or url value.
                    if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(url))
                    {
                        return false;
                    }
                    AdImageFile adImageFile = new AdImageFile();
                    adImageFile.url_ = url;
                    // Dictionary.Add throws on a repeated key, so duplicate ids in ad_images raise
                    // an exception instead of returning false.
                    _adConfig.imageFiles_.Add(id, adImageFile);
                }
            }
        }
        else
        {
            return false;
        }

        // Success
        return true;
    }

    public static bool ShowWebView(Action _startEvent, Action _endEvent)
    {
        return Singleton<MassWebView>.Instance._ShowWebView(_startEvent, _endEvent);
    }
    /// <summary>
    /// Runs once at show time and then every second; it only recomputes when the canvas size has
    /// changed since the last run.
    /// </summary>
    private void CheckChangeResolution()
    {
        if (!adConfig_.isOk())
        {
            return;
        }

        // Return no difference value.
        float screenWidth = canvasRectTransform_.rect.width;
        float screenHeight = canvasRectTransform_.rect.height;
        if (previousScreenWidth_ == screenWidth && previousScreenHeight_ == screenHeight)
        {
            return;
        }
        previousScreenWidth_ = screenWidth;
        previousScreenHeight_ = screenHeight;

        // Stretch for background.
        backgroundRectTransform_.sizeDelta = new Vector2(previousScreenWidth_, previousScreenHeight_);

        // Scale for Ad.
        float adElementRatio = adConfig_.size_.x / adConfig_.size_.y;
        float limitLeft = adConfig_.marginLeft() * screenWidth;
        float limitRight = adConfig_.marginRight() * screenWidth;
        float limitTop = adConfig_.marginTop() * screenHeight;
        float limitBottom = adConfig_.marginBottom() * screenHeight;
        float limitWidth = screenWidth - limitLeft - limitRight;
        float limitHeight = screenHeight - limitTop - limitBottom;
        float scale;
        bool isVertrical = false;
        // isVertrical true means the free area is relatively wider than the ad, so height sets the
        // scale and only the vertical offset is adjusted; otherwise width sets it and only the
        // horizontal offset is.
        if (limitWidth / limitHeight >= adElementRatio)
        {
            isVertrical = true;
            scale = limitHeight / adConfig_.size_.y;
        }
        else
        {
            scale = limitWidth / adConfig_.size_.x;
        }
        float moveX = 0f;
        float moveY = 0f;
        // Equal margins leave the ad centred, so an offset is only computed when they differ.
        if (limitLeft != limitRight && !isVertrical)
        {
            float left = -(screenWidth * 0.5f - scale * adConfig_.size_.x * 0.5f - limitLeft);
            float right = screenWidth * 0.5f - scale * adConfig_.size_.x * 0.5f - limitRight;
            moveX = (left + right) * 0.5f;
        }
        // Example: canvas height 500, top limit 50, bottom 0, scaled ad height 450: top =
        // 250-225-50 = -25, bottom = -(250-225-0) = -25, so moveY = -25 and the ad spans 200 to
        // -250, touching both limits.
        if (limitTop != limitBottom && isVertrical)
        {
            float top = screenHeight * 0.5f - scale * adConfig_.size_.y * 0.5f - limitTop;
            float bottom = -(screenHeight * 0.5f - scale * adConfig_.size_.y * 0.5f - limitBottom);
            moveY = (top + bottom) * 0.5f;
        }
        scaleRootRectTransform_.anchoredPosition = new Vector2(moveX, moveY);
        // Scaling ScaleRoot scales every element around the ad's centre, keeping their design
        // positions relative to each other.
        scaleRootRectTransform_.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// The type string picks the subclass. Position, size and colours must parse or null is
    /// returned, while id, action and the action values are optional and may stay null. An unknown
    /// or missing type also gives null.
    /// </summary>
    public static AdElement GetAdElementValueFromObject(object _object)
    {
        Dictionary<string, object> _dictionary = _object as Dictionary<string, object>;
        string type = MassUtils.GetStringValueFromDictionary(_dictionary, "type");
        switch (type)
        {
            case TYPE_AD_IMAGE:
                {
                    // [ad_elements][position]
                    Vector2 position;
                    if (!MassUtils.GetVector2ValueFromDictionary(_dictionary, "position", out position))
                    {
                        return null;
                    }

                    // [ad_elements][size]
                    Vector2 size;
                    if (!MassUtils.GetVector2ValueFromDictionary(_dictionary, "size", out size))
                    {
                        return null;
                    }

                    // [ad_elements][id]
                    string id = MassUtils.GetStringValueFromDictionary(_dictionary, "id");

                    // [ad_elements][color]
                    Color color;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color", out color))
                    {
                        return null;
                    }

                    return new AdImage() {position_ = position, size_ = size, id_ = id, color_ = color};
                }

            case TYPE_AD_IMAGE_BUTTON:
                {                    
                    // [ad_elements][position]
                    Vector2 position;
                    if (!MassUtils.GetVector2ValueFromDictionary(_dictionary, "position", out position))
                    {
                        return null;
                    }

                    // [ad_elements][size]
                    Vector2 size;
                    if (!MassUtils.GetVector2ValueFromDictionary(_dictionary, "size", out size))
                    {
                        return null;
                    }

                    // [ad_elements][id]
                    string id = MassUtils.GetStringValueFromDictionary(_dictionary, "id");

                    // [ad_elements][color]
                    Color color;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color", out color))
                    {
                        return null;
                    }

                    // [ad_elements][color_normal]
                    Color colorNormal;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color_normal", out colorNormal))
                    {
                        return null;
                    }

                    // [ad_elements][color_pressed]
                    Color colorPressed;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color_pressed", out colorPressed))
                    {
                        return null;
                    }

                    return new AdImageButton() { position_ = position, size_ = size, id_ = id, color_ = color, colorNormal_ = colorNormal, colorPressed_ = colorPressed };
                }

            case TYPE_AD_IMAGE_BUTTON_ACTION: 
                {
                    // [ad_elements][position]
                    Vector2 position;
                    if (!MassUtils.GetVector2ValueFromDictionary(_dictionary, "position", out position))
                    {
                        return null;
                    }

                    // [ad_elements][size]
                    Vector2 size;
                    if (!MassUtils.GetVector2ValueFromDictionary(_dictionary, "size", out size))
                    {
                        return null;
                    }

                    // [ad_elements][id]
                    string id = MassUtils.GetStringValueFromDictionary(_dictionary, "id");

                    // [ad_elements][color]
                    Color color;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color", out color))
                    {
                        return null;
                    }

                    // [ad_elements][color_normal]
                    Color colorNormal;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color_normal", out colorNormal))
                    {
                        return null;
                    }

                    // [ad_elements][color_pressed]
                    Color colorPressed;
                    if (!MassUtils.GetColorValueFromDictionary(_dictionary, "color_pressed", out colorPressed))
                    {
                        return null;
                    }
                
                    // [ad_elements][action]
                    string action = MassUtils.GetStringValueFromDictionary(_dictionary, "action");

                    // [ad_elements][action_value]
                    string actionValue = MassUtils.GetStringValueFromDictionary(_dictionary, "action_value");

                    // [ad_elements][action_value_2]
                    string actionValue2 = MassUtils.GetStringValueFromDictionary(_dictionary, "action_value_2");
    
                    return new AdImageButtonAction() { position_ = position, size_ = size, id_ = id, color_ = color, colorNormal_ = colorNormal, colorPressed_ = colorPressed, action_ = action, actionValue_ = actionValue, actionValue2_ = actionValue2 };
                }

            default: 
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// Loads the old cached config into a separate AdConfig only to learn which image files it
    /// wrote; if that load fails, nothing is deleted, not even the config file. The load also
    /// refills imageDownloadList_, which the finished download chain no longer reads.
    /// </summary>
    void _DeleteAdFromCache()
    {
        if (!isAdCacheEnabled_)
        {
            return;
        }

        AdConfig cachedAdConfig = new AdConfig();
        if (_LoadAdFromCache(cachedAdConfig))
        {
            _DeleteAdFromCache(cachedAdConfig);
        }
    }

    /// <summary>
    /// Fixed name in the persistent data folder, so only one ad is cached at a time.
    /// </summary>
    string GetConfigFilePath()
    {
        return MassPack.PathCombine(Application.persistentDataPath, "MassAdConfig.txt");
    }

    /// <summary>
    /// Image files are named by their id alone. The resolved path must start with the persistent
    /// data folder, otherwise null is returned (for example for an id containing ../); delete and
    /// save skip such ids and the cache load fails on them.
    /// </summary>
    string GetImageFilePath(string _id)
    {
        string configFilePath = MassPack.PathCombine(Application.persistentDataPath, _id);
        string basePath = System.IO.Path.GetFullPath(Application.persistentDataPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        string fullPath = System.IO.Path.GetFullPath(configFilePath);
        if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
        {
            return null;
        }
        return configFilePath;
    }

    /// <summary>
    /// Removes the config file and every image file named by the given config's ids; files that do
    /// not exist are ignored.
    /// </summary>
    void _DeleteAdFromCache(AdConfig _adConfig)
    {
        if (!isAdCacheEnabled_)
        {
            return;
        }

        // Ad config
        string filePath = GetConfigFilePath();
        if (System.IO.File.Exists(filePath))
        {
            System.IO.File.Delete(filePath);
        }

        // Ad image files
        foreach (KeyValuePair<string, AdImageFile> pair in _adConfig.imageFiles_)
        {
            string imageFilePath = GetImageFilePath(pair.Key);
            if (imageFilePath == null)
            {
                continue;
            }
            if (System.IO.File.Exists(imageFilePath))
            {
                System.IO.File.Delete(imageFilePath);
            }
        }
    }

    /// <summary>
    /// Writes the raw server JSON and re-encodes each texture; the downloaded image bytes
    /// themselves are not stored.
    /// </summary>
    void _SaveAdToCache(AdConfig _adConfig)
    {
        if (!isAdCacheEnabled_)
        {
            return;
        }

        // Ad config
        {
            string filePath = GetConfigFilePath();
            System.IO.File.WriteAllText(filePath, _adConfig.cachedJsonConfig_);
        }

        // Ad image files
        foreach (KeyValuePair<string, AdImageFile> pair in _adConfig.imageFiles_)
        {
            string imageFilePath = GetImageFilePath(pair.Key);
            if (imageFilePath == null)
            {
                continue;
            }

            // Save Jpeg type.
            if (imageFilePath.EndsWith("jpg") || imageFilePath.EndsWith("jpeg"))
            {
                byte[] bytesJpg = (pair.Value.texture_ as Texture2D).EncodeToJPG();
                System.IO.File.WriteAllBytes(imageFilePath, bytesJpg);
            }
            // Save Png type.
            else
            {
                byte[] bytesPng = (pair.Value.texture_ as Texture2D).EncodeToPNG();
                System.IO.File.WriteAllBytes(imageFilePath, bytesPng);
            }
        }

    }

    /// <summary>
    /// Fills the given config from disk and marks it ok only when the JSON parses and every listed
    /// image file exists and decodes; any failure returns false and leaves the config partly
    /// filled.
    /// </summary>
    bool _LoadAdFromCache(AdConfig _adConfig)
    {
        if (!isAdCacheEnabled_)
        {
            return false;
        }

        // No File Path.
        {
            string filePath = GetConfigFilePath();
            if (System.IO.File.Exists(filePath) == false)
            {
                return false;
            }

            _adConfig.cachedJsonConfig_ = System.IO.File.ReadAllText(filePath);
            if (string.IsNullOrEmpty(_adConfig.cachedJsonConfig_))
            {
                return false;
            }
        }

        // Convert JSON string to a dictionary.
        Dictionary<string, object> json = Json.Deserialize(_adConfig.cachedJsonConfig_) as Dictionary<string, object>;

        // Successfully parsed the Config data.
        if (_ParseAdConfigServerData(_adConfig, json))
        {
            // already downloaded image file.
            imageDownloadList_.Clear();
            // Reuses imageDownloadList_, the download chain's id list, as its own list of ids.
            foreach (KeyValuePair<string, AdImageFile> pair in _adConfig.imageFiles_)
            {
                imageDownloadList_.Add(pair.Key);
            }

            // Ready to cache loading image files.
            for (int i = 0; i < imageDownloadList_.Count; i++)
            {
                string imageFilePath = GetImageFilePath(imageDownloadList_[i]);
                if (imageFilePath == null || System.IO.File.Exists(imageFilePath) == false)
                {
                    return false;
                }

                byte[] fileData = System.IO.File.ReadAllBytes(imageFilePath);
                Texture2D tex2d = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                if (tex2d.LoadImage(fileData) == false) //..this will auto-resize the texture dimensions.
                {
                    return false;
                }
                
                // Save image.
                AdImageFile imageFile = _adConfig.imageFiles_[imageDownloadList_[i]];
                imageFile.texture_ = tex2d;
                _adConfig.imageFiles_[imageDownloadList_[i]] = imageFile;
            }

            // Ready to adConfig.
            _adConfig.isOk_ = true;

            // Success.
            return true;
        }
        // Failed to parse the config data.
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Refuses unless a preload finished and the config is ok; on refusal it returns false and
    /// calls neither callback.
    /// </summary>
    bool _ShowWebView(Action _startEvent, Action _endEvent)
    {
        // If the current state is not preloaded state.
        if (state_ != State.PRELOADED)
        {
            return false;
        }

        // If AdConfig is not ready.
        if (adConfig_.isOk() == false)
        {
            return false;
        }

        showStartEvent_ = _startEvent;
        showEndEvent_ = _endEvent;

        // The canvas is searched on every show, so the ad goes onto whichever canvas is active at
        // that moment.
        SetCanvas();

        // Add root GameObject
        GameObject root = new GameObject();
        root.name = "MassAdWindow";
        root.transform.SetParent(canvasRectTransform_);
        root.transform.localPosition = Vector3.zero;
        root.transform.localRotation = Quaternion.identity;
        root.transform.localScale = Vector3.one;
		// As the last sibling, the ad is drawn over the canvas's other children.
		root.transform.SetAsLastSibling();        
        root.AddComponent<RectTransform>();
        root.AddComponent<CanvasGroup>();
        root_ = root;
        rootMoverTimer_ = MoverTimer.GetMover(root_.gameObject, MoverTimer.TimeType.UnscaledDeltaTime);
        rootCanvasGroup_ = root.GetComponent<CanvasGroup>();
        // Visibility starts at 0 and then tracks the alpha, so a fade-out started partway through
        // the fade-in begins from the current value.
        rootVisibility_ = 0f;

        // Add Background GameObject
        GameObject background = new GameObject();
        background.name = "BackgroundImage";
        background.transform.SetParent(root.transform);
        background.transform.localPosition = Vector3.zero;
        background.transform.localRotation = Quaternion.identity;
        background.transform.localScale = Vector3.one;
        background.AddComponent<RectTransform>();
        background.AddComponent<Image>();
        backgroundRectTransform_ = background.GetComponent<RectTransform>();
        // The background is stretched to the canvas size by CheckChangeResolution; until then it
        // keeps the default size.
        background.GetComponent<Image>().color = adConfig_.backgroundColor_;

        // Add ScaleRoot GameObject
        GameObject scaleRoot = new GameObject();
        scaleRoot.name = "ScaleRoot";
        scaleRoot.transform.SetParent(root.transform);
        scaleRoot.transform.localPosition = Vector3.zero;
        scaleRoot.transform.localRotation = Quaternion.identity;
        scaleRoot.transform.localScale = Vector3.one;
        scaleRoot.AddComponent<RectTransform>();
        // Every element is a child of ScaleRoot, so one scale and one offset fit the whole layout.
        scaleRootRectTransform_ = scaleRoot.GetComponent<RectTransform>();

        // Show AdElements
        for (int i = 0; i < adConfig_.elements_.Count; i++)
        {
            // Each element builds its object now; an image whose texture is missing shows as a
            // flat colour.
            adConfig_.elements_[i].Show(scaleRootRectTransform_, this);
        }

        // Init for calculation scale and position by all window size.
        previousScreenWidth_ = 0f;
        // Zeroing the previous size makes the next call always recompute.
        previousScreenHeight_ = 0f;
        CheckChangeResolution();
        // Cancelling first keeps repeated shows from stacking several repeating calls.
        CancelInvoke("CheckChangeResolution");
        InvokeRepeating("CheckChangeResolution", 1f, 1f);

        // Ready to fade-in event.
        rootMoverTimer_.MoveTo(FADE_TIME, 0f, 1f, rootVisibility_, EventMoveToSuccessShow, EventMoveToProgress);
        
		// The start event fires right away, while the fade-in is only beginning.
		ShowStart ();
        return true;
    }

    /// <summary>
    /// The back-button listener is removed before the fade-out starts, so a further back press does
    /// not start the close again.
    /// </summary>
    void CancelButtonPressed()
    {
        Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);
        rootMoverTimer_.MoveTo(FADE_TIME, 1f, 0f, rootVisibility_, EventMoveToSuccessHide, EventMoveToProgress);
    }

    void EventBackButtonPressed()
    {
        CancelButtonPressed();
    }

    void OpenUrlButtonPressed(string _url)
    {
        Application.OpenURL(_url);
    }

    void ShowAppButtonPressed(string _url)
    {
        MassPack.DisplayStoreProductInApp(_url);
    }

    /// <summary>
    /// The back button can close the ad only once the fade-in has finished.
    /// </summary>
    void EventMoveToSuccessShow()
    {
        Singleton<MassPack>.Instance.AddBackButtonPressedListener(EventBackButtonPressed);
    }

    /// <summary>
    /// Polling stops before the destroy because CheckChangeResolution uses the RectTransforms that
    /// DestroyResources sets to null.
    /// </summary>
    void EventMoveToSuccessHide()
    {
        CancelInvoke("CheckChangeResolution");
        DestroyResources();
        ShowEnd();
    }

    void EventMoveToProgress(float _progress)
    {
        rootCanvasGroup_.alpha = _progress;
        rootVisibility_ = _progress;
    }

    /// <summary>
    /// Setting state_ to NONE means a preloaded config is shown only once; showing again needs a
    /// new preload, which fetches the config again or reloads it from the cache.
    /// </summary>
    void DestroyResources()
    {
        Destroy(root_);
        root_ = null;
        rootMoverTimer_ = null;
        rootCanvasGroup_ = null;
        backgroundRectTransform_ = null;
        scaleRootRectTransform_ = null;
        state_ = State.NONE;
    }

    #region Singleton

    public MassWebView()
    {
    }

    #endregion

    private Canvas canvas_ = null;
    private RectTransform canvasRectTransform_ = null;
    /// <summary>
    /// Configs whose version differs from this value are rejected during parsing.
    /// </summary>
    private const float AD_VERSION = 0.1f;
    private State state_ = State.NONE;
    private AdConfig adConfig_ = new AdConfig();
    private const string BUTTON_ACTION_OPEN_URL = "open_url";
    private const string BUTTON_ACTION_SHOW_APP = "show_app";
    private Action preloadSuccessEvent_ = null;
    private Action preloadFailureEvent_ = null;
    private Action showStartEvent_ = null;
    private Action showEndEvent_ = null;
    private const string TYPE_AD_IMAGE = "ad_image";
    private const string TYPE_AD_IMAGE_BUTTON = "ad_image_button";
    private const string TYPE_AD_IMAGE_BUTTON_ACTION = "ad_image_button_action";

    /// <summary>
    /// Seconds taken by each fade in or out.
    /// </summary>
    private const float FADE_TIME = 0.2f;

    private GameObject root_ = null;
    private MoverTimer rootMoverTimer_ = null;
    private CanvasGroup rootCanvasGroup_ = null;
    private float rootVisibility_ = 0f;
    private RectTransform backgroundRectTransform_ = null;
    private RectTransform scaleRootRectTransform_ = null;
    private float previousScreenWidth_ = 0f;
    private float previousScreenHeight_ = 0f;
}
