using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Shapes
{
    /// <summary>
    /// A part of a shape that can be hit: a proximity sphere around the part, and the smaller
    /// spheres (pieces) inside it that make the exact test. Both are kept in the mesh's space and
    /// are moved to world space by the bone transform and then the world matrix.
    /// </summary>
    public class BoundingPart
    {
        private BoundingSphere _proximitySphere;
        private BoundingSphere[] _boundingSpheres;
        private Matrix _boneTransform;
        private string _name;
        private Color _colour;

        private Matrix _transform;
        private BoundingSphere _proximitySphereTransformed;
        private BoundingSphere[] _boundingSpheresTransformed;
        // True while the pieces have not yet been moved by the latest transform.
        private bool _piecesPending;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="proximitySphere">The sphere around the whole part, in the mesh's space</param>
        /// <param name="boundingSpheres">The pieces, in the mesh's space</param>
        /// <param name="boneTransform">The transform from the mesh's space to the model's</param>
        /// <param name="name">The part's name</param>
        /// <param name="colour">The colour the part is drawn with</param>
        public BoundingPart(BoundingSphere proximitySphere, BoundingSphere[] boundingSpheres, Matrix boneTransform,
            string name, Color colour)
        {
            _proximitySphere = proximitySphere;
            _boundingSpheres = boundingSpheres;
            _boneTransform = boneTransform;
            _name = name;
            _colour = colour;
            _boundingSpheresTransformed = new BoundingSphere[boundingSpheres.Length];
        }

        public string Name
        {
            get { return _name; }
        }

        public Color Colour
        {
            get { return _colour; }
        }

        /// <summary>
        /// The proximity sphere in world space, as of the last Transform.
        /// </summary>
        public BoundingSphere ProximitySphereTransformed
        {
            get { return _proximitySphereTransformed; }
        }

        /// <summary>
        /// The pieces in world space, as of the last Transform.
        /// </summary>
        public IList<BoundingSphere> BoundingSpheresTransformed
        {
            get
            {
                if (_piecesPending)
                    TransformPieces();
                return _boundingSpheresTransformed;
            }
        }

        /// <summary>
        /// Moves the part to world space, always starting from the mesh's space, so the same
        /// matrix given twice gives the same result. With optimize, only the proximity sphere is
        /// moved now and the pieces are moved when they are first needed.
        /// </summary>
        public void Transform(Matrix world, bool optimize)
        {
            _transform = _boneTransform * world;
            _proximitySphereTransformed = _proximitySphere.Transform(_transform);
            if (optimize)
                _piecesPending = true;
            else
                TransformPieces();
        }

        private void TransformPieces()
        {
            for (int i = 0; i < _boundingSpheres.Length; i++)
                _boundingSpheresTransformed[i] = _boundingSpheres[i].Transform(_transform);
            _piecesPending = false;
        }

        /// <summary>
        /// True when the proximity spheres meet and a piece of this part meets a piece of the other.
        /// </summary>
        public bool Intersects(BoundingPart boundingPart)
        {
            if (!_proximitySphereTransformed.Intersects(boundingPart.ProximitySphereTransformed))
                return false;

            IList<BoundingSphere> pieces = BoundingSpheresTransformed;
            IList<BoundingSphere> otherPieces = boundingPart.BoundingSpheresTransformed;
            for (int i = 0; i < pieces.Count; i++)
            {
                for (int j = 0; j < otherPieces.Count; j++)
                {
                    if (pieces[i].Intersects(otherPieces[j]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the proximity sphere meets the sphere and a piece meets it too.
        /// </summary>
        public bool Intersects(BoundingSphere boundingSphere)
        {
            if (!_proximitySphereTransformed.Intersects(boundingSphere))
                return false;

            IList<BoundingSphere> pieces = BoundingSpheresTransformed;
            for (int i = 0; i < pieces.Count; i++)
            {
                if (pieces[i].Intersects(boundingSphere))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A copy with its own transformed spheres, so transforming it leaves this part alone.
        /// </summary>
        public BoundingPart Clone()
        {
            BoundingPart clone = (BoundingPart)MemberwiseClone();
            clone._boundingSpheresTransformed = (BoundingSphere[])_boundingSpheresTransformed.Clone();
            return clone;
        }
    }
}
