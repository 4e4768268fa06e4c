/*
 * Draws a cloud as a single textured plane, alpha blended over the scene, using the texture of its
 * cloud type. The constructor loads one texture for each non-None name in Constants.CloudTypeNames
 * into a dictionary keyed by that name. Create fetches the shared cloud effect, and OnCreateDevice
 * loads its shader and builds the plane. Render binds the plane, the texture for the current
 * CloudType and the environment lighting, then draws. A cloud whose type is None builds no plane
 * and draws nothing beyond the base render.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Effects;

namespace Legends.Shapes
{
    /// <summary>
    /// A cloud shape is a single textured plane, with one texture for each cloud type.
    /// </summary>
    public class CloudShape : Shape
    {
        #region Fields
        /// <summary>
        /// Keyed by cloud type name, the same string that CloudType.ToString() yields in Render, so
        /// every type that is drawn needs an entry here.
        /// </summary>
        Dictionary<string, Texture2D> _textures;
        /// <summary>
        /// Static, so every cloud shares one effect; each Create call reassigns it from the factory
        /// and each OnCreateDevice reloads its shader.
        /// </summary>
        static CloudFx _fx;
        CloudTypes _cloudType;
        Color material;

        #endregion

        #region Constructors

        public CloudShape(Game game)
            : this(game, CloudTypes.CloudMediumWhite256x256)
        {
        }

        #endregion

        #region Public properties
        /// <summary>
        /// The setter only stores the value, and the plane is built only in OnCreateDevice, so
        /// switching away from None later does not build a plane by itself.
        /// </summary>
        public CloudTypes CloudType
        {
            get { return _cloudType; }
            set { _cloudType = value; }
        }

        Color[] boundingSphereColours = { Color.Black };
        string[] boundingSphereNames = { "Cloud" };
        Vector4[][] boundingSpherePieces = { new Vector4[] { new Vector4(0.5f, 0.5f, 0.5f, 1f) } };

        #endregion

        #region Public methods
        public CloudShape(Game game, CloudTypes cloudType)
            : base(game)
        {
            _cloudType = cloudType;
            _textures = new Dictionary<string, Texture2D>();
            // Load the textures
            foreach (string cloudTypeName in Constants.CloudTypeNames)
            {
                // None has no texture file, so it gets no entry; Render draws nothing for a None
                // cloud.
                if (cloudTypeName != CloudTypes.None.ToString())
                {
                    // With the format below, a cloud type name N loads the asset
                    // Content/Textures/N through the shared content manager.
                    _textures[cloudTypeName] = LegendsGame.ContentManager.Load<Texture2D>(string.Format(textureFileNameFormat, cloudTypeName));
                }
            }
            base.Create();
        }

        public override void Create()
        {
            _fx = Legends.Effects.FxFactory.Instance.GetCloudFx();
            base.Create();
        }

        public override void OnCreateDevice()
        {
            _fx.LoadEffect(@"Content/Shaders/cloud");
            // A None cloud gets no vertex buffer and no vertex declaration.
            if (_cloudType != CloudTypes.None)
            {
                CreateShape();
            }
            base.OnCreateDevice();
        }

        public override BoundingPartList GetBoundingParts()
        {
            return base.GetBoundingParts();
        }

        public void CreateShape()
        {
            // A 1x1 plane drawn as two triangles in Render; an earlier call's plane is freed first.
            Dispose();
            buffer = Plane(1, 1);
            material = colourWhite;
            // The declaration matches VertexPositionColor, which is also the stride used when
            // Render binds the buffer.
            vertexDecl = new VertexDeclaration(GameInstance.GraphicsDevice,
                VertexPositionColor.VertexElements);
        }

        public override void Render()
        {
            base.Render();
            if (_cloudType == CloudTypes.None)
                return;

            // By default these should be the states that we want
            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            // Clouds are depth tested but do not write depth, so one transparent cloud does not
            // hide clouds drawn after it, and blending mixes by source alpha.
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GameInstance.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GameInstance.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            // With culling off, the plane shows from either side.
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.None;

            // Share vertex buffer etc
            GameInstance.GraphicsDevice.VertexDeclaration = vertexDecl;
            GameInstance.GraphicsDevice.Vertices[0].SetSource(buffer, 0, VertexPositionColor.SizeInBytes);
            _fx.Effect.Begin();
            _fx.Effect.Techniques[0].Passes[0].Begin();
            // Multiplied in XNA row-vector order: the shape's world matrix first, then the render
            // camera's view and projection.
            _fx.WorldViewProjectionParam.SetValue(WorldMatrix * LegendsGame.PlayerManager.RenderCamera.View *
                LegendsGame.PlayerManager.RenderCamera.Projection);
            _fx.OpacityParam.SetValue(Opacity);
            // Throws if the type's name has no texture entry; None never reaches this line because
            // of the early return above.
            _fx.Tex0Param.SetValue(_textures[_cloudType.ToString()]);
            _fx.AmbientParam.SetValue(Environment.AmbientLighting);
            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);
            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            // The parameters were set after the pass began, so they must be committed before
            // drawing.
            _fx.Effect.CommitChanges();
            // Two triangles starting at vertex 0, so six vertices of the plane's triangle list.
            GameInstance.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
            _fx.Effect.Techniques[0].Passes[0].End();
            _fx.Effect.End();
        }

        #endregion

        static Color colourWhite = Color.White;

        static string textureFileNameFormat = @"Content/Textures/{0}";
    }
}
