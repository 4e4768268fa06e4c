/*
 * Places a skybox scene item on a SkyboxShape of the chosen type, at a fixed uniform scale and
 * with no movement. It refreshes the shape whenever the environment changes. CalcWorldMatrix
 * composes the shape's world transform from the item's centre, scale, rotation and position.
 */
using System;
using Legends.Effects;
using Legends.Shapes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#region File Description
//-----------------------------------------------------------------------------
// Concrete skybox class.
//-----------------------------------------------------------------------------
#endregion

namespace Legends
{
    public class Skybox : SceneItem
    {
        /// <summary>
        /// The constructor replaces this default of 10 with 0.
        /// </summary>
        private float _moveSpeedPerSecond = 10f;
        private SkyboxTypes _skyboxType;

        public Skybox(Game game, SkyboxTypes skyboxType, Vector3 initialPosition)
            : base(game, ConstructSkyboxShape(game, skyboxType), initialPosition)
        {
            this._skyboxType = skyboxType;
            this.Scale = new Vector3(Constants.SkyboxScale, Constants.SkyboxScale, Constants.SkyboxScale);
            this.RotationalCenter = Vector3.Zero;
            this.MoveSpeedPerSecond = 0.0f;
            // Routes each environment change to the shape through RefreshForEnvironment.
            this.EnvironmentChange += new EventHandler<EventArgs>(this.OnEnvironmentChange);
        }


        public SkyboxTypes SkyboxType
        {
            get { return this._skyboxType; }
        }

        public float MoveSpeedPerSecond
        {
            get { return this._moveSpeedPerSecond; }
            set { this._moveSpeedPerSecond = value; }
        }

        void OnEnvironmentChange(object sender, EventArgs e)
        {
            // The cast assumes the shape is still the SkyboxShape the constructor supplied.
            if (this.Shape != null)
            {
                ((SkyboxShape)this.Shape).RefreshForEnvironment();
            }
        }

        /// <summary>
        /// Static because the base constructor call needs the shape before the instance exists.
        /// </summary>
        private static Shape ConstructSkyboxShape(Game game, SkyboxTypes skyboxType)
        {
            return new SkyboxShape(game, skyboxType);
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            this.OrientationMatrix = this.CalcOrientationMatrix();
            base.Update(time, elapsedTime);
        }

        /// <summary>
        /// With XNA row vectors the leftmost factor applies first. The transform shifts
        /// RotationalCenter to the origin, scales, rotates about Y, then X, then Z, and moves to
        /// Position. With the constructor's zero centre, the first shift does nothing.
        /// </summary>
        public void CalcWorldMatrix()
        {
            if (this.Shape != null)
            {
                this.Shape.WorldMatrix = Matrix.CreateTranslation(-this.RotationalCenter)
                                         * Matrix.CreateScale(this.Scale)
                                         * Matrix.CreateRotationY(this.Rotation.Y)
                                         * Matrix.CreateRotationX(this.Rotation.X)
                                         * Matrix.CreateRotationZ(this.Rotation.Z)
                                         * Matrix.CreateTranslation(this.Position);
            }
        }

        public override void Render()
        {
            base.Render();
        }
    }
}
