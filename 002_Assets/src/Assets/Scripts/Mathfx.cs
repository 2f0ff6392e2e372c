using UnityEngine;

public static class Mathfx
{
    // from at t = 0, to at t = 1, overshooting around 'to' in decaying waves between.
    public static float EaseOutElastic(float from, float to, float t)
    {
        t = Mathf.Clamp01(t);
        if (t == 0f) return from;
        if (t == 1f) return to;

        const float period = 0.3f;
        float change = to - from;
        return change * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + to;
    }
}
