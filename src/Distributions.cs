/*
 * Distribution variants that map an input to a float, plus one that sums several children under
 * derived keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Schema;

public class CompoundDistribution : Distribution
{
	public bool normalize=false;
	public List<Distribution> distributions = new List<Distribution>();

	public CompoundDistribution()
	{

	}

	/// <summary>
	/// Child n gets key + n, so with key "k" the children see "k1" and "k2". With normalize set,
	/// the sum becomes a mean, and an empty list gives 0/0, which is NaN.
	/// </summary>
	public override float resolveWithKey( string key ) 
	{
		float v = 0;
		int ci = 0;
		foreach( Distribution d in distributions ) 
		{
			ci++;
			v += d.resolveWithKey( key + ci.ToString() );
		}
		if( normalize == true ) 
		{
			v /= distributions.Count;
		}
		return v;
	}
}

public class DistributionConstant : Distribution
{
	public float val;
	public DistributionConstant()
	{

	}
	public override float resolve( float input ) 
	{
		return val;
	}
}

public class DistributionChance : Distribution
{
	public float chance;
	public DistributionChance()
	{

	}
	public override float resolve( float input ) 
	{
		// Returns 1 when input is at or below chance: with chance 0.3, input 0.2 gives 1 and input
		// 0.5 gives 0.
		if( input > chance) { return 0; }
		else { return 1; }
	}
}

public class DistributionLinear : Distribution
{
	public float min;
	public float max;
	public DistributionLinear()
	{

	}
	public override float resolve( float input  )
	{
		return min + input * ( max - min );
	}
}


public class DistributionSquareSquare : Distribution
{
	public float min;
	public float max;
	public DistributionSquareSquare()
	{

	}
	public override float resolve( float input  )
	{
		return Interpolation.squareSquareInterpolateLock( min, max, input );
	}
}
