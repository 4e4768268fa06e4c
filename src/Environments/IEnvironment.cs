/*
 * Disposable lighting setup: ambient color as a Vector4, one directional light, one point light
 * and the skybox type to draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Legends.Environments
{
    public interface IEnvironment : IDisposable
    {
        Vector4 AmbientLighting { get; set; }
        DirectionalLight DirectionalLighting { get; set; }
        PointLight PointLighting { get; set; }
        SkyboxTypes SkyboxType { get; set; }
    }
}
