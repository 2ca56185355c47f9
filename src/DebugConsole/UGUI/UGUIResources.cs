/*
 * Holds the font and sprite shared by the debug console controls, with one instance cached
 * statically; GetInstance returns the cache, else an already loaded instance, else a new one whose
 * Awake fills in defaults.
 */
using UnityEngine;


namespace RENNOTIA.DebugConsole.UGUI
{
	internal class UGUIResources : ScriptableObject
	{
		private static UGUIResources _cachedReference;
		[SerializeField] Font _defaultFont;
		[SerializeField] Sprite _uiSprite;

		public Font DefaultFont { get { return this._defaultFont; } }

		public Sprite UISprite { get { return this._uiSprite; } }

		protected void Awake()
		{
			// Only the first instance to wake becomes the cached one; later instances still fill
			// their own missing fields.
			if (_cachedReference == null)
			{
				_cachedReference = this;
			}

			if (this._defaultFont == null)
			{
				this._defaultFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
			}

			if (this._uiSprite == null)
			{
				this._uiSprite = CreateSpriteFromResource("UISprite");
			}
		}

		protected void OnDestroy()
		{
			DestroySprite(ref this._uiSprite);
		}

		private UnityEngine.Sprite CreateSpriteFromResource(string name)
		{
			Sprite result = null;
			var tex = Resources.Load<Texture2D>(name);

			if (tex != null)
			{
				// A sliced sprite over the whole texture: centred pivot, 200 pixels per unit,
				// extrude 1, and a 10-pixel border on each side.
				result = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f), 200, 1, SpriteMeshType.FullRect, new Vector4(10, 10, 10, 10));
				result.name = name;
			}

			return result;
		}

		private bool DestroySprite(ref Sprite sprite)
		{
			if (sprite != null)
			{
				Destroy(sprite);
				sprite = null;
				return true;
			}

			return false;
		}

		public static UGUIResources GetInstance()
		{
			if (_cachedReference == null)
			{
				// Also finds instances that are loaded but not part of a scene, such as assets.
				UGUIResources[] resources = Resources.FindObjectsOfTypeAll<UGUIResources>();

				if (resources.Length == 0)
				{
					_cachedReference = CreateInstance<UGUIResources>();
				}
				else
				{
					_cachedReference = resources[0];
				}
			}

			return _cachedReference;
		}
	}
}
