/*
 * Holds a color in CIE L*a*b* form and converts to and from Unity's Color through linear RGB and
 * XYZ scaled by a reference white, so colors can be blended or compared in Lab space. Lerp and
 * Distance work on L, a and b, and the Color overload of Lerp converts both ends, blends, then
 * converts back.
 */
using System;
using UnityEngine;

[Serializable]
public struct LABColor
{
    private float L, A, B;

    public LABColor(float _l, float _a, float _b)
    {
        this.L = _l;
        this.A = _a;
        this.B = _b;
    }

    /// <summary>
    /// Converts through FromColor, so any alpha on the input is dropped.
    /// </summary>
    public LABColor(Color col)
    {
        LABColor c = FromColor(col);
        this.L = c.l;
        this.A = c.a;
        this.B = c.b;
    }

    public float l
    {
        get { return L; }
        set { this.L = value; }
    }

    public float a
    {
        get { return A; }
        set { this.A = value; }
    }

    public float b
    {
        get { return B; }
        set { B = value; }
    }
    
// ReSharper disable once InconsistentNaming
    public static LABColor Lerp(LABColor a, LABColor b, float t)
    {
        return new LABColor(Mathf.Lerp(a.l, b.l, t), Mathf.Lerp(a.a, b.a, t), Mathf.Lerp(a.b, b.b, t));
    }

// ReSharper disable once InconsistentNaming
    public static Color Lerp(Color a, Color b, float t)
    {
        return Lerp(FromColor(a), FromColor(b), t).ToColor();
    }

    /// <summary>
    /// Plain Euclidean distance over L, a and b; identical colors give 0.
    /// </summary>
    public static float Distance(LABColor a, LABColor b)
    {
        return Mathf.Sqrt(Mathf.Pow(a.l - b.l, 2) + Mathf.Pow(a.a - b.a, 2) + Mathf.Pow(a.b - b.b, 2));
    }

// ReSharper disable once InconsistentNaming
    public static LABColor FromColor(Color c)
    {
        float refX = 0.9505f;
        float refY = 1.000f;
        float refZ = 1.089f;

        float r = c.r;
        float g = c.g;
        float bb = c.b;

        // Undoes sRGB gamma: channels above 0.04045 use the power curve and smaller ones the
        // linear segment, giving linear RGB.
        float vR = (r > 0.04045f) ? Mathf.Pow((r + 0.055f) / 1.055f, 2.4f) : (r / 12.92f);
        float vG = (g > 0.04045f) ? Mathf.Pow((g + 0.055f) / 1.055f, 2.4f) : (g / 12.92f);
        float vB = (bb > 0.04045f) ? Mathf.Pow((bb + 0.055f) / 1.055f, 2.4f) : (bb / 12.92f);

        float x = vR * 0.4124f + vG * 0.3576f + vB * 0.1805f;
        float y = vR * 0.2126f + vG * 0.7152f + vB * 0.0722f;
        float z = vR * 0.0193f + vG * 0.1192f + vB * 0.9505f;

        // XYZ is clamped to the reference white range before normalizing, so y can't exceed 1 and
        // L can't pass 100.
        x = (x > 0.9505f) ? 0.9505f : ((x < 0) ? 0 : x);
        y = (y > 1.0000f) ? 1.0000f : ((y < 0) ? 0 : y);
        z = (z > 1.0890f) ? 1.0890f : ((z < 0) ? 0 : z);

        LABColor col = new LABColor(0, 0, 0);
        float vx = x / refX;
        float vy = y / refY;
        float vz = z / refZ;

        // Cube root above 0.008856, linear segment below. White (1,1,1) gives ratios of 1, so L =
        // 116 - 16 = 100 and a = b = 0. Black gives 16/116 for all three, so L = 0.
        vx = (vx > 0.008856f) ? Mathf.Pow(vx, 1.0f / 3.0f) : (7.787f * vx) + (16.0f / 116.0f);
        vy = (vy > 0.008856f) ? Mathf.Pow(vy, 1.0f / 3.0f) : (7.787f * vy) + (16.0f / 116.0f);
        vz = (vz > 0.008856f) ? Mathf.Pow(vz, 1.0f / 3.0f) : (7.787f * vz) + (16.0f / 116.0f);

        col.l = (116.0f * vy) - 16.0f;
        col.a = 500f * (vx - vy);
        col.b = 200f * (vy - vz);

        return col;
    }

    public static Color ToColor(LABColor lab)
    {
        float refX = 0.9505f;
        float refY = 1.000f;
        float refZ = 1.089f;

        float vY = (lab.l + 16f) / 116f;
        float vX = vY + lab.a / 500f;
        float vZ = vY - lab.b / 200f;

        const float y1 = 6.0f / 29.0f,
            y2 = 3.0f * (6.0f / 29.0f) * (6.0f / 29.0f),
            y3 = 4.0f / 29.0f;
        
        
        // Inverse of the FromColor curve: cube above 6/29, linear segment below, then scaled back
        // by the reference white.
        float y = vY > y1 ? refY * (vY * vY * vY) : (vY - y3) * y2 * refY;
        float x = vX > y1 ? refX * (vX * vX * vX) : (vX - y3) * y2 * refX;
        float z = vZ > y1 ? refZ * (vZ * vZ * vZ) : (vZ - y3) * y2 * refZ;

        float r = (3.241f * x) - (1.5374f * y) - (0.4986f * z);
        float gg = (-0.9692f * x) + (1.876f * y) - (0.0416f * z);
        float b = (0.0556f * x) - (0.204f * y) + (1.057f * z);

        r = r <= 0.0031308f ? 12.92f * r : (1 + 0.055f) * Mathf.Pow(r, (1 / 2.4f)) - 0.055f;
        gg = gg <= 0.0031308f ? 12.92f * gg : (1 + 0.055f) * Mathf.Pow(gg, (1 / 2.4f)) - 0.055f;
        b = b <= 0.0031308f ? 12.92f * b : (1 + 0.055f) * Mathf.Pow(b, (1 / 2.4f)) - 0.055f;
        // Only negatives are clamped, so a Lab value outside the RGB gamut can yield channels
        // above 1.
        r = r < 0 ? 0 : r;
        gg = gg < 0 ? 0 : gg;
        b = b < 0 ? 0 : b;

        return new Color(r, gg, b);
    }

    public Color ToColor()
    {
        return ToColor(this);
    }

    public override string ToString()
    {
        return "L:" + this.l + " A:" + this.a + " B:" + this.b;
    }

    public override bool Equals(object obj)
    {
        // If parameter is null return false.

        // If parameter cannot be cast to class, return false.
        if ((obj == null) || !GetType().Equals(obj.GetType()))
        {
            return false;
        }

        // Return true if the fields match:
        return this == (LABColor) obj;
    }

    public override int GetHashCode()
    {
        // XOR of the component hashes; equal colors hash alike, as Equals requires.
        return this.l.GetHashCode() ^ this.a.GetHashCode() ^ this.b.GetHashCode();
    }

    public static bool operator ==(LABColor item1, LABColor item2)
    {
        // Exact float equality on all three components, so two conversions that differ only by
        // rounding compare unequal.
        return item1.l == item2.l && item1.a == item2.a && item1.b == item2.b;
    }

    public static bool operator !=(LABColor item1, LABColor item2)
    {
        return item1.l != item2.l || item1.a != item2.a || item1.b != item2.b;
    }
}
