// Stand-in for Unity's sample cross-platform input: reads the engine stand-in's axes.
using UnityEngine;

public static class CrossPlatformInput
{
    public static float GetAxis(string name) => Input.GetAxis(name);
}
