/*
 * A camera-facing particle that grows, spins in its own plane, fades and darkens as its Age runs
 * from 0 to 1. Update turns Age into scale, opacity, rotation and an aged color. While Age is
 * below 1, Render fetches the fireball shape, copies those values onto it, builds a billboard
 * world matrix from the player manager's render camera, draws through the base class and then
 * drops the shape.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Legends.Shapes;
using Legends.Common;
#endregion

namespace Legends
{
    public class Fireball : Particle
    {
        public Fireball(Game game)
            : base(game)
        {
            // Scale starts at zero; once the particle is used, Update replaces it with a scale
            // derived from Age.
            InitialCenter = new Vector3(-0.5f, -0.5f, 0f);
            Scale = new Vector3(0, 0, 0);
            MoveSpeedPerSecond = 0;
        }

        public Fireball(Game game, Vector3 initialPosition)
            : base(game, null, initialPosition)
        {
            InitialCenter = new Vector3(-0.5f, -0.5f, 0f);
            Scale = new Vector3(0, 0, 0);
            MoveSpeedPerSecond = 0;
        }

        public float MoveSpeedPerSecond
        {
            get { return _moveSpeedPerSecond; }
            set { _moveSpeedPerSecond = value; }
        }

        public float MinScale
        {
            get { return _minScale; }
            set { _minScale = value; }
        }

        public float MaxScale
        {
            get { return _maxScale; }
            set { _maxScale = value; }
        }

        public float ScalePerSecond
        {
            get { return _scalePerSecond; }
            set { _scalePerSecond = value; }
        }

        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public float RotationPerSecond
        {
            get { return _rotationPerSecond; }
            set { _rotationPerSecond = value; }
        }

        public float MaxOpacity
        {
            get { return _maxOpacity; }
            set { _maxOpacity = value; }
        }

        public bool FadeIn
        {
            get { return _fadeIn; }
            set { _fadeIn = value; }
        }

        public Color FireballColor
        {
            get { return _fireballColor; }
            set { _fireballColor = value; }
        }

        /// <summary>
        /// Alive means Age below 1; setting true restarts Age at 0, and setting false jumps it to
        /// 1, the end of the fade.
        /// </summary>
        public bool IsAlive
        {
            get { return this.Age < 1; }
            set { if (value) { this.Age = 0; } else { this.Age = 1; } }
        }

        float _angle = 0;
        float _minScale = 0;
        bool _fadeIn = true;
        float _maxOpacity = 0.5f;
        float _maxScale = 10;
        float _moveSpeedPerSecond = 10;
        float _rotationPerSecond = 0.1f;
        float _scalePerSecond = 0.25f;
        Color _fireballColor = Color.White;
        Color _fireballColorAged;

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);

            // exit if update is disabled for this item
            if (Paused)
            {
                return;
            }

            float opacityNew = 0;

            if (this.Used)
            {
                // Linear growth: with the default minimum of 0 and maximum of 10, Age 0.3 gives a
                // scale of 3 on every axis.
                float scaleRange = (_maxScale - _minScale);
                float currentScale = _minScale + (scaleRange * Age);
                this.Scale = new Vector3(currentScale, currentScale, currentScale);

                if (_fadeIn)
                {
                    // Triangle ramp peaking at Age 0.5: Ages 0.25 and 0.75 both give 0.5, which
                    // the final multiply by _maxOpacity (0.5 by default) turns into 0.25.
                    float w = Age - 0.5f;
                    if (w < 0)
                    {
                        // fading in, getting 0 to 1 as age goes from 0 to 0.5
                        opacityNew = Age * 2;
                    }
                    else
                    {
                        // fading out, getting 1 to 0 as age goes from 0.5 to 1
                        opacityNew = 1 - (w * 2);
                    }
                }
                else
                {
                    // fading out, getting 1 to 0 as age goes from 0 to 1
                    opacityNew = 1 - Age;
                    if (opacityNew < 0) opacityNew = 0;
                    if (opacityNew > 1) opacityNew = 1;
                }

                // _angle accumulates in degrees at _rotationPerSecond and is wrapped with % 360
                // before conversion; only Z is set.
                _angle += (float)elapsedTime.TotalSeconds * _rotationPerSecond;
                float radiansZ = MathHelper.ToRadians(_angle % 360);
                float radiansX = 0;
                float radiansY = 0;
                this.Rotation.X = radiansX;
                this.Rotation.Y = radiansY;
                this.Rotation.Z = radiansZ;
            }
            // An unused particle keeps opacityNew at 0 and is fully transparent. A paused particle
            // returns earlier and keeps its last opacity and color.
            Opacity = opacityNew * _maxOpacity;

            // Each channel fades linearly toward black with Age: a white fireball at Age 0.5 has
            // channels of 127.5, truncated to 127.
            byte red = (byte)(MathHelper.Lerp((float)_fireballColor.R, 0, Age));
            byte green = (byte)(MathHelper.Lerp((float)_fireballColor.G, 0, Age));
            byte blue = (byte)(MathHelper.Lerp((float)_fireballColor.B, 0, Age));
            _fireballColorAged = new Color(red, green, blue);
        }

        public override Shape GetShape()
        {
            return LegendsGame.ShapeFactory.GetFireballShape();
        }

        public override void Render()
        {
            if (IsAlive)
            {
                // The cast requires the factory to return a FireballShape; any other Shape type
                // throws InvalidCastException.
                FireballShape shape = (FireballShape)GetShape();
                if (shape != null)
                {
                    shape.Environment = this.Environment;
                    shape.Opacity = this.Opacity;
                    shape.FireballColor = _fireballColorAged;
                    this.Shape = shape;

                    // Order matters: the shape is offset by InitialCenter, then scaled, then
                    // billboarded at Position facing the render camera, so the offset is scaled
                    // along with the shape.
                    this.Shape.WorldMatrix = Matrix.CreateTranslation(InitialCenter) * Matrix.CreateScale(Scale) * Matrix.CreateBillboard(
                        Position,
                        LegendsGame.PlayerManager.RenderCamera.Position,
                        LegendsGame.PlayerManager.RenderCamera.Up,
                        LegendsGame.PlayerManager.RenderCamera.View.Forward
                    );
                }
                base.Render();
                // After drawing, the particle keeps no reference to the shape, so each Render
                // fetches it again.
                this.Shape = null;
            }
        }
    }
}
