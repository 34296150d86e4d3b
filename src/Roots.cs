/*
 * Solves linear and quadratic equations in one variable, treating coefficients no larger than
 * ZeroEps in magnitude as zero.
 */
using UnityEngine;

// Official name: Roots
public class Roots
{
    public const float ZeroEps = 1E-06f;

    public static float Linear(float A, float B)
    {
        if (Mathf.Abs(A) > Roots.ZeroEps)
        {
            return -B / A;
        }
        // A near-zero slope returns 0 rather than signalling no root.
        return 0f;
    }

    /// <summary>
    /// Writes roots to X in ascending order and returns their count; X needs room for two values.
    /// </summary>
    public static int Quadratic(float A, float B, float C, float[] X)
    {
        if (Mathf.Abs(A) > Roots.ZeroEps)
        {
            // Dividing by A gives roots (s ± sqrt(s*s-4p))/2. Example: A=1, B=-3, C=2 gives s=3,
            // p=2, discriminant 1, roots 1 and 2.
            float rootSum = -B / A;
            float rootProduct = C / A;
            float discriminant = rootSum * rootSum - 4f * rootProduct;
            if (discriminant > 0f)
            {
                float sqrtDiscriminant = Mathf.Sqrt(discriminant);
                X[0] = (rootSum - sqrtDiscriminant) * 0.5f;
                X[1] = (rootSum + sqrtDiscriminant) * 0.5f;
                return 2;
            }
            if (discriminant < 0f)
            {
                return 0;
            }
            X[0] = rootSum * 0.5f;
        }
        else
        {
            // A near-zero A falls back to the linear root and still reports one root.
            X[0] = Roots.Linear(B, C);
        }
        return 1;
    }
}
