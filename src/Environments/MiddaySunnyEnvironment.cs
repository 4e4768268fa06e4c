/*
 * A fixed lighting setup for a bright daytime scene: a grey ambient term, a white directional
 * light, a warm-tinted point light and a blue skybox. The constructor sets all of them, and the
 * properties can replace any of them. Dispose and the finalizer both call Dispose(bool), which
 * does nothing here, so a subclass adds cleanup by overriding it.
 */
using System;
using Microsoft.Xna.Framework;

namespace Legends.Environments
{
    public class MiddaySunnyEnvironment : IEnvironment
    {
        private Vector4 _ambientLighting;
        private DirectionalLight _directionalLighting;
        private PointLight _pointLighting;
        private SkyboxTypes _skyboxType;

        public MiddaySunnyEnvironment()
        {
            _ambientLighting = new Vector4(0.4f, 0.4f, 0.4f, 1f);

            _directionalLighting = new DirectionalLight();
            _directionalLighting.Color = new Vector4(1f, 1f, 1f, 1f);
            // The w component of 0 marks this vector as a direction rather than a point. The
            // vector is not normalized here.
            _directionalLighting.Direction = new Vector4(2, 4, -3, 0);

            _pointLighting = new PointLight();
            _pointLighting.Color = new Vector4(0.976f, 0.925f, 0.717f, 1.0f);
            // The point light's position also has a w component of 0.
            _pointLighting.Position = new Vector4(0, 110f, -3f, 0f);
            _pointLighting.PointFactor = 0.05f;

            _skyboxType = SkyboxTypes.SkyboxBlue;
        }

        public Vector4 AmbientLighting
        {
            get { return _ambientLighting; }
            set { _ambientLighting = value; }
        }

        public DirectionalLight DirectionalLighting
        {
            get { return _directionalLighting; }
            set { _directionalLighting = value; }
        }

        public PointLight PointLighting
        {
            get { return _pointLighting; }
            set { _pointLighting = value; }
        }

        /// <summary>
        /// Gets or sets the type of the skybox.
        /// </summary>
        /// <value>The type of the skybox.</value>
        public SkyboxTypes SkyboxType
        {
            get { return _skyboxType; }
            set { _skyboxType = value; }
        }

        public virtual void Dispose()
        {
            Dispose(true);
            // Suppressing finalization means the finalizer's Dispose(false) call does not run
            // after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool all)
        {
            // DO NOTHING: We want to extend this behavior
        }

        ~MiddaySunnyEnvironment()
        {
            Dispose(false);
        }
    }
}
