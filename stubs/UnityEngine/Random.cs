// Stands in for Unity's engine: Random (seeded System.Random; int maximum excluded, float maximum included).
namespace UnityEngine;

public static class Random
{
	static System.Random r = new System.Random(12345);
	public static void InitState(int seed) => r = new System.Random(seed);
	public static float value => r.Next(0, 16777217) / 16777216f;
	public static int Range(int minInclusive, int maxExclusive) =>
		maxExclusive > minInclusive ? minInclusive + r.Next(maxExclusive - minInclusive)
		: maxExclusive < minInclusive ? maxExclusive + 1 + r.Next(minInclusive - maxExclusive) : minInclusive;
	public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
}
