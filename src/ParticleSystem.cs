using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Legends
{
    //*********************************************************************
    /// <summary>
    /// The ParticleSystem is an abstract class for particle systems
    /// </summary>
    public abstract class ParticleSystem
    {
        #region Particle System Variables
        private Game _game;
        private Legends.Environments.IEnvironment _environment = null;

        // The ParticleEffect.fx file we use to render our particles
        private Effect particleEffect;

        // Technique handles some of the standard HLSL parameters we need
        private EffectParameter effectViewParameter;
        private EffectParameter effectProjectionParameter;

        // Other various HLSL variables we need
        private EffectParameter effectViewportHeightParameter;
        private EffectParameter effectTimeParameter;

        // Color parameters
        private EffectParameter effectMinColorParameter;
        private EffectParameter effectMaxColorParameter;
        private EffectParameter effectTintColorParameter;

        // Array holding all the particle information
        private ParticleVertex[] particles;

        // Stores the particles on the graphics card
        private DynamicVertexBuffer vertexBuffer;

        // Describes the layout of particle vertex
        private VertexDeclaration vertexDeclaration;

        // Circular queue variables
        private int firstActiveParticle;
        /// <summary>
        /// The queue runs in the order retired, active, new, free, and wraps to 0. The slots from
        /// firstRetiredParticle to firstActiveParticle have ended and wait for the GPU. The slots
        /// from firstActiveParticle to firstNewParticle are uploaded and drawn. The slots from
        /// firstNewParticle to firstFreeParticle are added but not yet uploaded. Every index moves
        /// forward only.
        /// </summary>
        private int firstNewParticle;
        private int firstFreeParticle;
        private int firstRetiredParticle;

        // Overall current time for the particle system
        private float currentTime;

        // Counter of how many times draw method is called
        private int drawCounter;

        // Store preferred particle color
        Color _preferredParticleColor;

        // Store the  particle system settings
        private ParticleSettings settings = new ParticleSettings();

        // For generating random numbers
        static Random random = new Random();
        #endregion

        //*********************************************************************
        /// <summary>
        /// Initializaes the particle system settings
        /// </summary>
        /// <param name="settings">Current particle</param>
        protected abstract void InitializeSettings(ParticleSettings settings);

        //*********************************************************************
        /// <summary>
        /// The game the particle system belongs to
        /// </summary>
        public Game Game
        {
            get { return _game; }
        }

        //*********************************************************************
        /// <summary>
        /// The environment the particle system belongs to
        /// </summary>
        public Legends.Environments.IEnvironment Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        //*********************************************************************
        /// <summary>
        /// Calculate total particles
        /// </summary>
        /// <param name="maxParticlesPerSecond">Maximum particles that can be produced each second</param>
        /// <param name="maxDuration">Maximum duration</param>
        /// <returns>Total Particles</returns>
        public static int CalculateTotalParticles(float maxParticlesPerSecond, float maxDuration)
        {
            // The cast drops any fraction, and the +1 makes up for the one queue slot that
            // AddParticle always leaves empty. For example, 60 per second over 3 seconds gives 180
            // + 1 = 181 slots, so 180 particles can be alive at once.
            return (int)(maxDuration * maxParticlesPerSecond) + 1;
        }

        //*********************************************************************
        /// <summary>
        /// Get or sets the preferred particle colour for tinting
        /// </summary>
        public Color PreferredParticleColor
        {
            get { return _preferredParticleColor; }
            set { _preferredParticleColor = value; }
        }

        #region Initialisation

        //*********************************************************************
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="game">Current game</param>
        protected ParticleSystem(Game game)
        {
            // Initialize calls the abstract InitializeSettings, which runs before the subclass
            // constructor body. Overrides must not rely on fields that the subclass constructor
            // sets.
            _game = game;

            // Initialse the particle system
            Initialize();
        }

        //*********************************************************************
        /// <summary>
        /// Constructor. The preferred particle colour is being passed in here
        /// </summary>
        /// <param name="game">Current game</param>
        /// <param name="preferredParticleColor">Preferred prticle colour</param>
        protected ParticleSystem(Game game, Color preferredParticleColor)
        {
            _game = game;
            // This is assigned before Initialize so that InitializeSettings can already read it.
            _preferredParticleColor = preferredParticleColor;

            // Initialise the particle system
            Initialize();
        }

        #endregion

        #region Public Methods

        //*********************************************************************
        /// <summary>
        /// Set up the constant values that describe this particle system
        /// </summary>
        public void Initialize()
        {
            // Initialse the particle system settings
            InitializeSettings(settings);

            // The array size is fixed here and the vertex buffer is sized to match. Changing
            // MaxParticles later has no effect unless Initialize runs again.
            particles = new ParticleVertex[settings.MaxParticles];

            // This needs the game's GraphicsDevice, so a particle system can only be built once
            // the device exists.
            LoadContent();
        }

        //*********************************************************************
        /// <summary>
        /// Load the content that will be used to draw the particles
        /// </summary>
        public virtual void LoadContent()
        {
            // Load the particle effect
            LoadParticleEffect();

            // Create a vertex declaration, describing the format of our vertex structure.
            vertexDeclaration = new VertexDeclaration(_game.GraphicsDevice, ParticleVertex.VertexElements);
            
            // Buffer size in bytes is the stride times the slot count, for example 181 slots times
            // SizeInBytes.
            int size = ParticleVertex.SizeInBytes;
            // Create a Vertex Buffer
            vertexBuffer = new DynamicVertexBuffer(_game.GraphicsDevice, size * particles.Length,
                                                   BufferUsage.WriteOnly | BufferUsage.Points);
        }

        //*********************************************************************
        /// <summary>
        /// Loads the particle effect from the current content manager and clones it
        /// </summary>
        private void LoadParticleEffect()
        {
            Effect effect =
                LegendsGame.ContentManager.Load<Effect>("Content/Shaders/ParticleEffect");

            // If we have several particle systems, the content manager will return
            // a single shared effect instance to them all. But we want to preconfigure
            // the effect with parameters that are specific to this particular
            // particle system. By cloning the effect, we prevent one particle system
            // from stomping over the parameter settings of another.

            particleEffect = effect.Clone(_game.GraphicsDevice);

            // Find our HLSL parameters
            EffectParameterCollection parameters = particleEffect.Parameters;

            // These handles are kept because Draw sets them every frame. The parameters below are
            // set once, so settings changed afterwards only take effect after LoadContent runs
            // again. The names must match the shader exactly.
            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectViewportHeightParameter = parameters["ViewportHeight"];
            effectTimeParameter = parameters["CurrentTime"];
            effectTintColorParameter = parameters["TintColor"];

            // Set the values of parameters
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["EndColor"].SetValue(settings.EndColor.ToVector4());

            // Each min/max range is passed to the shader as one Vector2 pair.
            parameters["RotateSpeed"].SetValue(
                                    new Vector2(settings.MinRotateSpeed, 
                                                settings.MaxRotateSpeed));

            parameters["StartSize"].SetValue(
                                    new Vector2(settings.MinStartSize,
                                                settings.MaxStartSize));

            parameters["EndSize"].SetValue(
                                    new Vector2(settings.MinEndSize,
                                                settings.MaxEndSize));

            // Load the particle texture
            Texture2D texture =
                LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/" + settings.TextureName);

            // The texture name comes from the settings and is loaded from Content/Textures.
            parameters["Texture"].SetValue(texture);

            // Choose the technique method to use depending on whether the particles are rotating or not.
            // If there is no rotation, use the non rotating method because it's faster.
            string techniqueName;
            // Both speeds must be exactly zero to get the non-rotating technique. The explosion's
            // -2..2 range therefore uses RotatingParticles.
            if (settings.MinRotateSpeed == 0 && settings.MaxRotateSpeed == 0)
                techniqueName = "NonRotatingParticles";
            else
                techniqueName = "RotatingParticles";
            // The chosen name must exist as a technique in the effect file.
            particleEffect.CurrentTechnique = particleEffect.Techniques[techniqueName];

        }

        #endregion

        #region Update and draw

        //*********************************************************************
        /// <summary>
        /// Updates the particle system 
        /// </summary>
        /// <param name="time">Current time</param>
        /// <param name="elapsedTime">Elapsed time</param>
        public virtual void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Update the total amount of time and set at the time elapsed
            currentTime += (float)elapsedTime.TotalSeconds;

            // Retiring must come first. It stamps each ended particle with the current draw count,
            // and freeing measures age in draw calls from that stamp.
            RetireActiveParticles();
            FreeRetiredParticles();

            // If the active particle list is empty, we can reset the current time in the particle effect.
            // Nothing will be drawn unless there are active particles

            // Reset the time of the particle effect
            if (firstActiveParticle == firstFreeParticle)
                currentTime = 0;

            // If there are no retired particles left, reset the draw counter of the particle effect
            if (firstRetiredParticle == firstActiveParticle)
                drawCounter = 0;
        }

        //*********************************************************************
        /// <summary>
        /// Updates the particle system 
        /// </summary>
        /// <param name="gameTime">Current game time</param>
        public virtual void Update(GameTime gameTime)
        {
            Update(gameTime.TotalGameTime, gameTime.ElapsedGameTime);
        }

        //*********************************************************************
        /// <summary>
        /// Helper for checking when active particles have reached the end of their life.
        /// </summary>
        private void RetireActiveParticles()
        {
            // Duration of the particle system in seconds
            float particleDuration = (float)settings.Duration.TotalSeconds;

            // The loop stops at firstNewParticle, so particles not yet uploaded are never retired.
            while (firstActiveParticle != firstNewParticle)
            {
                // Time holds the currentTime at which the particle was added. Ages stay valid
                // because currentTime is reset only once the active and new ranges are both empty.
                float particleAge = currentTime - particles[firstActiveParticle].Time;

                // Stop at the first particle that is still alive
                if (particleAge < particleDuration)
                    break;

                // From here on, Time holds a draw-call count rather than seconds.
                particles[firstActiveParticle].Time = drawCounter;
                firstActiveParticle++;

                if (firstActiveParticle >= particles.Length)
                    firstActiveParticle = 0;
            }
        }

        //*********************************************************************
        /// <summary>
        /// Helper for checking when retired particles have been kept around long enough that we can 
        /// free them for reuse.
        /// </summary>
        private void FreeRetiredParticles()
        {
            // Retired slots are freed strictly in order. One young particle holds back every slot
            // behind it.
            while (firstRetiredParticle != firstActiveParticle)
            {
                // Age is counted in draw calls since retirement, not in seconds.
                int age = drawCounter - (int)particles[firstRetiredParticle].Time;

                // Keep particles around for a couple of frames so the GPU can finish drawing them.
                const int maxDuration = 3;

                if (age < maxDuration)
                    break;

                firstRetiredParticle++;

                if (firstRetiredParticle >= particles.Length)
                    firstRetiredParticle = 0;
            }
        }

        //*********************************************************************
        /// <summary>
        /// Draw the particle system
        /// </summary>
        public virtual void Draw()
        {
            // Draw must keep being called for retired particles to age. If it stops, freed slots
            // run out and AddParticle drops new particles.
            GraphicsDevice graphicsDevice = Game.GraphicsDevice;

            // Reset some of the renderstates that we change,  
            // so as not to mess up any other drawing we want to do
            graphicsDevice.Indices = null;

            // Clear any vertexbuffers  
            // or we get a HRESULT 0x80040808 (DrawPrimitives Failed) Error
            graphicsDevice.Vertices[0].SetSource(null, 0, 0);

            // Restore the vertex buffer contents if the graphics device was lost
            if (vertexBuffer.IsContentLost)
            {
                // After a device loss the whole array is re-uploaded, free and retired slots
                // included.
                vertexBuffer.SetData(particles);
            }

            // If there are any particles waiting in the newly added queue, 
            // copy them over to the vertex buffer.
            if (firstNewParticle != firstFreeParticle)
            {
                // New particles are uploaded before drawing so they appear in this same frame.
                AddNewParticlesToVertexBuffer();
            }

            // If there are any active particles, draw them now!
            if (firstActiveParticle != firstFreeParticle)
            {
                SetParticleRenderStates(graphicsDevice.RenderState);
                
                // The render camera is applied on every draw, which replaces anything set earlier
                // through SetCamera.
                SetCamera(LegendsGame.PlayerManager.RenderCamera.View,
                          LegendsGame.PlayerManager.RenderCamera.Projection);
                effectViewportHeightParameter.SetValue(graphicsDevice.Viewport.Height);
                effectTimeParameter.SetValue(currentTime);
                // Environment starts as null and must be assigned before the first draw that has
                // active particles.
                effectTintColorParameter.SetValue(Environment.DirectionalLighting.Color);

                // Tell the GPU to read from our vertex buffer
                graphicsDevice.Indices = null;
                // The stride must match the vertex declaration set just below.
                graphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, ParticleVertex.SizeInBytes);

                graphicsDevice.VertexDeclaration = vertexDeclaration;

                particleEffect.Begin();
                foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();

                    // When first active equals first free the queue is empty, but this branch is
                    // only reached with particles present.
                    if (firstActiveParticle < firstFreeParticle)
                    {
                        // If the active particles are all in one consecutive range, 
                        // we can draw them all in a single call.
                        graphicsDevice.DrawPrimitives(PrimitiveType.PointList,
                                                      firstActiveParticle,
                                                      firstFreeParticle - firstActiveParticle);
                    }
                    else
                    {
                        // If the active particle range wraps past the end of the queue 
                        // back to the start, we must split them over two draw calls.
                        graphicsDevice.DrawPrimitives(PrimitiveType.PointList,
                                                      firstActiveParticle,
                                                      particles.Length - firstActiveParticle);

                        // When firstFreeParticle is 0, the wrapped range ends exactly at the array
                        // end, so a second call is not needed.
                        if (firstFreeParticle > 0)
                        {
                            graphicsDevice.DrawPrimitives(PrimitiveType.PointList,
                                                          0,
                                                          firstFreeParticle);
                        }
                    }
                    pass.End();
                }
                particleEffect.End();

                // Only these two states are restored. The blend and alpha-test states set for
                // particles stay in place.
                graphicsDevice.RenderState.PointSpriteEnable = false;
                graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            }

            // This runs even when nothing was drawn, so retired particles keep aging on empty
            // frames.
            drawCounter++;
        }

        //*********************************************************************
        /// <summary>
        /// Checks to see if there are any active particles 
        /// </summary>
        public bool AreActiveParticles
        {
            get
            {
                // This also counts particles added but not yet uploaded, because it compares
                // against firstFreeParticle.
                return firstActiveParticle != firstFreeParticle;
            }
        }

        //*********************************************************************
        /// <summary>
        /// Private method to add a new particle to the vertex buffer
        /// </summary>
        private void AddNewParticlesToVertexBuffer()
        {

            int stride = ParticleVertex.SizeInBytes;

            // NoOverwrite tells the driver that this range is not read by pending draws. The queue
            // order and the three-frame hold on retired slots keep that true.
            if (firstNewParticle < firstFreeParticle)
            {
                // If the new particles are all in one consecutive range,  
                // we can upload them all in a single call.
                vertexBuffer.SetData(firstNewParticle * stride, particles,
                                     firstNewParticle,
                                     firstFreeParticle - firstNewParticle,
                                     stride, SetDataOptions.NoOverwrite);
            }
            else
            {
                // If the new particle range wraps past the end of the queue 
                // back to the start, we must split them over two upload calls.
                vertexBuffer.SetData(firstNewParticle * stride, particles,
                                     firstNewParticle,
                                     particles.Length - firstNewParticle,
                                     stride, SetDataOptions.NoOverwrite);

                // When firstFreeParticle is 0, the new range ends at the array end and nothing
                // wraps.
                if (firstFreeParticle > 0)
                {
                    vertexBuffer.SetData(0, particles,
                                         0, firstFreeParticle,
                                         stride, SetDataOptions.NoOverwrite);
                }
            }

            // Move the particles we just uploaded from the new queue to the active queue.
            firstNewParticle = firstFreeParticle;
        }

        //*********************************************************************
        /// <summary>
        /// Private method for setting the renderstate parameters that we need to render particles
        /// </summary>
        /// <param name="renderState">The RenderState object</param>
        void SetParticleRenderStates(RenderState renderState)
        {
            // Enable point sprites, *** IMPORTANT ***
            renderState.PointSpriteEnable = true;
            // This caps the point sprite size in pixels, however large the shader asks the size to
            // be.
            renderState.PointSizeMax = 256;

            // Which way we want to blend when running the shader
            renderState.AlphaBlendEnable = true;

            // The blend operation and factors come from each system's settings.
            renderState.AlphaBlendOperation = settings.BlendFunction;
            renderState.SourceBlend = settings.SourceBlend;
            renderState.DestinationBlend = settings.DestinationBlend;

            // Discard fully transparent pixels
            renderState.AlphaTestEnable = true;
            // Only pixels with alpha above zero are drawn.
            renderState.AlphaFunction = CompareFunction.Greater;
            renderState.ReferenceAlpha = 0;

            // We dont want to see particles behind solid geometry
            renderState.DepthBufferEnable = true;

            // ... But we do want particles to obscure each other
            renderState.DepthBufferWriteEnable = false;
        }

        //*********************************************************************
        /// <summary>
        /// To allow other parts of our software to be oblivious to how the graphics of our game is implemeneted, 
        /// we pass the view and projection matrix to set the camera
        /// </summary>
        /// <param name="view">The view matrix</param>
        /// <param name="projection">The projection matrix</param>
        public void SetCamera(Matrix view, Matrix projection)
        {
            effectViewParameter.SetValue(view);
            effectProjectionParameter.SetValue(projection);
        }

        //*********************************************************************
        /// <summary>
        /// To send in particles from our game code
        /// </summary>
        /// <param name="position">The particle position</param>
        /// <param name="velocity">The emitter velocity</param>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // Figure out where in the circular queue to allocate the new particle.
            int nextFreeParticle = firstFreeParticle + 1;

            // The check after this wrap compares against firstRetiredParticle rather than
            // firstActiveParticle, so slots the GPU may still read are never reused. When the
            // queue is full, the particle is silently dropped.
            if (nextFreeParticle >= particles.Length)
                nextFreeParticle = 0;

            // If there are no free particles, we just have to give up.
            if (nextFreeParticle == firstRetiredParticle)
                return;

            // Adjust the input velocity based on how fast the emitter is moving
            velocity *= settings.EmitterVelocitySensitivity;

            // Adjust the input velocity based on the horizontal 
            // and vertical velocity range of this particle system
            float horizontalVelocity;
            horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity,
                                                   settings.MaxHorizontalVelocity,
                                                   (float)random.NextDouble());

            // Pick a random direction in the XZ plane
            // We do so by using a random rotation along the Y axis and standing Vector3.Right up on that axis
            double horizontalRotationAngle = random.NextDouble() * MathHelper.TwoPi;

            // Horizontal speed may be negative, which flips the direction. A range of -7..7 can
            // therefore reach any direction at speeds up to 7.
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalRotationAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalRotationAngle);

            // When we have a positive Y we need to make the particle move upwards
            // With a negative Y we need to make the particle move downwards
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity,
                                              settings.MaxVerticalVelocity,
                                              (float)random.NextDouble());

            // Each channel is 0 to 254, because Next(255) excludes 255.
            Color randomness = new Color((byte)random.Next(255), (byte)random.Next(255), (byte)random.Next(255), (byte)random.Next(255));

            // Fill in the particle vertex structure 
            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity;
            particles[firstFreeParticle].Random = randomness;
            // The particle's age is measured from this time against settings.Duration.
            particles[firstFreeParticle].Time = currentTime;

            // Advancing the index is what publishes the slot. Draw uploads it on the next call.
            firstFreeParticle = nextFreeParticle;
        }
        #endregion
    }
}
