/*
 * Easing curves that map elapsed time t in 0..d to a value from b to b + c. Callers can lerp with
 * b 0 and c 1, as AttackMovement does with SineEaseIn.
 */
using System;

/// <summary>Easing equations (t: time, b: begin, c: change, d: duration).</summary>
public static class Tweeners
{
    public static float SineEaseIn(float t, float b, float c, float d)
    {
        // The result is b at t 0 and b + c at t d; for t 1 and d 2, 1 - cos(pi/4) gives about 0.29
        // of c.
        return -c * (float)Math.Cos(t / d * (Math.PI / 2)) + c + b;
    }

    public static float CubicEaseInOut(float t, float b, float c, float d)
    {
        // t is rescaled to 0..2: the first half rises as a cubic and the second mirrors it, so t =
        // d/2 gives b + c/2.
        t /= d / 2;
        if (t < 1)
        {
            return c / 2 * t * t * t + b;
        }
        t -= 2;
        return c / 2 * (t * t * t + 2) + b;
    }

    public static float QuartEaseOutIn(float t, float b, float c, float d)
    {
        // Rises fast to the midpoint b + c/2, flattens there, then speeds up again to b + c.
        if (t < d / 2)
        {
            float u = t * 2 / d - 1;
            return -c / 2 * (u * u * u * u - 1) + b;
        }
        float v = (t * 2 - d) / d;
        return c / 2 * v * v * v * v + b + c / 2;
    }

    public static float QuintEaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1;
        return c * (t * t * t * t * t + 1) + b;
    }

    public static float QuintEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1)
        {
            return c / 2 * t * t * t * t * t + b;
        }
        t -= 2;
        return c / 2 * (t * t * t * t * t + 2) + b;
    }

    public static float ExpoEaseOut(float t, float b, float c, float d)
    {
        // The t == d case returns b + c exactly, because the 2^-10 term would leave the curve
        // about 0.1% short.
        return (t == d) ? b + c : c * (-(float)Math.Pow(2, -10 * t / d) + 1) + b;
    }

    public static float ElasticEaseOut(float t, float b, float c, float d)
    {
        if (t == 0)
        {
            return b;
        }
        t /= d;
        if (t == 1)
        {
            return b + c;
        }
        // The period is 0.3 of d, and s, a quarter period, shifts the sine to start at -1 so the
        // curve starts at b; 2^-10t damps the overshoots.
        float p = d * 0.3f;
        float s = p / 4;
        return c * (float)(Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + c + b;
    }

    public static float BounceEaseOut(float t, float b, float c, float d)
    {
        // Four parabolic arcs split at 1, 2 and 2.5 over 2.75; the offsets 0.75, 0.9375 and
        // 0.984375 lift each smaller bounce nearer to c.
        t /= d;
        if (t < 1 / 2.75f)
        {
            return c * (7.5625f * t * t) + b;
        }
        if (t < 2 / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return c * (7.5625f * t * t + 0.75f) + b;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return c * (7.5625f * t * t + 0.9375f) + b;
        }
        t -= 2.625f / 2.75f;
        return c * (7.5625f * t * t + 0.984375f) + b;
    }
}
