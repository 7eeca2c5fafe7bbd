// Stand-in for Unity's UnityEngine API: Time (fixed 1/30 s frames scaled by timeScale) and Random (seeded by the host)
using System;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float smoothDeltaTime { get { return Engine.deltaTime; } }
		public static float time { get { return (float)Engine.time; } }
		// frame based too, so runs repeat
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }

		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return Engine.fixedDeltaTime; }
			set { Engine.fixedDeltaTime = value; }
		}
	}

	public sealed class Random
	{
		// max exclusive; returns min when max <= min
		public static int Range(int min, int max) { return max <= min ? min : Engine.random.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)Engine.random.NextDouble() * (max - min); }

		public static float value { get { return (float)Engine.random.NextDouble(); } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
