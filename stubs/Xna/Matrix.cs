// Stand-in for XNA Game Studio 3.1: Matrix. Written from the game's calls.
// Row vectors, as in System.Numerics.Matrix4x4, which does the work.
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        internal N.Matrix4x4 ToNumerics()
        {
            return new N.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        internal static Matrix From(N.Matrix4x4 m)
        {
            return new Matrix
            {
                M11 = m.M11, M12 = m.M12, M13 = m.M13, M14 = m.M14,
                M21 = m.M21, M22 = m.M22, M23 = m.M23, M24 = m.M24,
                M31 = m.M31, M32 = m.M32, M33 = m.M33, M34 = m.M34,
                M41 = m.M41, M42 = m.M42, M43 = m.M43, M44 = m.M44,
            };
        }

        public static Matrix Identity { get { return From(N.Matrix4x4.Identity); } }

        public Vector3 Up { get { return new Vector3(M21, M22, M23); } }
        public Vector3 Down { get { return -Up; } }
        public Vector3 Right { get { return new Vector3(M11, M12, M13); } }
        public Vector3 Forward { get { return -Backward; } }
        public Vector3 Backward { get { return new Vector3(M31, M32, M33); } }

        /// <summary>
        /// With a null forward vector and the object at the camera, the billboard's z axis comes
        /// out (0,0,1) here, since System.Numerics negates the given (0,0,-1); XNA uses
        /// Vector3.Forward, (0,0,-1), in that case.
        /// </summary>
        public static Matrix CreateBillboard(Vector3 objectPosition, Vector3 cameraPosition, Vector3 cameraUpVector, Vector3? cameraForwardVector)
        {
            Vector3 forward = cameraForwardVector ?? new Vector3(0f, 0f, -1f);
            return From(N.Matrix4x4.CreateBillboard(objectPosition.ToNumerics(), cameraPosition.ToNumerics(), cameraUpVector.ToNumerics(), forward.ToNumerics()));
        }

        public static Matrix CreateConstrainedBillboard(Vector3 objectPosition, Vector3 cameraPosition, Vector3 rotateAxis, Vector3? cameraForwardVector, Vector3? objectForwardVector)
        {
            // The same null camera-forward difference from XNA holds here.
            Vector3 cameraForward = cameraForwardVector ?? new Vector3(0f, 0f, -1f);
            Vector3 objectForward = objectForwardVector ?? new Vector3(0f, 0f, -1f);
            return From(N.Matrix4x4.CreateConstrainedBillboard(objectPosition.ToNumerics(), cameraPosition.ToNumerics(), rotateAxis.ToNumerics(), cameraForward.ToNumerics(), objectForward.ToNumerics()));
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(N.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateRotationX(float radians) { return From(N.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return From(N.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return From(N.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateScale(Vector3 scales) { return From(N.Matrix4x4.CreateScale(scales.ToNumerics())); }
        public static Matrix CreateTranslation(Vector3 position) { return From(N.Matrix4x4.CreateTranslation(position.ToNumerics())); }

        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4.Invert(matrix.ToNumerics(), out N.Matrix4x4 result);
            return From(result);
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2) { return From(matrix1.ToNumerics() * matrix2.ToNumerics()); }
    }
}
