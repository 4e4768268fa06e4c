/*
 * Supplies a fixed set of dusk lighting values and a skybox choice through IEnvironment. The
 * constructor fills in ambient, directional and point light values, and every property has a
 * setter so callers can replace any of them afterwards. The class holds no unmanaged resources,
 * yet it follows the standard Dispose pattern with a finalizer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Common;

namespace Legends.Environments
{
    public class DuskOrangeEnvironment : IEnvironment
    {    
        private Vector4 _ambientLighting;
        private DirectionalLight _directionalLighting;
        private PointLight _pointLighting;
        private SkyboxTypes _skyboxType;

        public DuskOrangeEnvironment()
        {
            this._ambientLighting = new Vector4(0.49f,0.38f,0.40f,1f);

            this._directionalLighting = new DirectionalLight();
            this._directionalLighting.Color = new Vector4(0.86f,0.53f,0.44f,1f);
            // The W component is 0, so the four-component vector carries only a direction.
            this._directionalLighting.Direction = new Vector4(4.0f,2.0f,-1.0f,0f);
            this._pointLighting = new PointLight();            
            this._pointLighting.Color = new Vector4(1.0f,0.75f,0.33f,1f);
            this._pointLighting.Position = new Vector4(0f,110f,-3f,0f);
            // This works out to a point factor of 0.05.
            this._pointLighting.PointFactor = 0.2f / 4f;

            this._skyboxType = SkyboxTypes.SkyboxDusk;
        }
        #region IEnvironment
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


        #endregion

        public SkyboxTypes SkyboxType
        {
            get
            {
                return _skyboxType;
            }
            set
            {
                _skyboxType = value;
            }
        }

        #region IDisposable
        /// <summary>
        /// SuppressFinalize stops the finalizer from running again after an explicit Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds nothing to release. Subclasses can override this, and all is false when the
        /// finalizer calls it.
        /// </summary>
        protected virtual void Dispose(bool all)
        {
            
        }

        ~DuskOrangeEnvironment()
        {
            Dispose(false);
        }        

        #endregion
    }
}
