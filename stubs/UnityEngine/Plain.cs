// A stand-in for the game engine's plain components and assets: they hold values only (and print
// the clips they play), as nothing is drawn or heard here.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float length;
		public float normalizedTime;
	}

	// After a change the state runs for one second of unscaled time; one never changed is finished.
	public class Animator : Behaviour
	{
		Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		float changedAt = float.NaN;
		public bool GetBool(string name) { bool v; return parameters.TryGetValue(name, out v) && v; }
		public void SetBool(string name, bool value) { if (GetBool(name) != value) changedAt = Time.unscaledTime; parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; changedAt = Time.unscaledTime; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (float.IsNaN(changedAt)) return new AnimatorStateInfo();
			return new AnimatorStateInfo { length = 1, normalizedTime = Time.unscaledTime - changedAt };
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The width and height are ignored; nothing stores them.
		/// </summary>
		public Texture2D(int width, int height) { }
		public void Apply(bool updateMipmaps) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(string name) { this.name = name; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? v as Texture : null; }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) ? (Color)v : new Color(); }
		/// <summary>
		/// Only the colour is blended, unlike Unity, which also blends the material's other
		/// properties.
		/// </summary>
		public void Lerp(Material start, Material end, float t) { color = Color.Lerp(start.color, end.color, t); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000;
		// The active camera tagged MainCamera.
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); } }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class ParticleSystem : Component
	{
		public float time;
		/// <summary>
		/// withChildren is ignored, unlike Unity, which then also simulates child particle systems.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}

	public class SplatPrototype
	{
		public Texture2D texture;
		public Vector2 tileOffset, tileSize;
	}

	public class TerrainData : Object
	{
		public SplatPrototype[] splatPrototypes;
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}

	public class Sprite : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		// Prints the clip's name and the volume, clamped to 0..1 as a source's volume is.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Host.Print("Play " + (clip == null ? "(no clip)" : clip.name) + " volume " + Mathf.Clamp01(volume).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float value;
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}
}
