/*
 * Quaternion helpers. Create builds a quaternion from the rotation part of a Matrix4x4, and
 * GetAxis with its X, Y and Z variants returns the rotated local axes, the columns of the
 * quaternion's rotation matrix.
 */
using UnityEngine;

// Official name: Quat
public class Quat
{
    public static Quaternion Create(Matrix4x4 Mat)
    {

        var nQ = new Quaternion();
        // Each component's size comes from the matrix diagonal; Max(0, ...) keeps rounding from
        // passing a negative value to Sqrt.
        nQ.x = Mathf.Sqrt(Mathf.Max(0f, 1f + Mat.m00 - Mat.m11 - Mat.m22)) / 2f;
        nQ.y = Mathf.Sqrt(Mathf.Max(0f, 1f - Mat.m00 + Mat.m11 - Mat.m22)) / 2f;
        nQ.z = Mathf.Sqrt(Mathf.Max(0f, 1f - Mat.m00 - Mat.m11 + Mat.m22)) / 2f;
        nQ.w = Mathf.Sqrt(Mathf.Max(0f, 1f + Mat.m00 + Mat.m11 + Mat.m22)) / 2f;
        // Signs of x, y and z come from the off-diagonal differences, while w stays non-negative.
        // Example: 90 degrees about Z has m00=m11=0, m22=1, m10=1, m01=-1, giving z=w=0.707 with z
        // positive.
        nQ.x *= Mathf.Sign(nQ.x * (Mat.m21 - Mat.m12));
        nQ.y *= Mathf.Sign(nQ.y * (Mat.m02 - Mat.m20));
        nQ.z *= Mathf.Sign(nQ.z * (Mat.m10 - Mat.m01));
        return nQ;
    }

    public static Vector3 GetAxis(Quaternion Q, int AxisIndex)
    {
        switch (AxisIndex)
        {
            // Any index other than 0 or 1 yields the Z axis.
            case 0:
                return GetAxisX(Q);
            case 1:
                return GetAxisY(Q);
            default:
                return GetAxisZ(Q);
        }
    }

    public static Vector3 GetAxisX(Quaternion Q)
    {
        // Doubled components serve the 2xy, 2wz style terms of the rotation matrix.
        float twiceX = Q.x + Q.x;
        float twiceY = Q.y + Q.y;
        float twiceZ = Q.z + Q.z;
        float x = 1f - (Q.y * twiceY + Q.z * twiceZ);
        float y = Q.y * twiceX + Q.w * twiceZ;
        float z = Q.z * twiceX - Q.w * twiceY;
        return new Vector3(x, y, z);
    }

    public static Vector3 GetAxisY(Quaternion Q)
    {
        float twiceX = Q.x + Q.x;
        float twiceY = Q.y + Q.y;
        float twiceZ = Q.z + Q.z;
        float x = Q.y * twiceX - Q.w * twiceZ;
        float y = 1f - (Q.x * twiceX + Q.z * twiceZ);
        float z = Q.z * twiceY + Q.w * twiceX;
        return new Vector3(x, y, z);
    }

    public static Vector3 GetAxisZ(Quaternion Q)
    {
        float twiceX = Q.x + Q.x;
        float twiceY = Q.y + Q.y;
        float x = Q.z * twiceX + Q.w * twiceY;
        float y = Q.z * twiceY - Q.w * twiceX;
        float z = 1f - (Q.x * twiceX + Q.y * twiceY);
        return new Vector3(x, y, z);
    }
}
