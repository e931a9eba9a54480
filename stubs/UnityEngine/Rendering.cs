// Stands in for Unity's rendering, audio and animation data: Mesh, MeshFilter, Renderer, Material, Texture2D, Light, ParticleSystem, AudioSource, Animation, AnimationCurve, Font. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];

		// As Unity's, the arrays go in and out as copies.
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
		public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])value.Clone(); }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
			bounds = default;
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default; return; }
			Vector3 lo = verts[0], hi = verts[0];
			foreach (var v in verts) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
			bounds = Bounds.FromMinMax(lo, hi);
		}

		// Area-weighted face normals summed per vertex; clockwise triangles face the viewer, as Unity's.
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				Vector3 f = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i].Normalize();
			norms = n;
		}

		internal Mesh Copy()
		{
			var m = new Mesh { verts = verts, norms = norms, uvs = uvs, cols = cols, tris = tris, bounds = bounds };
			m.objName = objName + " Instance";
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool own;
		// The first read gives this filter its own copy of a shared mesh (or a new mesh), as Unity's.
		public Mesh mesh
		{
			get
			{
				if (Dead(shared)) shared = new Mesh();
				else if (!own) shared = shared.Copy();
				own = true;
				return shared;
			}
			set { shared = value; own = true; }
		}
		public Mesh sharedMesh { get => shared; set { shared = value; own = false; } }
		internal override void CopyFrom(Component src) { shared = ((MeshFilter)src).shared; own = false; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// This returns the shared material as set, unlike Unity, where reading material gives the
		/// renderer its own instance of it.
		/// </summary>
		public Material material { get; set; }
		internal override void CopyFrom(Component src)
		{
			var r = (Renderer)src;
			enabled = r.enabled;
			material = r.material;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Material() { }
		public Material(Material source)
		{
			objName = source.objName;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width => w;
		public int height => h;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		readonly Color[] pixels;
		public TextureFormat format { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		// Repeat wrap, Unity's default.
		int Index(int x, int y) => ((y % h + h) % h) * w + (x % w + w) % w;
		public Color GetPixel(int x, int y) => pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = Stored(color);

		// The game's formats hold 8 bits a channel: each channel is clamped to 0..1 in steps of 1/255.
		static float Channel(float v) => MathF.Round(Mathf.Clamp01(v) * 255) / 255;
		static Color Stored(Color c) => new Color(Channel(c.r), Channel(c.g), Channel(c.b), Channel(c.a));

		// Level 0 holds the pixels; a lower level is the box average Apply() would make from it.
		public Color[] GetPixels(int miplevel)
		{
			if (miplevel <= 0) return (Color[])pixels.Clone();
			int f = 1 << miplevel, mw = Math.Max(1, w >> miplevel), mh = Math.Max(1, h >> miplevel);
			var r = new Color[mw * mh];
			for (int y = 0; y < mh; y++)
				for (int x = 0; x < mw; x++)
				{
					Color s = default;
					int n = 0;
					for (int j = y * f; j < Math.Min(h, y * f + f); j++)
						for (int i = x * f; i < Math.Min(w, x * f + f); i++) { s += pixels[j * w + i]; n++; }
					r[y * mw + x] = n > 0 ? s * (1f / n) : s;
				}
			return r;
		}
		// Lower levels are rebuilt from level 0 by Apply(), so only level 0 is kept.
		public void SetPixels(Color[] colors, int miplevel)
		{
			if (miplevel == 0)
				for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++) pixels[i] = Stored(colors[i]);
		}
		public void Apply() { }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
		public Color color { get; set; } = Color.white;
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			var l = (Light)src;
			intensity = l.intensity; range = l.range; color = l.color;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		double end;
		bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool isPlaying => playing && clip != null && Time.timeD < end;
		public void Play()
		{
			playing = clip != null;
			if (playing) end = Time.timeD + clip.length;
		}
		public void Stop() => playing = false;
		/// <summary>
		/// Pause is the same as Stop here, unlike Unity, where Pause keeps the playback position
		/// for UnPause.
		/// </summary>
		public void Pause() => playing = false;
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			var a = (AudioSource)src;
			clip = a.clip; volume = a.volume;
		}
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float length { get; internal set; } = 1;
		public float speed { get; set; } = 1;
		public float normalizedTime { get; set; }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;

		public AnimationState this[string name]
		{
			get
			{
				// Any name makes a new state, unlike Unity, whose indexer gives null for a clip
				// the Animation does not hold.
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool Play(string animation)
		{
			var s = this[animation];
			foreach (var o in states.Values) if (o != s) o.normalizedTime = 0;
			playing = s;
			// This always returns true, unlike Unity, which returns false when the clip cannot be
			// played.
			return true;
		}
		public void CrossFade(string animation) => Play(animation);
		/// <summary>
		/// fadeLength is ignored and the switch is instant, unlike Unity, which blends the two
		/// clips over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public bool IsPlaying(string name) => playing != null && playing.name == name;

		// Grows without wrapping: the game tests normalizedTime % 1 for loops and > 0.95 for one-shots.
		internal void Advance(float dt)
		{
			if (playing != null) playing.normalizedTime += dt * playing.speed / playing.length;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public sealed class AnimationCurve
	{
		readonly Keyframe[] keys;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		// Linear between keys, clamped outside them, 0 with none.
		public float Evaluate(float time)
		{
			// Unity evaluates with the keys' tangents, while this stub's Keyframe has none.
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span > 0 ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
				}
			return keys[keys.Length - 1].value;
		}
	}

	public sealed class Font : Object { }
}
