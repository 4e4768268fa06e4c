/*
 * Holds the fixed lighting and skybox choice that other code reads through IEnvironment: a dim,
 * warm ambient term, one directional light, one point light and the heavy skybox. All values are
 * set in the constructor and can be replaced through the property setters. Dispose and the
 * finalizer both route to Dispose(bool), which subclasses can override to release resources.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Legends.Environments
{
    /// <summary>
    /// A heavy environment with darker shades of light
    /// </summary>
    public class HeavyEnvironment : IEnvironment, System.IDisposable
    {
        Vector4              _ambientLighting;
        DirectionalLight    _directionalLighting;
        PointLight          _pointLighting;
        SkyboxTypes _skyboxType;

        /// <summary>
        /// Constructor
        /// </summary>
        public HeavyEnvironment()
        {
            //     HeavyEnvironment is the option of light to yield darker shades...
            _ambientLighting = new Vector4(0.36f, 0.34f, 0.26f, 1);

            //     DirectionalLight has both a direction and a color. ...
            _directionalLighting = new DirectionalLight();
            _directionalLighting.Color = new Vector4(0.73f, 0.68f, 0.53f, 1);
            _directionalLighting.Direction = new Vector4(4f, -3f, -3.0f, 0);


            //       The Point Light...
            _pointLighting = new PointLight();
            _pointLighting.Color = new Vector4(1.0f, 1.0f, 1.0f, 1);
            _pointLighting.Position = new Vector4(0, 110, -3, 0);
            _pointLighting.PointFactor = 0.05f;

            // Assigned through the property rather than the field, so both paths store the same
            // value.
            SkyboxType = SkyboxTypes.SkyboxHeavy;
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

        public SkyboxTypes SkyboxType
        {
            get { return _skyboxType; }
            set { _skyboxType = value; }
        }

        public virtual void Dispose()
        {
            Dispose(true);

            // Calling SuppressFinalize after an explicit Dispose keeps the finalizer from running
            // Dispose(false) a second time.
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool all)
        {
        }

        ~HeavyEnvironment()
        {
            // Passing false tells Dispose(bool) that it is running from the finalizer.
            Dispose(false);
        }
    }
}
