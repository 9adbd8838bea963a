// Part of the stand-in for the Unity engine: renderers, materials, lights, animator, audio and textures,
// kept as plain state (nothing is drawn or played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		internal Renderer owner;
		public Material() { }
		public Material(Material source) { if (source != null) color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		// As in Unity, the first use gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (sharedMaterial == null || sharedMaterial.owner != this) sharedMaterial = new Material(sharedMaterial) { owner = this };
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position)
		{
			positions = (Vector3[])positions.Clone();
			positions[index] = position;
		}
	}

	public class Light : Behaviour
	{
		public float range = 10f;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools = new Dictionary<string, bool>(bools) { [name] = value }; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool ignoreListenerVolume;
		public void Play() { }
		public void Pause() { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		byte[] png = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Keeps the bytes; a PNG's size is read from its header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			png = (byte[])data.Clone();
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}

		public byte[] EncodeToPNG() { return (byte[])png.Clone(); }
	}

	public class Sprite : Object { }

	public class Font : Object { }
}
