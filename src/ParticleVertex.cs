using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>
    internal struct ParticleVertex
    {
        /// <summary>
        /// The first three fields are 12 bytes each, so the element offsets are 0, 12, 24 and 28;
        /// reordering these fields means changing VertexElements to match.
        /// </summary>
        public Vector3 Position;
        public Vector3 Velocity;
        /// <summary>
        /// A packed 4-byte color that the declaration maps to the Color usage, placed right after
        /// the two vectors.
        /// </summary>
        public Color Random;
        /// <summary>
        /// Declared as TextureCoordinate 0 at offset 28.
        /// </summary>
        public Single Time;

        // Declare this vertex format.

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0 , 0    , VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position,    0),
            new VertexElement(0 , 3 * 4 , VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal,      0),
            new VertexElement(0 , 3 * 4 * 2, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color,       0),
            new VertexElement(0 , 3 * 4 * 2 + 4, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate,       0),
        };

        /// <summary>
        /// Vertex struct is 32 bytes large.
        /// </summary>
        public const int SizeInBytes = 3 * 4 * 2 + 1 * 4 + 4;   // pos + normal + color + time
    }
}
