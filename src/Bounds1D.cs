/*
 * A one-dimensional interval kept as a center and a half-width that is never negative, plus a
 * separate tracked position. Min, max and size are all derived from center and extent. Setting min
 * or max keeps the opposite edge fixed by recomputing both center and extent. Shift moves the
 * center and the position together, and ConstrainPosition clamps the position back inside. Remove
 * uses the position as its split point and trims away the parts of another interval that lie above
 * and below it.
 */
using System;

/*!
 * A very simple 1Dimensional bounds class to take into account the axes not being used in NGUI
 */
public struct Bounds1D
{
    public float center;

    /// <summary>
    /// Half-width of the interval. The constructors and the extent and size setters store its
    /// absolute value, and Expand clamps it at zero.
    /// </summary>
    private float mExtent;

    /// <summary>
    /// The tracked point. The two-argument constructor starts it at the center, Shift moves it,
    /// ConstrainPosition clamps it, and Remove splits other intervals at it.
    /// </summary>
    public float position;

    // Constructors
    public Bounds1D(float center, float extent)
    {
        this.center = center;

        // A negative extent is flipped, so an extent of -3 is stored as 3.
        if (extent < 0f)
        {
            this.mExtent = -extent;
        }
        else
        {
            this.mExtent = extent;
        }

        this.position = center;
    }

    public Bounds1D(float center, float extent, float position)
    {
        this.center = center;
        if (extent < 0f)
        {
            this.mExtent = -extent;
        }
        else
        {
            this.mExtent = extent;
        }

        this.position = position;
    }

    // Public Methods
    public float extent
    {
        get
        {
            return mExtent;
        }
        set
        {
            if (0 <= value) { mExtent = value; }
            else { mExtent = -value; }
        }
    }

    public float size
    {
        get
        {
            return mExtent * 2f;
        }
        set
        {
            // Halves the size into the extent: a size of 10 or -10 both give an extent of 5.
            if (0 < value) { mExtent = 0.5f * value; }
            else { mExtent = -0.5f * value; }
        }
    }

    public float max
    {
        get
        {
            return (center + mExtent);
        }
        set
        {
            // A new max below the current min collapses the interval to zero width at that value.
            // For example, with [2,6], setting max to 4 gives center 3 and extent 1, while setting
            // max to 1 gives center 1 and extent 0.
            if (value < min)
            {
                center = value;
                mExtent = 0;
            }
            else
            {
                center = (min + value) * 0.5f;
                mExtent = (value - center); //is equivalent to --> extent = (value - min) * 0.5f;
            }
        }
    }

    public float min
    {
        get
        {
            return (center - mExtent);
        }
        set
        {
            // Mirror of the max setter: a min above the current max collapses the interval to zero
            // width at that value, and otherwise max stays where it is.
            if (max < value)
            {
                center = value;
                mExtent = 0;
            }
            else
            {
                center = (max + value) * 0.5f;
                mExtent = center - value;
            }
        }
    }

    public bool Contains(float point)
    {
        return min <= point && point <= max;
    }

    // Tells if this boundsX fits in otherBounds
    public bool Contains(Bounds1D bounds)
    {
        return min <= bounds.min && bounds.max <= max;
    }

    public void Expand(float amount)
    {
        // Grows each side by the amount; a negative amount shrinks the interval but never below
        // zero width.
        mExtent += amount;

        if (mExtent < 0f)
        {
            mExtent = 0f;
        }
    }

    public void Shift(float amount)
    {
        center += amount;
        position += amount;
    }

    public void Encapsulate(float point)
    {
        // Only the violated edge moves, because the min and max setters keep the opposite edge in
        // place.
        if (point < min) min = point;
        else if (max < point) max = point;
    }

    // Expands to include the given boundsX
    public void Encapsulate(Bounds1D bounds)
    {
        if (bounds.min < this.min) min = bounds.min;
        if (this.max < bounds.max) max = bounds.max;
    }

    // Removes the overlap from this boundsX
    public bool Remove(Bounds1D bounds)
    {
        // Example: this is [0,10] with position 5, and the other interval is [3,8]. LargerPart(5)
        // returns 3, so max becomes 7; SmallerPart(5) returns 2, so min becomes 2. The result is
        // [2,7]. The return value is true in every case.
        this.max -= bounds.LargerPart(position);
        this.min += bounds.SmallerPart(position);
        return true;
    }

    //Gets the larger or smaller remaining part of this boundsX reduced by the given boundsX
    public float LargerPart(float point)
    {
        // Length of this interval lying above the point: the whole size if the point is below min,
        // and zero if the point is above max.
        if (point < min) return size;
        else if (max < point) return 0;
        else return max - point;
    }

    public float SmallerPart(float point)
    {
        // Length of this interval lying below the point: the whole size if the point is above max,
        // and zero if the point is below min.
        if (max < point) return size;
        else if (min <= point) return point - min;
        else return 0;
    }

    // Sets this.position to the nearest boundary
    public void ConstrainPosition()
    {
        if (this.position < min) this.position = min;
        else if (max < this.position) this.position = max;
    }

    public override string ToString()
    {
        // Note that max is printed before min.
        return String.Format("[Bounds1D: max={0} min={1} pos={2}]", max, min, position);
    }
}
