/*
 * Extension methods that snap a vector to its dominant axis, measure its length in the XY plane,
 * and give a Z rotation in degrees pointing from one point to another.
 */
using System;
using UnityEngine;

public static class VectorNormalizer {

    public static Vector3 GetNormalize(this Vector3 _vector)
    {
        // z is included when normalizing but dropped from the result. The larger of x and y is
        // kept, and a tie keeps y; for example, (3,4,0) becomes (0.6,0.8) and then (0,0.8,0).
        _vector.Normalize();

        if(Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(_vector.x, 0);
        }
        else
        {
            return new Vector2(0, _vector.y);
        }
    }


        public static Vector3 GetNormalize01(this Vector3 _vector)
    {
        // Returns a step of ±1 on the dominant axis; for example, (-5,2,0) gives (-1,0,0). A zero
        // vector gives (0,1,0) because Mathf.Sign(0) is 1.
        _vector.Normalize();

        if(Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(Mathf.Sign(_vector.x), 0);
        }
        else
        {
            return new Vector2(0, Mathf.Sign(_vector.y));
        }
    }

    public static float GetMagnitudeXY(this Vector3 _vector)
    {
        // Ignores z; for example, (3,4,9) gives 5.
        return Math.Abs((new Vector2(_vector.x, _vector.y)).magnitude);
    }

    public static float SqrtGetMagnitudeXY(this Vector3 _vector)
    {
        // Returns the squared XY length without a square root; for example, (3,4,z) gives 25.
        return Math.Abs((new Vector2(_vector.x, _vector.y)).sqrMagnitude);
    }

    public static Vector2 GetNormalize01(this Vector2 _vector)
    {
        
        _vector.Normalize();

        if(Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(Mathf.Sign(_vector.x), 0);
        }
        else
        {
            return new Vector2(0, Mathf.Sign(_vector.y));
        }
    }


    public static Vector2 GetNormalize(this Vector2 _vector)
    {
        _vector.Normalize();

        if(Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(_vector.x, 0);
        }
        else
        {
            return new Vector2(0, _vector.y);
        }
    }

    public static Vector3 VectorRotationZOnly(this Vector3 _vector, Vector3 otherVector) {
        // Returns the angle of the line from otherVector to this vector as a Z rotation. For
        // example, other (0,0) and this (1,1) give 45 degrees.
        return new Vector3(0, 0, AngleInRad(otherVector, _vector) * Mathf.Rad2Deg);
    }

    private static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }
}
