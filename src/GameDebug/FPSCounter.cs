/*
 * Measures frame rate as the average, over a repeating interval, of timeScale divided by
 * deltaTime, and draws it as a box label in a chosen screen corner. Update gathers samples each
 * frame and, when the interval ends, rebuilds the label text and rectangle, while OnGUI only draws
 * them. One shared instance is created, shown, hidden or destroyed through the static Activate,
 * Toggle and Deactivate.
 */
using UnityEngine;

namespace RENNOTIA.GameDebug
{
	public class FPSCounter : MonoBehaviour
	{
		/// <summary>
		/// Running average for the current interval. It is refreshed every frame and read by all
		/// callers through GetFPS.
		/// </summary>
		private static float _fps;

		public static float GetFPS
		{
			get { return _fps; }
		}
		private float _accum;
		private int _frames;
		private float _timeleft;
		public float updateInterval = 1f;

		private GUIStyle _labelStyle;
		private string _text;
		private Rect _labelRect;

		public Vector2 pixelOffset = new Vector2(10f,10f);

		public Anchor anchor;

		private static FPSCounter _instance;

		private bool _visible;
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		private void Start()
		{
			_timeleft = updateInterval;
		}

		private float DivideByDeltaTime( float numerator, float defaultValue )
		{
			return Time.deltaTime == 0f ? defaultValue : ( numerator / Time.deltaTime );
		}

		private void Update()
		{
			_timeleft -= Time.deltaTime;
			// Adds this frame's rate, scaled by timeScale. A zero deltaTime adds 0, but the frame
			// still counts. Example: frames of 0.02, 0.02 and 0.04 seconds at timeScale 1 add 50,
			// 50 and 25, which average to 41.67.
			_accum += DivideByDeltaTime( Time.timeScale, 0f );
			++_frames;

			_fps = _accum/_frames;

			// Interval ended - update GUI text and start new interval
			if( _timeleft <= 0.0 )
			{
				// display two fractional digits (f2 format)
				if( _labelStyle != null )
				{
					// The text and rectangle are rebuilt only after OnGUI has created the style.
					_text = string.Format( "FPS: {0}", ( _accum/_frames ).ToString( "f2" ) );
					var size = _labelStyle.CalcSize( new GUIContent( _text ) );
					// Widens the box 10 pixels past the measured text.
					size.x += 10f;
					switch( anchor )
					{
						case Anchor.TopLeft:
							_labelRect = new Rect( pixelOffset.x, pixelOffset.y, size.x, size.y );
							break;
						case Anchor.TopRight:
							// Right anchors measure from the right edge: a Screen.width of 800, an
							// offset of 10 and a width of 90 give x = 700.
							_labelRect = new Rect( Screen.width - pixelOffset.x - size.x, pixelOffset.y, size.x, size.y );
							break;
						case Anchor.BottomLeft:
							_labelRect = new Rect( pixelOffset.x, Screen.height - size.y - pixelOffset.y, size.x, size.y );
							break;
						case Anchor.BottomRight:
							_labelRect = new Rect( Screen.width - pixelOffset.x - size.x, Screen.height - size.y - pixelOffset.y, size.x, size.y );
							break;
					}
				}

				_timeleft = updateInterval;
				_accum = 0f;
				_frames = 0;
			}
		}

		private void OnGUI()
		{
			if( IsVisible )
			{
				if( _labelStyle == null )
				{
					// Built lazily, on the first visible OnGUI call, as a copy of the current
					// GUI.skin box style.
					_labelStyle = new GUIStyle(GUI.skin.box);
					_labelStyle.normal.textColor = Color.white;
					_labelStyle.alignment = TextAnchor.UpperRight;
				}

				GUI.Box( _labelRect, _text, _labelStyle );
			}
		}

		public enum Anchor
		{
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight
		}

		public static FPSCounter Activate( bool showVisibly = true )
		{
			if( !IsActive )
			{
				var gameObject = new GameObject( "_fpsCounter" );

				DontDestroyOnLoad( gameObject );

				_instance = gameObject.AddComponent<FPSCounter>();
			}

			_instance.Visible = showVisibly;

			return _instance;
		}

		public static void Toggle()
		{
			if( !IsActive || !IsVisible )
			{
				// Shows the counter when it is absent or hidden, creating it if needed; otherwise
				// it is destroyed.
				Activate();
			}
			else
			{
				Deactivate();
			}
		}

		public static void Deactivate( bool destroy = true)
		{
			if (!IsActive)
			{
				return;
			}

			if (destroy)
			{
				Destroy(_instance.gameObject);
				_instance = null;	
			}
			else
			{
				// Keeps the object alive but hides it.
				Activate(false);
			}
		}

		public static bool IsActive
		{
			get { return _instance != null; }
		}

		public static bool IsVisible
		{
			get
			{
				return ( _instance != null && _instance.Visible );
			}
		}
	}
}
