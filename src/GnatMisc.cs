/*
 * Random and math helpers sharing one System.Random instance. The extension methods on Random
 * ignore their receiver and draw from the shared field. Further helpers give a shuffle, a random
 * enum value, a non-negative modulo and vector projections.
 */
using System.Linq;
using UnityEngine;
using Random = System.Random;

public static class GnatMisc
{
    public static Random random = new Random();

    /// <summary>
    ///     Draws an integer from 0..maxValue-1 which is not equal to excluding.
    /// </summary>
    public static int NextExcluding(this Random rand, int maxValue, int excluding)
    {
        // maxValue must leave at least one value other than excluding, or this loop never ends.
        var val = random.Next(maxValue);
        while (val == excluding) val = random.Next(maxValue);

        return val;
    }

    /// <summary>
    ///     Draws an integer from 0..maxValue-excluding.Count-1 which is not equal to any item in excluding.
    /// </summary>
    public static int NextExcluding(this Random rand, int maxValue, System.Collections.Generic.IEnumerable<int> excluding)
    {
        // Draws from a range shortened by the number of exclusions, then steps upward once for each
        // excluded value up to it: maxValue 5 and {1,2} draw 0..2, and 0, 1, 2 become 0, 3, 4.
        var val = random.Next(maxValue - excluding.Count());
        for (var i = 0; i <= val; i++) if (excluding.Contains(i)) val++;

        return val;
    }

    /// <summary>
    ///     Returns a sequence in random order.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<T> RandomPermutation<T>(System.Collections.Generic.IEnumerable<T> sequence)
    {
        var array = sequence.ToArray();
        for (var i = 0; i < array.Length - 1; i++)
        {
            // Swapping with this or a later index gives every order the same odds.
            var swapIndex = random.Next(i, array.Length);
            T temp = array[i];
            array[i] = array[swapIndex];
            array[swapIndex] = temp;
        }
        return array;
    }

    /// <summary>
    ///     Return a random value from an enum type.
    /// </summary>
    public static T RandomEnumValue<T>()
    {
        var v = System.Enum.GetValues(typeof(T));
        // Each declared enum value has equal odds.
        return (T)v.GetValue(random.Next(v.Length));
    }

    public static int mod(int x, int m)
    {
        var r = x % m;
        // Shifts a negative remainder into 0..m-1 for positive m: mod(-7, 3) gives -1 + 3 = 2.
        return r < 0 ? r + m : r;
    }

    public static float mod(float x, float m)
    {
        var r = x % m;
        // Same rule for floats: mod(-0.5, 2) gives 1.5.
        return r < 0 ? r + m : r;
    }

    // from wikipedia: https://en.wikipedia.org/wiki/Vector_projection#Vector_rejection
    public static Vector3 ProjectOntoPlane(this Vector3 vec, Vector3 planeNormal)
    {
        // Removes the component along planeNormal; it must be unit length for the result to lie in
        // the plane.
        return vec - Vector3.Dot(vec, planeNormal) * planeNormal;
    }

    public static Vector3 Project(this Vector3 vec, Vector3 targetVec)
    {
        // Wraps Unity's Vector3.Project so it can be called on a vector.
        return Vector3.Project(vec, targetVec);
    }
}
