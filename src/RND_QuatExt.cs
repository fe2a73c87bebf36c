/*
 * Gives the rotation r with qFrom * r equal to qTo, relative to qFrom's own frame.
 */
using UnityEngine;

public static class RND_QuatExt
{
    public static Quaternion GetRotationFromThisTo(this Quaternion qFrom, Quaternion qTo)
    {
        return Quaternion.Inverse(qFrom) * qTo;
    }
}
