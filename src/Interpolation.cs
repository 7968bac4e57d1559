using UnityEngine;

public class Interpolation 
{
    /// Runs an object at a certain rate toward a certain point. 

	public static Vector3 tendTowards(Vector3 current, Vector3 dest, float speed)
	{
		// Moves by a fixed step; when the target is closer than one step, returns the target so it
		// does not overshoot.
		Vector3 diff = (dest-current);
		if (diff.magnitude < speed)
		{
			return dest;
		}
		return current + (diff.normalized * speed);
	}

    public static float tendTowards(float current, float dest, float speed)
    {
        if (Mathf.Abs(current - dest) < speed)
        {
            return dest;
        }
        if (current < dest)
        {
            return current + speed;
        }
        return current - speed;
    }

	//you provide a start, end, and a position, and it provides somewhere between 0 and 1
	public static float fromTo(float start, float end, float t)
	{
        // Reversed ranges are mirrored; equal start and end divide by zero.
        if (start > end)
        {
            return 1f - fromTo(end, start, t);
        }
		return (t-start)/(end-start);
	}
    
    //you provide a start, end, and a position, and it provides somewhere between 0 and 1
    public static float fromToLock(float start, float end, float t)
    {
        if (start > end)
        {
            return 1f - fromToLock(end, start, t);
        }
        if (t < start)
        {
            return 0f;
        }
        if (t > end)
        {
            return 1f;
        }
        return (t - start) / (end - start);
    }
    
    public static Vector3 linearClamp(Vector3 start, Vector3 end, float t)
    {
        t = Mathf.Clamp(t, 0f, 1f);
        return linear(start, end, t);
    }
    
	public static Vector3 linear(Vector3 start, Vector3 end, float t)
	{
        return start + (end-start) * t;
	}

    public static float linear(float start, float end, float t)
    {
        return start + (end - start) * t;
    }


    public static float linearRange(float start, float end, float tStart, float tEnd, float t)
    {
        return linear(start, end, (t - tStart) / (tEnd - tStart));
    }

    public static float linearRangeClamp(float start, float end, float tStart, float tEnd, float t)
    {
        return clamp(linear(start, end, (t - tStart) / (tEnd - tStart)), Mathf.Min(start, end), Mathf.Max(start, end));
    }
    
    public static float squareSquareInterpolateLock(float start, float finish, float t)
    {
        t = clamp(t, 0f, 1f);
        return squareSquareInterpolate(start, finish, t);
    }
    
    /// <summary>
    /// Ease in and out: t is doubled, then the first half rises quadratically and the second half
    /// settles; t=0.5 gives the midpoint.
    /// </summary>
    public static float squareSquareInterpolate(float start, float finish, float t)
    {
        t *= 2;
        if (t < 1)
        {
            return start + ((finish - start) * Mathf.Pow(t, 2f)) / 2f;
        }
        return start + ((finish - start) * (-Mathf.Pow(t - 2f, 2f) + 2f)) / 2f;
    }

    /*Second order dampening, that should NOT overflow, lock*/
    public static float dampenInterpolateLock(float start, float finish, float t)
    {
        // The square root gives a fast start and a slow finish; the sine term overshoots and then
        // settles, and at t=1 the result is exactly finish.
        t = Mathf.Sqrt(Mathf.Clamp01(t));
        float mod = 1f-Mathf.Sin(15f * ((Mathf.Pow(t, 2.5f) - 5.0f) / 3.141592653589793238f)) * (Mathf.Pow(1-t, 2f))/0.95f;
        return start + mod * (finish - start);
    }

    public static float dampenInterpolate(float start, float finish, float t)
    {
        //Square Rooting is the easiest way to get a very fast start, and slow end,
        //for our initial value.
        t = Mathf.Sqrt(t);
        float mod = 1f-Mathf.Sin(15f * ((Mathf.Pow(t, 2.5f) - 5.0f) / 3.141592653589793238f)) * (Mathf.Pow(1-t, 2f))/0.95f;
        return start + mod * (finish - start);
    }

    //I think a good value to use here would be CameraHelper.getStageInCirclePercent or some other stage based thing.
    public static float buttonHit(float t)
    {
        // A hump that is 0 at t=0 and t=1 and peaks at 1 when t=0.25.
        float squarerootT = Mathf.Sqrt(t) - 0.5f;
        return (-(squarerootT * squarerootT) + 0.25f) * 4f;
    }

    public static int clamp(int val, int low, int high)
    {
        if (val < low)
        {
            val = low;
        }
        if (val > high)
        {
            val = high;
        }
        return val;
    }
    
    public static float clamp(float val, float low, float high)
    {
        if (val < low)
        {
            val = low;
        }
        if (val > high)
        {
            val = high;
        }
        return val;
    }

    public static float pingPong(float ticks, float low, float high)
    {
        // Outside the range this returns 0; inside, it rises from 0 to 1 at the midpoint and falls
        // back, for example 0.5 at the quarter point.
        if (ticks < low)
        {
            return 0;
        }
        if (ticks > high)
        {
            return 0;
        }
        float fraction = (ticks - low) / (high - low);

        if (fraction < 0.5f)
        {
            return fraction * 2f;
        }
        else if (fraction > 0.5f)
        {
            return 1f - (fraction - 0.5f) * 2f;
        }
        else
        {
            return 1f;
        }
    }

    //I think right now this is a pretty decent replacement for a 'smooth' command, or, sticking semi-close to a position,
    //whcih should have applications
    public static Vector3 tendTowardsBlend(Vector3 start, Vector3 finish, float expSpeed, float linearSpeed)
    {
        // First a fractional step, then a linear step, so the last part of the approach still
        // arrives at the target.
        Vector3 next = start + (finish-start) * expSpeed;//expSpeed represents what percent away it should go
        return tendTowards(next, finish, linearSpeed);  
    }
    
    /* Tends towards finish with exponential progression, but also with an upper bound on Vector3.magnitude as described by maxSpeed*/
    public static Vector3 tendTowardsExpMaxSpeed(Vector3 start, Vector3 finish, float expSpeed, float maxSpeed)
    {
        //the direction we're movin in
        Vector3 tendDirection = (finish-start) * expSpeed;
        if (tendDirection.magnitude > maxSpeed)
        {
            tendDirection = tendDirection.normalized * maxSpeed;
        }
        return start + tendDirection;
    }

    public static float tendTowardsAngle(float start, float finish, float speed)
    {
        // Tries a step both ways and keeps the one closer to the target angle, so the turn goes
        // the short way around.
        if (Tools.angleDistance(start, finish) < speed)
        {
            return finish;
        }
        //now we have two options so we choose our direction
        float start_1 = start - speed;
        float start_2 = start + speed;
        if (Tools.angleDistance(start_1, finish) < Tools.angleDistance(start_2, finish))
        {
            return start_1;
        }
        else
        {
            return start_2;
        }
    }

    //for when you have an euler angle you want to move towards realistically.
    public static Vector3 linearEuler(Vector3 start, Vector3 finish, float t)
    {
        Quaternion startQuat = Quaternion.Euler(start);
        Quaternion finishQuat = Quaternion.Euler(finish);
        return Quaternion.Slerp(startQuat, finishQuat, t).eulerAngles;
    }
}
