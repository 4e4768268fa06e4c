using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Legends.Shapes
{
    /// <summary>
    /// A collection of bounding parts
    /// </summary>
    public class BoundingPartList : List<BoundingPart>
    {
        /// <summary>
        /// Constructor / Initializer
        /// </summary>
        public BoundingPartList()
            : base()
        { }

        /// <summary>
        /// Clone this list, returning a new list of clones.
        /// </summary>
        /// <returns></returns>
        public BoundingPartList Clone()
        {
            // A deep copy, so transforming the clone leaves the original parts untouched.
            BoundingPartList clone = new BoundingPartList();
            foreach (BoundingPart boundingPart in this)
                clone.Add(boundingPart.Clone());
            return clone;
        }

        /// <summary>
        /// Test if anything in this list intersects anything in another list
        /// </summary>
        /// <param name="boundingParts"></param>
        /// <returns></returns>
        public bool Intersects(BoundingPartList boundingParts)
        {
            // An empty list on either side returns false.
            bool retVal = false;
            for (int parentBoundingPartIndex = 0; parentBoundingPartIndex < Count; parentBoundingPartIndex++)
            {
                BoundingPart p = this[parentBoundingPartIndex];

                for (int boundingPartIndex = 0; boundingPartIndex < boundingParts.Count; boundingPartIndex++)
                {
                    BoundingPart b = boundingParts[boundingPartIndex];
                    if (p.Intersects(b))
                    {
                        retVal = true;
                        // This break leaves only the inner loop, so the outer loop keeps testing
                        // after a hit; the result is unchanged but work is wasted.
                        break;
                    }
                }
            }
            return retVal;
        }

        public bool Intersects(BoundingPart boundingPart)
        {
            bool retVal = false;
            for (int parentBoundingPartIndex = 0; parentBoundingPartIndex < Count; parentBoundingPartIndex++)
            {
                BoundingPart p = this[parentBoundingPartIndex];
                if (p.Intersects(boundingPart))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Test if anything in this list intersects a bounding sphere
        /// </summary>
        /// <param name="boundingSphere"></param>
        /// <returns></returns>
        public bool Intersects(BoundingSphere boundingSphere)
        {
            bool retVal = false;
            for (int parentBoundingPartIndex = 0; parentBoundingPartIndex < Count; parentBoundingPartIndex++)
            {
                BoundingPart p = this[parentBoundingPartIndex];
                if (p.Intersects(boundingSphere))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Transform all bounding parts in this collection.
        /// </summary>
        /// <param name="world"></param>
        /// <param name="optimize"></param>
        public void Transform(Matrix world, bool optimize)
        {
            // Each part is transformed in place, so calling this twice applies the matrix twice
            // unless BoundingPart.Transform starts from model space.
            for (int boundingPartIndex = 0; boundingPartIndex < Count; boundingPartIndex++)
            {
                BoundingPart boundingPart = this[boundingPartIndex];
                boundingPart.Transform(world, optimize);
            }
        }

        /// <summary>
        /// Transform a bounding sphere from a model coordinate system to a world coordinate system
        /// </summary>
        /// <param name="world"></param>
        public void Transform(Matrix world)
        {
            // The shorter overload always passes optimize as false.
            Transform(world, false);
        }
    }
}
