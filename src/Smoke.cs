/*
 * Animates a single smoke particle over its age from 0 to 1: Update grows its scale, fades its
 * opacity and advances its spin. Render borrows a shared SmokeShape from the shape factory and
 * loads it with this particle's opacity, colour, lighting and a camera-facing world matrix. It
 * draws, then releases the shape, so no particle keeps it between frames. IsAlive reads and writes
 * Age, and any age of 1 or more counts as dead.
 */
using System;
using Legends.Shapes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    public class Smoke : Particle
    {
        
        

        private Color _smokeColor = Color.White;
        private bool _fadeIn = true;
        //=============================

        private float _moveSpeedPerSecond = 10f;
        private float _minScale = 0f;
        private float _maxScale = 10f;
        private float _scalePerSecond = 0.25f; //1/4 of a second

        /// <summary>
        /// Spin angle in degrees. Update converts it to radians for Rotation.Z.
        /// </summary>
        float _angle = 0;
        private float _rotationPerSecond = .1f;

        /// <summary>
        /// Multiplier on the computed opacity, so with the default the fade peaks at 0.5.
        /// </summary>
        private float _maxOpacity = .5f;

        public Smoke(Game game)
            : base(game)
        {
            // Offset of -0.5 in X and Y that Render applies before scaling and billboarding.
            InitialCenter = new Vector3(-.5f, -.5f, 0);
            // Starts at zero scale, so nothing shows until Update sizes the particle.
            Scale = new Vector3(0, 0, 0);
            MoveSpeedPerSecond = 0.0f;
        }

        public Smoke(Game game, Vector3 initialPosition)
            : base(game, null, initialPosition)
        {
            InitialCenter = new Vector3(-.5f, -.5f, 0);
            Scale = new Vector3(0, 0, 0);
            MoveSpeedPerSecond = 0.0f;
        }



        //============================
        #region Properties
        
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

        public Color SmokeColor
        {
            get { return _smokeColor; }
            set { _smokeColor = value; }
        }

        public bool IsAlive
        {
            get { return (Age < 1); }
            // Setting true restarts the age at 0; setting false pushes it to 1.
            set
            {
                if (value)
                {
                    Age = 0;
                }
                else
                {
                    Age = 1;
                }
            }
        }
        #endregion



        private static Shape ConstructSmokeShape(Game game)
        {
            return new SmokeShape(game);
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);

            if (!Paused)
            {
                float opacity = 0;
                if (Used)
                {
                    // Scale grows linearly with age. With min 0 and max 10, age 0.3 gives 3.
                    float scaleRange = _maxScale - _minScale;
                    float currentScale = _minScale + (scaleRange * Age);

                    Scale = new Vector3(currentScale, currentScale, currentScale);

                    if (_fadeIn)
                    {
                        // Fade-in is a triangle that peaks at age 0.5. Age 0.25 gives 0.5, and age
                        // 0.75 gives 1 − 0.5 = 0.5.
                        float ageAdj = (Age - .5f);
                        if (ageAdj < 0)
                        {
                            opacity = (Age * 2);
                        }
                        else
                        {
                            //reverse it                   
                            opacity = 1 - (ageAdj * 2);
                        }
                    }
                    else
                    {
                        // Without fade-in, opacity falls from 1 to 0 over the particle's life. The
                        // clamp covers ages outside 0 to 1.
                        opacity = 1 - Age;
                        if (opacity < 0)
                        {
                            opacity = 0;
                        }
                        else if (opacity > 1)
                        {
                            opacity = 1;
                        }
                    }




                    // The angle advances by RotationPerSecond degrees per second. A negative angle
                    // is wrapped once by adding 360, and the modulo keeps the radian value within
                    // one turn.
                    _angle += (float)elapsedTime.TotalSeconds * _rotationPerSecond;
                    if (_angle < 0)
                    {
                        _angle = 360 + _angle;
                    }
                    float radians = MathHelper.ToRadians(_angle % 360);
                    Rotation.Y = 0;
                    Rotation.X = 0;
                    Rotation.Z = radians;
                }


                // A particle that is not Used ends with opacity 0.
                Opacity = opacity * _maxOpacity;
            }
        }



        public override Shape GetShape()
        {
            return LegendsGame.ShapeFactory.GetSmokeShape();
        }

        public override void Render()
        {
            if (!IsAlive)
            {
                return;
            }

            // The factory shape is shared, so all per-particle state is written onto it just
            // before drawing.
            SmokeShape s = (SmokeShape)GetShape();
            if (s != null)
            {
                s.Environment = Environment;
                s.Opacity = Opacity;
                s.SmokeColor = _smokeColor;
                Shape = s;

                // Applies the centre offset, then the scale, then a billboard at Position facing
                // the render camera.
                Shape.WorldMatrix =
                    Matrix.CreateTranslation(InitialCenter)
                    * Matrix.CreateScale(Scale)
                    * Matrix.CreateBillboard(Position, LegendsGame.PlayerManager.RenderCamera.Position, LegendsGame.PlayerManager.RenderCamera.Up, LegendsGame.PlayerManager.RenderCamera.View.Forward);
            }
            base.Render();
            // Releases the borrowed shape, so this particle holds it only while drawing.
            Shape = null;
        }
    }
}
