using System;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.Scripting.APIUpdating;

namespace UnityEngine.UI
{
    // skaluje UI zgodnie ze stosunkiem width/height
    [ExecuteAlways]
    [RequireComponent(typeof(Canvas))]
    [AddComponentMenu("Layout/Proportion Canvas Scaler", 101)]
    [DisallowMultipleComponent]
	public class ProportionCanvasScaler : UIBehaviour
	{
	    /// <summary>
	    /// Determines in what units physically referenced units will be taken
	    /// </summary>
		public enum Unit
		{
			Centimeters,
			Millimeters,
			Inches,
			Points,
			Picas,
		}

		/// <summary>
		/// The base cancels out in Log followed by Pow, so any base above 1 gives the same scale.
		/// </summary>
		private const float kLogBase = 2;

		private Canvas m_Canvas;

        [Tooltip("If a sprite has this 'Pixels Per Unit' setting, then one pixel in the sprite will cover one unit in the UI.")]
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100;

        public float referencePixelsPerUnit { get { return this.m_ReferencePixelsPerUnit; } set { this.m_ReferencePixelsPerUnit = value; } }


		
		[Tooltip("Scales all UI elements in the Canvas by this factor.")]
        [SerializeField]
        protected float m_ScaleFactor = 1;
		public float scaleFactor { get { return this.m_ScaleFactor; } set { this.m_ScaleFactor = Mathf.Max(0.01f, value); } }

        [Tooltip("Dla mniejszej proporcji jest width, dla większej jest height")]
        [SerializeField]
        protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

        /// <summary>
        /// Determines in what units physically referenced units will be taken
        /// </summary>
        [Tooltip("The physical unit to specify positions and sizes in.")]
        [SerializeField]
        protected Unit m_PhysicalUnit = Unit.Points;
        /// <summary>
        /// Determines in what units physically referenced units will be taken
        /// </summary>
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }



        [Tooltip("The DPI to assume if the screen DPI is not known.")]
        [SerializeField]
        protected float m_FallbackScreenDPI = 96;

        /// <summary>
        /// The DPI to assume if the screen DPI is not known.
        /// </summary>
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }

        [SerializeField]
        [Tooltip("The pixels per inch to use for sprites that have a 'Pixels Per Unit' setting that matches the 'Reference Pixels Per Unit' setting.")]
        protected float m_DefaultSpriteDPI = 96;
        
        /// <summary>
        /// The pixels per inch to use for sprites that have a 'Pixels Per Unit' setting that matches the 'Reference Pixels Per Unit' setting.
        /// </summary>
        public float defaultSpriteDPI { get { return this.m_DefaultSpriteDPI; } set { this.m_DefaultSpriteDPI = Mathf.Max(1, value); } }

        [Tooltip("The amount of pixels per unit to use for dynamically created bitmaps in the UI, such as Text.")]
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1;
        public float dynamicPixelsPerUnit { get { return this.m_DynamicPixelsPerUnit; } set { this.m_DynamicPixelsPerUnit = value; } }

        /// <summary>
        /// These start at 1 and 100, the same values OnDisable restores, so a first request for
        /// either value writes nothing to the canvas.
        /// </summary>
        [NonSerialized]
        private float m_PrevScaleFactor = 1;
		[NonSerialized] private float m_PrevReferencePixelsPerUnit = 100;

		protected ProportionCanvasScaler()
		{}

		// Called by Unity when the behaviour becomes enabled or active.
		protected override void OnEnable()
		{
			base.OnEnable();
			// The canvas must be fetched before the first Handle, which does nothing while it is
			// null.
			m_Canvas = GetComponent<Canvas>();
            Handle();
		}

		/// <summary>
		/// Called by Unity every frame.
		/// </summary>
		protected virtual void Update()
		{
		    Handle();
		}


		// Called by Unity when the behaviour becomes disabled or inactive.
		protected override void OnDisable()
		{
			// Put the canvas back to scale 1 and 100 reference pixels per unit so it does not keep
			// this scaler's values once disabled.
			SetScaleFactor(1);
			SetReferencePixelsPerUnit(100);
			base.OnDisable();
		}

		/// <summary>
		/// Handle canvas scaling to reflect the render mode, size, and other parameters.
		/// </summary>
		protected virtual void Handle()
		{
		    // Only the root canvas is scaled here; any other canvas returns at once and is left
		    // untouched.
		    if (m_Canvas == null || !m_Canvas.isRootCanvas)
		        return;

		    if (m_Canvas.renderMode == RenderMode.WorldSpace) {
		        HandleWorldCanvas();
		    }
		    else {
		        HandleScaleWithScreenSize();
		    }
		}

        
        /// <summary>
        /// Handle scaling for World Space Canvases.
        /// </summary>
        protected virtual void HandleWorldCanvas()
		{
            // In world space the dynamic pixels per unit is used directly as the canvas scale
            // factor.
            SetScaleFactor(m_DynamicPixelsPerUnit);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
		}



		/// <summary>
		/// Adjust the scale of the canvas to be appropriate for its target display.
		/// </summary>
		protected virtual void HandleScaleWithScreenSize()
		{
			Vector2 screenSize = new Vector2(Screen.width, Screen.height);
			var targetDisplay = m_Canvas.targetDisplay;

			// Display 0 and any index with no matching display fall back to the Screen size.
			if (targetDisplay > 0 && targetDisplay < Display.displays.Length)
			{
				Display display = Display.displays[targetDisplay];
				screenSize = new Vector2(display.renderingWidth, display.renderingHeight);
			}


            // log base 2
			float screenScaleFactor = 0;


            // Taking the log, keeping the smaller value and raising it back gives the smaller of
            // the two screen-to-reference ratios. For example, 1600x900 against 800x600 gives
            // ratios 2 and 1.5, so the scale is 1.5 and the UI fits the tighter axis.
            float valWidth = Mathf.Log( screenSize.x / m_ReferenceResolution.x, kLogBase);
            float valHeight = Mathf.Log( screenSize.y / m_ReferenceResolution.y, kLogBase);

            float valBest = valHeight;
            if (valWidth < valHeight) {
                valBest = valWidth;
            }


		    screenScaleFactor = Mathf.Pow(kLogBase, valBest);


            SetScaleFactor(screenScaleFactor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
		}


		protected void SetScaleFactor(float scaleFactor)
		{
			// Handle runs every frame, so this check keeps the same value from being written to
			// the canvas again each frame.
			if (scaleFactor == m_PrevScaleFactor)
				return;

			m_Canvas.scaleFactor = scaleFactor;
			m_PrevScaleFactor = scaleFactor;
		}

		protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
		{
			if (referencePixelsPerUnit == m_PrevReferencePixelsPerUnit)
				return;

			m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
			m_PrevReferencePixelsPerUnit = referencePixelsPerUnit;
		}
	}
}
