using RENNOTIA.Nullpoint.Audio;
using RENNOTIA.Nullpoint.Data.Visualization;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// What the level's fog of war and sanity effects take from the inspector: the FogOfWarManager's agent marker (each
	/// acquired member's FOWAgentModule asks for one, which follows it on the fog layer; its radius is the crew's sight
	/// radius), the camera's SanityVisualizer with its SanityAudio layers, and the minimap's material that the camera's
	/// MinimapCamera writes before each render.
	/// </summary>
	public static class LevelSenses
	{
		public static void Build(GameObject camera, FogOfWarManager fog, SanityVisualizer sanity, Minimap minimap)
		{
			Set(fog, "agentMarkerPrefab", Resources.Load<GameObject>("Prefabs/FogOfWar/AgentMarker"), "radius", 6f);

			// The camera is the RTS camera's 20 units from what it looks at; the effect fades out at 40.
			GameObject audio = Node("SanityAudio", camera);
			SanityAudio sound = Add<SanityAudio>(audio, "layer1", Layer(audio, "Layer1"), "layer2", Layer(audio, "Layer2"),
				"layer3", Layer(audio, "Layer3"), "stinger", audio.AddComponent<AudioSource>(), "transitionSpeed", 3f,
				"layer1Treshold", 0.1f, "layer2Treshold", 0.4f, "layer3Treshold", 0.7f);
			Set(sanity, "sound", sound, "decayPerSecond", 0.1f, "maxIntensity", 1f, "maxDistance", 40f);

			Set(minimap, "uiMat", Resources.Load<Material>("Materials/Minimap"));
		}

		/// <summary>A looping music layer.</summary>
		private static AudioSource Layer(GameObject audio, string name)
		{
			AudioSource source = audio.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Audio/Sanity/" + name);
			source.loop = true;
			return source;
		}
	}
}
