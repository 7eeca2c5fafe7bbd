// Stand-in for the Perlin noise class of Unity's Procedural Examples: classic gradient noise
// (Perlin's improved noise) over a permutation shuffled from a fixed seed, so runs repeat.
using System;

/// <summary>
/// A shuffle of 0 to 255 is doubled to 512 entries, so an index plus one never needs wrapping;
/// lattice hashes from it pick gradients, which are blended with the quintic fade curve.
/// </summary>
public class Perlin
{
	const int Seed = 12345;

	static Perlin _instance;

	readonly int[] perm = new int[512];

	public static Perlin instance
	{
		get
		{
			if (_instance == null)
				_instance = new Perlin();
			return _instance;
		}
	}

	public Perlin()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++)
			p[i] = i;
		Random random = new Random(Seed);
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = p[i];
			p[i] = p[j];
			p[j] = t;
		}
		for (int i = 0; i < 512; i++)
			perm[i] = p[i & 255];
	}

	/// <summary>1D noise in about [-1, 1]; 0 at whole numbers.</summary>
	public float Noise(float x)
	{
		int xi = FastFloor(x);
		float xf = x - xi;
		xi &= 255;
		float u = Fade(xf);
		return Lerp(u, Grad(perm[xi], xf), Grad(perm[xi + 1], xf - 1f)) * 2f;
	}

	/// <summary>3D noise in about [-1, 1]; 0 at integer lattice points.</summary>
	public float Noise(float x, float y, float z)
	{
		int xi = FastFloor(x), yi = FastFloor(y), zi = FastFloor(z);
		x -= xi; y -= yi; z -= zi;
		xi &= 255; yi &= 255; zi &= 255;
		float u = Fade(x), v = Fade(y), w = Fade(z);

		int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
		int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;

		return Lerp(w,
			Lerp(v,
				Lerp(u, Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1f, y, z)),
				Lerp(u, Grad(perm[ab], x, y - 1f, z), Grad(perm[bb], x - 1f, y - 1f, z))),
			Lerp(v,
				Lerp(u, Grad(perm[aa + 1], x, y, z - 1f), Grad(perm[ba + 1], x - 1f, y, z - 1f)),
				Lerp(u, Grad(perm[ab + 1], x, y - 1f, z - 1f), Grad(perm[bb + 1], x - 1f, y - 1f, z - 1f))));
	}

	static int FastFloor(float x)
	{
		int i = (int)x;
		return x < i ? i - 1 : i;
	}

	static float Fade(float t)
	{
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}

	static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	static float Grad(int hash, float x)
	{
		return (hash & 1) == 0 ? x : -x;
	}

	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y;
		float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
