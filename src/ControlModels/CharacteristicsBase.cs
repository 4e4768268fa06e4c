using Microsoft.Xna.Framework;

namespace Legends.ControlModels
{
    public class CharacteristicsBase
    {
        #region Properties

        #region Modifiers
        /// <summary>
        /// Multipliers passed as the modifier argument of the control model; 1 leaves the base
        /// values unchanged.
        /// </summary>
        public float ModifierSpeed { get { return _modifierSpeed; } set { _modifierSpeed = value; } }

        /// <summary>
        /// This is a "dampening" value for how quickly an object can turn.
        /// A higher value means quicker turning and vice verse, because the movement
        /// effectively dampens the object's turining value. It is currently a flat multiple also.
        /// </summary>
        public float ModifierRotation { get { return _modifierRotation; } set { _modifierRotation = value; } }
        public float ModifierExtraRevs { get { return _modifierExtraRevs; } set { _modifierExtraRevs = value; } }

        private float _modifierSpeed = 1;
        private float _modifierRotation = 1;
        private float _modifierExtraRevs = 1;
        #endregion

        #endregion

    }
}
