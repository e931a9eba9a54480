// Working replacement of the CoherentNoise library that Noise.cs and mapManager.cs import: seeded
// gradient noise, its fractal sums and the modifiers those callers use, written from the callers.
using System;
using UnityEngine;

namespace CoherentNoise
{
	// A source of coherent noise: near points give near values.
	public abstract class Generator
	{
		public abstract float GetValue(float x, float y, float z);
	}

	// The modifiers, usable as extension methods or as static calls.
	public static class NoiseEx
	{
		public static Generator ScaleShift(this Generator source, float scale, float shift)
		{
			return new Modified(source, v => v * scale + shift);
		}

		// Bias 0 leaves the values as they are; a negative bias pushes them down, a positive one up.
		public static Generator Bias(this Generator source, float bias)
		{
			return new Modified(source, v => 2f * BiasCurve((bias + 1f) / 2f, (v + 1f) / 2f) - 1f);
		}

		// Gain 0 leaves the values as they are; a negative gain flattens them toward the middle of
		// the range, a positive one steepens them.
		public static Generator Gain(this Generator source, float gain)
		{
			float p = 1f - (gain + 1f) / 2f;
			return new Modified(source, v => {
				float t = (v + 1f) / 2f;
				float g = t < 0.5f ? BiasCurve(p, 2f * t) / 2f : 1f - BiasCurve(p, 2f - 2f * t) / 2f;
				return 2f * g - 1f;
			});
		}

		public static Generator Curve(this Generator source, AnimationCurve curve)
		{
			return new Modified(source, v => curve.Evaluate(v));
		}

		static float BiasCurve(float b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			b = Math.Clamp(b, 0.001f, 0.999f);
			return (float)Math.Pow(t, Math.Log(b) / Math.Log(0.5));
		}

		class Modified : Generator
		{
			readonly Generator source;
			readonly Func<float, float> map;

			public Modified(Generator source, Func<float, float> map)
			{
				this.source = source;
				this.map = map;
			}

			public override float GetValue(float x, float y, float z)
			{
				return map(source.GetValue(x, y, z));
			}
		}
	}

	// Gradient noise from a seeded permutation: about -1 to 1, 0 at every lattice point.
	internal class GradientNoise : Generator
	{
		readonly int[] perm = new int[512];

		public GradientNoise(int seed)
		{
			var random = new System.Random(seed);
			for (int i = 0; i < 256; i++)
				perm[i] = i;
			for (int i = 255; i > 0; i--)
			{
				int j = random.Next(i + 1);
				(perm[i], perm[j]) = (perm[j], perm[i]);
			}
			for (int i = 0; i < 256; i++)
				perm[i + 256] = perm[i];
		}

		public override float GetValue(float x, float y, float z)
		{
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y), zi = (int)Math.Floor(z);
			float xf = x - xi, yf = y - yi, zf = z - zi;
			xi &= 255; yi &= 255; zi &= 255;
			float u = Fade(xf), v = Fade(yf), w = Fade(zf);
			int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
			int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;
			return Lerp(w,
				Lerp(v, Lerp(u, Grad(perm[aa], xf, yf, zf), Grad(perm[ba], xf - 1, yf, zf)),
					Lerp(u, Grad(perm[ab], xf, yf - 1, zf), Grad(perm[bb], xf - 1, yf - 1, zf))),
				Lerp(v, Lerp(u, Grad(perm[aa + 1], xf, yf, zf - 1), Grad(perm[ba + 1], xf - 1, yf, zf - 1)),
					Lerp(u, Grad(perm[ab + 1], xf, yf - 1, zf - 1), Grad(perm[bb + 1], xf - 1, yf - 1, zf - 1))));
		}

		static float Fade(float t)
		{
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		static float Lerp(float t, float a, float b)
		{
			return a + t * (b - a);
		}

		// One of twelve gradient directions toward the cube's edge midpoints.
		static float Grad(int hash, float x, float y, float z)
		{
			int h = hash & 15;
			float u = h < 8 ? x : y;
			float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}
	}
}

namespace CoherentNoise.Generation
{
	internal class NamespaceMarker { }
}

namespace CoherentNoise.Generation.Fractal
{
	// Octaves of gradient noise, each at twice the frequency of the one before.
	public abstract class FractalNoiseBase : Generator
	{
		readonly GradientNoise noise;

		protected FractalNoiseBase(int seed)
		{
			noise = new GradientNoise(seed);
		}

		public float Frequency { get; set; } = 1f;
		public int OctaveCount { get; set; } = 6;

		public override float GetValue(float x, float y, float z)
		{
			x *= Frequency; y *= Frequency; z *= Frequency;
			float sum = 0f, weight = 1f;
			for (int i = 0; i < OctaveCount; i++)
			{
				sum += Octave(i, noise.GetValue(x, y, z), ref weight);
				x *= 2f; y *= 2f; z *= 2f;
			}
			return sum;
		}

		// The contribution of octave i given its raw noise value.
		protected abstract float Octave(int i, float value, ref float weight);
	}

	// Fractal sum whose octave amplitudes fall by Persistence.
	public class PinkNoise : FractalNoiseBase
	{
		public PinkNoise(int seed) : base(seed) { }

		public float Persistence { get; set; } = 0.5f;

		protected override float Octave(int i, float value, ref float weight)
		{
			return value * (float)Math.Pow(Persistence, i);
		}
	}

	// Ridged fractal: sharp crests where the noise crosses zero; each octave is weighted by the
	// one before (Gain) and falls off with frequency by Exponent.
	public class RidgeNoise : FractalNoiseBase
	{
		public RidgeNoise(int seed) : base(seed) { }

		public float Exponent { get; set; } = 1f;
		public float Offset { get; set; } = 1f;
		public float Gain { get; set; } = 2f;

		protected override float Octave(int i, float value, ref float weight)
		{
			float signal = Offset - Math.Abs(value);
			signal *= signal * weight;
			weight = Math.Clamp(signal * Gain, 0f, 1f);
			return signal * (float)Math.Pow(2.0, -i * Exponent);
		}
	}
}

namespace CoherentNoise.Generation.Modification
{
	// 1 where the source is above the threshold, 0 elsewhere.
	public class Binarize : Generator
	{
		readonly Generator source;
		readonly float threshold;

		public Binarize(Generator source, float threshold)
		{
			this.source = source;
			this.threshold = threshold;
		}

		public override float GetValue(float x, float y, float z)
		{
			return source.GetValue(x, y, z) > threshold ? 1f : 0f;
		}
	}
}

namespace CoherentNoise.Generation.Voronoi { internal class NamespaceMarker { } }
namespace CoherentNoise.Generation.Displacement { internal class NamespaceMarker { } }
namespace CoherentNoise.Generation.Patterns { internal class NamespaceMarker { } }
namespace CoherentNoise.Generation.Combination { internal class NamespaceMarker { } }
namespace Coherent.Noise { internal class NamespaceMarker { } }
