using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    // Settings class controls the appearance and animation of a particle system.
    public class ParticleSettings
    {
        // Name of the texture used by this particle system.
        public string TextureName;

        // Maximum number of particles that can be displayed at one time.
        public int MaxParticles = 100;


        // How long these particles will last.
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        // If greater than zero, some particles will last a shorter time than others.
        public float DurationRandomness;

        // Controls how the particle velocity will change when the
        // emitter is moving. Values greater than zero will make the
        // particles relate to the emitter's velocity more dramatically.
        public float EmitterVelocitySensitivity = 1;

        // Range of values controlling the particle velocity in the X
        // and Z directions. Values for individual particles are
        // randomly chosen from somewhere between these limits.
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;

        // Range of values controlling the particle velocity in the Y
        // direction. Values for individual particles are randomly
        // chosen from somewhere between these limits.
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        // Direction and strength of the particle gravity acceleration.
        // If you set this to a heavy keep MaxVelocity low!
        public Vector3 Gravity = Vector3.Zero;
        public float EndVelocity = 1;

        // Range of values controlling how fast the particles
        // rotate. Values for individual particles are randomly
        // chosen from somewhere between these limits.
        public float MinRotateSpeed;
        public float MaxRotateSpeed;

        // Range of values controlling how big the particles are
        // when they are first created. Values for individual
        // particles are randomly chosen from somewhere between
        // these limits.
        public float MinStartSize = 100;
        /// <summary>
        /// Start and end sizes both default to 100, so a system that sets neither gets large
        /// particles that never grow.
        /// </summary>
        public float MaxStartSize = 100;

        // Range of values controlling how big particles become
        // at the end of their life. Values for individual particles
        // are randomly chosen from somewhere between these limits.
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        // Minimum and maximum particle color. Values for individual
        // particles are randomly chosen from somewhere between
        // these limits.
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;
        /// <summary>
        /// The end color is separate from the Min/Max start range and defaults to white as well.
        /// </summary>
        public Color EndColor = Color.White;

        // Controls how particles are blended together.
        public BlendFunction BlendFunction = BlendFunction.Add;
        /// <summary>
        /// With Add, these defaults give ordinary alpha blending: result = src·a + dst·(1−a). At a
        /// = 0.5 the source and destination each contribute half.
        /// </summary>
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }

    /// <summary>
    /// Gamepad state is shared process-wide and refreshes only when Update runs.
    /// </summary>
    public static class XInputHelper
    {
        /// <summary>
        /// A single instance is created with the type and seen by every caller.
        /// </summary>
        public static GamePads GamePads = new GamePads();

        /// <summary>
        /// Update the states of the channels
        /// </summary>
        public static void Update()
        {
            GamePads.Update();
        }
    }
}
