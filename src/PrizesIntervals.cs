/*
 * Pairs a prize type with a chance range given by minimum and maximum bounds.
 */
using UnityEngine;
public class PrizesIntervals
{
	public PrizesIntervals(PrizeType t, float min, float max)
	{
		type = t;
		minChance = min;
		maxChance = max;
	}
	public PrizeType type;
	public float minChance;
	public float maxChance;
}
