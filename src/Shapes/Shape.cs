using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Environments;

namespace Legends.Shapes
{
    /// <summary>
    /// The base of every shape drawn in the scene. The constructor calls Create, which calls
    /// OnCreateDevice, which calls AnalyseShape, so a shape is ready (model loaded, bounding parts
    /// available) as soon as it is constructed.
    /// </summary>
    public class Shape
    {
        private Game _game;
        private IEnvironment _environment;
        private Matrix _worldMatrix = Matrix.Identity;
        private bool _visible = true;
        private float _desaturation;
        private float _opacity = 1.0f;
        private float _scaleModifier = 1.0f;

        /// <summary>
        /// The quad that the plane shapes draw, and its declaration.
        /// </summary>
        protected VertexBuffer buffer;
        protected VertexDeclaration vertexDecl;

        //*********************************************************************
        /// <summary>
        /// The shape constructor
        /// </summary>
        /// <param name="game">The game that the shape belongs to</param>
        public Shape(Game game)
        {
            _game = game;
            Create();
        }

        //*********************************************************************
        /// <summary>
        /// Gets the game
        /// </summary>
        protected Game GameInstance
        {
            get { return _game; }
        }

        /// <summary>
        /// Gets or sets the lighting environment
        /// </summary>
        public IEnvironment Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        /// <summary>
        /// Gets or sets the world matrix the shape is drawn with
        /// </summary>
        public Matrix WorldMatrix
        {
            get { return _worldMatrix; }
            set { _worldMatrix = value; }
        }

        /// <summary>
        /// Gets or sets whether the shape is drawn
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Gets or sets the desaturation
        /// </summary>
        public float Desaturation
        {
            get { return _desaturation; }
            set { _desaturation = value; }
        }

        /// <summary>
        /// Gets or sets the opacity
        /// </summary>
        public float Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }

        /// <summary>
        /// Gets or sets the scale that brings the shape's model to the game's size
        /// </summary>
        public float ScaleModifier
        {
            get { return _scaleModifier; }
            set { _scaleModifier = value; }
        }

        //*********************************************************************
        /// <summary>
        /// OnCreate method for assigning any newly created Non-Device components
        /// </summary>
        public virtual void Create()
        {
            OnCreateDevice();
        }

        //*********************************************************************
        /// <summary>
        /// Occurs when the game is re/created or device reset
        /// </summary>
        public virtual void OnCreateDevice()
        {
            AnalyseShape();
        }

        //*********************************************************************
        /// <summary>
        /// Analyse shape
        /// </summary>
        public virtual void AnalyseShape()
        {
        }

        //*********************************************************************
        /// <summary>
        /// Get the bounding parts
        /// </summary>
        /// <returns>An empty list: a plain shape has nothing to collide with</returns>
        public virtual BoundingPartList GetBoundingParts()
        {
            return new BoundingPartList();
        }

        //*********************************************************************
        /// <summary>
        /// Update this shape
        /// </summary>
        /// <param name="time">Current time</param>
        /// <param name="elapsedTime">Elapsed time between updates</param>
        public virtual void Update(TimeSpan time, TimeSpan elapsedTime)
        {
        }

        //*********************************************************************
        /// <summary>
        /// Render this shape
        /// </summary>
        public virtual void Render()
        {
        }

        //*********************************************************************
        /// <summary>
        /// A width x height quad in the XY plane with a corner at the origin, as two triangles
        /// (a triangle list of six VertexPositionColor vertices).
        /// </summary>
        protected VertexBuffer Plane(float width, float height)
        {
            VertexPositionColor[] vertices = new VertexPositionColor[]
            {
                new VertexPositionColor(new Vector3(0, 0, 0), Color.White),
                new VertexPositionColor(new Vector3(width, 0, 0), Color.White),
                new VertexPositionColor(new Vector3(width, height, 0), Color.White),
                new VertexPositionColor(new Vector3(0, 0, 0), Color.White),
                new VertexPositionColor(new Vector3(width, height, 0), Color.White),
                new VertexPositionColor(new Vector3(0, height, 0), Color.White)
            };
            VertexBuffer vertexBuffer = new VertexBuffer(GameInstance.GraphicsDevice,
                VertexPositionColor.SizeInBytes * vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);
            return vertexBuffer;
        }

        //*********************************************************************
        /// <summary>
        /// Frees the quad and its declaration
        /// </summary>
        public void Dispose()
        {
            if (buffer != null)
            {
                buffer.Dispose();
                buffer = null;
            }
            if (vertexDecl != null)
            {
                vertexDecl.Dispose();
                vertexDecl = null;
            }
        }
    }
}
