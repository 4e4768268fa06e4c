// Stand-in for XNA Game Studio 3.1: the Graphics enums, with the members the game uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Values follow each short member list, so a member cast to int may differ from XNA's value.
    /// </summary>
    public enum Blend { SourceAlpha, InverseSourceAlpha }

    public enum BlendFunction { Add }

    [Flags]
    public enum BufferUsage { WriteOnly = 1, Points = 2 }

    public enum ClearOptions { Target = 1 }

    public enum CompareFunction { Greater }

    public enum CullMode { None, CullCounterClockwiseFace }

    public enum PrimitiveType { PointList, LineList, TriangleList }

    public enum SetDataOptions { NoOverwrite }

    public enum SurfaceFormat { Color }

    public enum SpriteBlendMode { None, AlphaBlend }

    public enum SaveStateMode { None, SaveState }

    public enum SpriteSortMode { Deferred, Immediate, BackToFront }

    public enum SpriteEffects { None }

    public enum VertexElementFormat { Single, Vector3, Color }

    public enum VertexElementMethod { Default }

    public enum VertexElementUsage { Position, Normal, Color, TextureCoordinate }

    public enum ImageFileFormat { Bmp }
}
