/*
 * Models a scene-graph node that is itself a list of child nodes and carries a position,
 * orientation, health, and an optional shape and bounding parts. Update and Render walk the tree
 * recursively, each gated by the RenderUpdateBehavior flags. During Update an item moves itself by
 * velocity and optional gravity, builds its world matrix from OrientationMatrix and Position, and
 * passes that matrix to its shape and bounding parts. It then updates its children and drops those
 * flagged Delete. Add links a child to its parent, the tree's root and the current environment,
 * and assigning Environment pushes it down the whole subtree. Damage and kill calls lower Health
 * and raise OnSceneItemDies, and PopulateDumpXML writes the tree as nested XML elements.
 */
namespace Legends
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Legends.Environments;
    using Legends.Shapes;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    #endregion

    /// <summary>
    /// Add hides List.Add with new, so adding through a List&lt;SceneItem&gt; or IList reference
    /// skips setting Parent, Root and Environment.
    /// </summary>
    public class SceneItem : List<SceneItem>, IDisposable
    {
        #region Delegates and Events

        /// <summary>
        /// The Environment setter raises this on every assignment, even of the same value, before
        /// it pushes the value to the children.
        /// </summary>
        public event EventHandler<EventArgs> EnvironmentChange;

        #endregion

        private Legends.Environments.IEnvironment _environment;

        private float _desaturation;

        private bool _isAffectedByGravity;

        private string _name;

        /// <summary>
        /// Measured in units per second; UpdatePosition scales it by the elapsed seconds.
        /// </summary>
        private Vector3 _velocity = Vector3.Zero;

        public Vector3 Velocity
        {
            get { return this._velocity; }
            set { this._velocity = value; }
        }

        /// <summary>
        /// Added to Velocity as a constant extra term when IsAffectedByGravity is set. It is not
        /// accumulated, so the fall speed stays at one unit per second.
        /// </summary>
        private Vector3 _gravity = Vector3.Down * 1.0f;

        /// <summary>
        /// Starts at 1.0, and TakeDamage and Kill bring it down to 0. TakeDamage and TryTakeDamage
        /// treat an item at 0 or below as already dead.
        /// </summary>
        private float _health = 1.0f;

        private float _opacity = 1.0f;

        /// <summary>
        /// Update reads this but never computes it. Subclasses or callers assign it, for example
        /// BaseParticleSystem from CalcOrientationMatrix.
        /// </summary>
        private Matrix _orientationMatrix;

        private bool _paused;

        private bool _stopped;

        /// <summary>
        /// Update and Render test single flags of this value with a bitwise AND, so self update,
        /// child update, self render and child render can each be switched off on their own.
        /// </summary>
        private SceneItemRenderUpdateBehavior _renderUpdateBehavior =
            SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll;

        private Matrix _worldMatrix;

        #region Fields

        /// <summary>
        /// Together with InitialRotation, RotationalCenter, Scale and Rotation, this feeds
        /// CalcOrientationMatrix. The two initial values are applied before the others.
        /// </summary>
        public Vector3 InitialCenter = Vector3.Zero;

        /// <summary>
        /// Setting this to true makes the parent drop the item after its next child-update pass.
        /// </summary>
        public bool Delete;

        public Vector3 InitialRotation = Vector3.Zero;

        public Vector3 Rotation = Vector3.Zero;

        public Vector3 RotationalCenter = Vector3.Zero;

        public Vector3 Scale = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Set by Add; an item that was never added to another keeps null here.
        /// </summary>
        public SceneItem Parent;

        public Vector3 Position;

        public float Radius;

        /// <summary>
        /// Add sets this to the top of the tree: the parent's Root, or the parent itself when the
        /// parent has no Root. The top item's own Root stays null.
        /// </summary>
        protected SceneItem Root;

        public Shape Shape;

        #endregion

        private SpriteBatch batch;

        private Game game;

        private BoundingPartList _boundingParts;

        #region Constructors and Destructors

        /// <summary>
        /// The SpriteBatch is created only when a game is given. Without one, GameInstance and
        /// spriteBatch stay null, and OnCreateDevice cannot fill them because it needs the game
        /// too.
        /// </summary>
        public SceneItem(Game game)
        {
            this.game = game;
            if (game != null)
            {
                this.batch = new SpriteBatch(this.GameInstance.GraphicsDevice);
            }
        }

        public SceneItem(Game game, Shape shape, Vector3 initialPosition)
        {
            this.Shape = shape;
            // GetShape is virtual and runs before any derived constructor body. Its shape is used
            // only for its bounding parts and is not stored in Shape.
            if (this.Shape == null)
            {
                var tempShape = this.GetShape();
                if (tempShape != null)
                {
                    this._boundingParts = tempShape.GetBoundingParts();
                }
            }
            else
            {
                // No environment has been assigned yet during construction, so the shape receives
                // null here; the Environment setter forwards a real value later.
                this.Shape.Environment = this.Environment;
                this._boundingParts = this.Shape.GetBoundingParts();
            }

            this.Position = initialPosition;
            this.game = game;
            if (game != null)
            {
                this.batch = new SpriteBatch(this.GameInstance.GraphicsDevice);
            }
        }

        /// <summary>
        /// Works like the positioned constructor but leaves Position at its default zero vector.
        /// </summary>
        public SceneItem(Game game, Shape shape)
        {
            this.Shape = shape;
            if (this.Shape == null)
            {
                var tempShape = this.GetShape();
                if (tempShape != null)
                {
                    this._boundingParts = tempShape.GetBoundingParts();
                }
            }
            else
            {
                this.Shape.Environment = this.Environment;
                this._boundingParts = this.Shape.GetBoundingParts();
            }

            this.game = game;
            if (game != null)
            {
                this.batch = new SpriteBatch(this.GameInstance.GraphicsDevice);
            }
        }

        public SceneItem(Game game, Vector3 initialPosition)
        {
            // Shape stays null here, and bounding parts come only from an overriding GetShape.
            var tempShape = this.GetShape();
            if (tempShape != null)
            {
                this._boundingParts = tempShape.GetBoundingParts();
            }

            this.Position = initialPosition;
            this.game = game;
            if (game != null)
            {
                this.batch = new SpriteBatch(this.GameInstance.GraphicsDevice);
            }
        }

        public Legends.Environments.IEnvironment Environment
        {
            get
            {
                return this._environment;
            }

            // Propagation is recursive: each child's setter forwards the value to its own shape,
            // raises its own event and moves on into its children.
            set
            {
                this._environment = value;

                if (this.Shape != null)
                {
                    this.Shape.Environment = this._environment;
                }

                var changeHandler = this.EnvironmentChange;
                if (changeHandler != null)
                {
                    changeHandler(this, EventArgs.Empty);
                }

                for (int i = 0; i < this.Count; i++)
                {
                    var childItem = this[i];

                    childItem.Environment = this._environment;
                }
            }
        }

        #endregion

        public bool Paused
        {
            get
            {
                return this._paused;
            }
            set
            {
                this._paused = value;
            }
        }

        public bool Stopped
        {
            get
            {
                return this._stopped;
            }
            set
            {
                this._stopped = value;
            }
        }

        public Matrix OrientationMatrix
        {
            get
            {
                return this._orientationMatrix;
            }
            set
            {
                this._orientationMatrix = value;
            }
        }

        public Matrix WorldMatrix
        {
            get
            {
                return this._worldMatrix;
            }
            set
            {
                this._worldMatrix = value;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public float Health
        {
            get
            {
                return this._health;
            }
            set
            {
                this._health = value;
            }
        }

        public bool IsAffectedByGravity
        {
            get
            {
                return this._isAffectedByGravity;
            }
            set
            {
                this._isAffectedByGravity = value;
            }
        }

        protected Game GameInstance
        {
            get
            {
                return this.game;
            }
        }

        protected SpriteBatch spriteBatch
        {
            get
            {
                return this.batch;
            }
        }

        public BoundingPartList BoundingParts
        {
            get
            {
                return this._boundingParts;
            }
        }

        public float Desaturation
        {
            get
            {
                return this._desaturation;
            }
            set
            {
                this._desaturation = value;
            }
        }

        public float Opacity
        {
            get
            {
                return this._opacity;
            }
            set
            {
                this._opacity = value;
            }
        }

        public SceneItemRenderUpdateBehavior RenderUpdateBehavior
        {
            get
            {
                return this._renderUpdateBehavior;
            }

            set
            {
                this._renderUpdateBehavior = value;
            }
        }

        #region Event Handling

        public event SceneItemDiesEventDelegate OnSceneItemDies;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null in the base. An override lets a constructor that gets no shape still obtain
        /// bounding parts.
        /// </summary>
        public virtual Shape GetShape()
        {
            return null;
        }

        public virtual void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Root example: adding B to top item A sets B.Root to A. Adding C to B then copies B.Root,
        /// so C.Root is also A.
        /// </summary>
        public new void Add(SceneItem childItem)
        {
            childItem.Parent = this;
            childItem.Environment = this.Environment;
            if (this.Root == null)
            {
                childItem.Root = this;
            }
            else
            {
                childItem.Root = this.Root;
            }

            base.Add(childItem);
        }

        /// <summary>
        /// Order matters here. Position is integrated first, then the world matrix is built as
        /// OrientationMatrix times a translation by the new Position, and that matrix reaches the
        /// bounding parts and the shape before the shape updates.
        /// </summary>
        public virtual void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            if ((this._renderUpdateBehavior & SceneItemRenderUpdateBehavior.UpdateSelf)
                == SceneItemRenderUpdateBehavior.UpdateSelf)
            {
                if (!this.Paused)
                {
                    this.UpdatePosition(time, elapsedTime);
                }

                // Rebuilt even while paused, so a paused item still follows changes to
                // OrientationMatrix or Position made elsewhere.
                this._worldMatrix = this._orientationMatrix *
                                    Matrix.CreateTranslation(this.Position);

                if (this._boundingParts != null)
                {
                    this._boundingParts.Transform(this._worldMatrix,
                        !LegendsGame.Settings.DrawBoundingSpheres);
                }

                if (this.Shape != null)
                {
                    this.Shape.WorldMatrix = this._worldMatrix;
                    if (!this.Paused)
                    {
                        this.Shape.Update(time, elapsedTime);
                    }
                }

                // Bounding parts are transformed a second time after the shape update, this time
                // only when the list is non-empty.
                if (this._boundingParts != null && this._boundingParts.Count > 0)
                {
                    this._boundingParts.Transform(this._worldMatrix,
                        !LegendsGame.Settings.DrawBoundingSpheres);
                }
            }

            if ((this._renderUpdateBehavior & SceneItemRenderUpdateBehavior.UpdateChildren)
                == SceneItemRenderUpdateBehavior.UpdateChildren)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    var childItem = this[i];
                    childItem.Update(time, elapsedTime);
                }

                // Deleted children are removed after the loop rather than inside it, so no index
                // shifts while children are still being updated.
                this.RemoveAll(IsDeleted);
            }
        }

        /// <summary>
        /// Example: Velocity (2, 0, 0) with gravity on and 0.5 s elapsed gives (2, -1, 0) times
        /// 0.5, so Position moves by (1, -0.5, 0).
        /// </summary>
        public void UpdatePosition(TimeSpan time, TimeSpan elapsedTime)
        {
            Vector3 Velo;
            if (this._isAffectedByGravity)
            {
                Velo = this.Velocity + this._gravity;
            }
            else
            {
                Velo = this.Velocity;
            }

            this.Position += Vector3.Multiply(Velo, (float)elapsedTime.TotalSeconds);
        }

        /// <summary>
        /// XNA multiplies row vectors, so the factors apply left to right. The order is: move by
        /// InitialCenter, rotate by InitialRotation around Y, X then Z, move by minus
        /// RotationalCenter, scale, then rotate by Rotation around Y, X then Z.
        /// </summary>
        public virtual Matrix CalcOrientationMatrix()
        {
            return Matrix.CreateTranslation(this.InitialCenter) *
                                 Matrix.CreateRotationY(this.InitialRotation.Y) *
                                 Matrix.CreateRotationX(this.InitialRotation.X) *
                                 Matrix.CreateRotationZ(this.InitialRotation.Z) *
                                 Matrix.CreateTranslation(-this.RotationalCenter) *
                                 Matrix.CreateScale(this.Scale) *
                                 Matrix.CreateRotationY(this.Rotation.Y) *
                                 Matrix.CreateRotationX(this.Rotation.X) *
                                 Matrix.CreateRotationZ(this.Rotation.Z);
        }

        /// <summary>
        /// Takes the matrix's Backward direction, normalises it and scales it to the given length.
        /// Example: for the identity matrix Backward is (0, 0, 1), so a distance of 5 gives (0, 0,
        /// 5).
        /// </summary>
        public virtual Vector3 CalcOrientedVelocity(Matrix orientationMatrix, float distance)
        {
            Vector3 velocity = orientationMatrix.Backward;
            velocity.Normalize();
            return Vector3.Multiply(velocity, distance);
        }

        private static bool IsDeleted(SceneItem item)
        {
            return item.Delete;
        }

        /// <summary>
        /// Desaturation and Opacity are copied to the shape after it renders, so anything its
        /// Render reads from them still holds the values from the previous call.
        /// </summary>
        public virtual void Render()
        {
            if ((this._renderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderSelf)
                == SceneItemRenderUpdateBehavior.RenderSelf)
            {
                if (this.Shape != null)
                {
                    if (this.Shape.Visible)
                    {
                        this.Shape.Render();
                        this.Shape.Desaturation = this._desaturation;
                        this.Shape.Opacity = this._opacity;
                    }
                }

                // Bounding spheres are drawn only when the debug setting is on, a renderer exists
                // and this item has bounding parts. RenderBoundingParts relies on the last two of
                // these.
                if (LegendsGame.Settings.DrawBoundingSpheres && LegendsGame.BoundingSphereRenderer != null &&
                    this._boundingParts != null)
                {
                    this.RenderBoundingParts();
                }
            }

            if ((this._renderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderChildren)
                == SceneItemRenderUpdateBehavior.RenderChildren)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    var childItem = this[i];
                    childItem.Render();
                }
            }
        }

        /// <summary>
        /// Spheres with zero radius are skipped. The proximity sphere uses the part colour with
        /// alpha 63 out of 255, so it draws faintly, while each individual sphere uses the full
        /// part colour.
        /// </summary>
        public void RenderBoundingParts()
        {
            for (int index = 0; index < this._boundingParts.Count; index++)
            {
                BoundingPart part = this._boundingParts[index];
                BoundingSphere proximitySphereTransformed = part.ProximitySphereTransformed;
                Color overallColour;

                // Draw the part's overall sphere
                if (proximitySphereTransformed.Radius > 0)
                {
                    overallColour = new Color(part.Colour.R, part.Colour.G, part.Colour.B, 63);
                    LegendsGame.BoundingSphereRenderer.Draw(proximitySphereTransformed, overallColour);
                }

                // Draw all the individual spheres
                for (int sphereIndex = 0;
                     sphereIndex < part.BoundingSpheresTransformed.Count;
                     sphereIndex++)
                {
                    BoundingSphere
                        boundingSphereTransformed = part.BoundingSpheresTransformed[sphereIndex];
                    if (boundingSphereTransformed.Radius > 0)
                    {
                        LegendsGame.BoundingSphereRenderer.Draw(boundingSphereTransformed, part.Colour);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when either item is null, has no bounding parts or is invulnerable. Only
        /// when all of these pass are the two bounding part lists tested for intersection.
        /// </summary>
        public static bool IsEntityCollision(IEntity item1, IEntity item2)
        {
            return item1 != null && item1.BoundingParts != null && !item1.IsInvulnerable &&
                   item2 != null && item2.BoundingParts != null && !item2.IsInvulnerable &&
                   item1.BoundingParts.Intersects(item2.BoundingParts);
        }

        public virtual void Kill()
        {
            this.Kill(null);
        }

        /// <summary>
        /// Unlike TakeDamage, this raises the death event even when Health is already 0, so
        /// repeated calls raise it again.
        /// </summary>
        public virtual void Kill(IEntity killer)
        {
            this._health = 0;
            this.HandleSceneItemDies(killer);
        }

        /// <summary>
        /// Takes some damage without actually damaging
        /// </summary>
        /// <returns>True if will have zero health</returns>
        public virtual bool TryTakeDamage(float damage, IEntity attacker)
        {
            bool willKillEntity = false;

            // Example: Health 1.0 and damage 0.4 leaves 0.6 and returns false, while damage 1.0
            // reaches exactly 0 and returns true. An item already at 0 or below returns false.
            if (this._health > 0)
            {
                float newHealth = this._health - damage;

                willKillEntity = newHealth <= 0.0f;
            }

            return willKillEntity;
        }

        /// <summary>
        /// Only an item with positive Health is affected, so the death event fires once: Health is
        /// clamped to 0 on the hit that crosses zero, and later hits are ignored. Example: Health
        /// 0.3 and damage 0.5 gives -0.2, which is stored as 0.
        /// </summary>
        public virtual void TakeDamage(float damage, IEntity attacker, bool allowSound)
        {
            if (this._health > 0)
            {
                this._health -= damage;

                if (this._health <= 0.0f)
                {
                    this._health = 0;

                    if (attacker != null)
                    {
                        this.HandleSceneItemDies(attacker);
                    }
                    else
                    {
                        this.HandleSceneItemDies(null);
                    }
                }
            }
        }

        protected virtual void HandleSceneItemDies(IEntity killer)
        {
            // The event is copied to a local first, so a handler removed between the check and the
            // call cannot cause a null invocation.
            var eventDelegate = this.OnSceneItemDies;

            if (eventDelegate != null)
            {
                eventDelegate(this, new SceneItemEventArgs(this, killer));
            }
        }

        /// <summary>
        /// Recreates the SpriteBatch for the current graphics device, then recurses into the shape
        /// and the children. GameInstance must be non-null or this throws.
        /// </summary>
        public virtual void OnCreateDevice()
        {
            this.batch = new SpriteBatch(this.GameInstance.GraphicsDevice);

            if (this.Shape != null)
            {
                this.Shape.OnCreateDevice();
            }

            for (int i = 0; i < this.Count; i++)
            {
                var childItem = this[i];

                childItem.OnCreateDevice();
            }
        }

        /// <summary>
        /// The base only forwards the call down the tree; overrides add their own behaviour.
        /// </summary>
        public virtual void Silence()
        {
            for (int i = 0; i < this.Count; i++)
            {
                var childItem = this[i];

                childItem.Silence();
            }
        }

        /// <summary>
        /// With all set to true, the shape and every non-null child are disposed recursively. The
        /// SpriteBatch is released in either case, including when the finalizer calls this.
        /// </summary>
        protected virtual void Dispose(bool all)
        {
            if (all)
            {
                if (this.Shape != null)
                {
                    this.Shape.Dispose();
                    this.Shape = null;
                }

                for (int i = 0; i < this.Count; i++)
                {
                    var childItem = this[i];
                    if (childItem != null)
                    {
                        childItem.Dispose();
                    }
                }
            }

            if (this.batch != null)
            {
                this.batch.Dispose();
                this.batch = null;
            }
        }

        ~SceneItem()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Numbers use the {0:F} format, which is fixed-point with the current culture's default
        /// number of decimals, so 3.14159 becomes 3.14 under en-US. Name is written only when it is
        /// set, while position X, Y and Z are always written.
        /// </summary>
        public virtual void PopulateDumpXMLInner(XmlElement element)
        {
            XmlAttribute attribute;

            if (this._name != null)
            {
                attribute = element.OwnerDocument.CreateAttribute("Name");
                attribute.Value = this._name;
                element.Attributes.Append(attribute);
            }

            attribute = element.OwnerDocument.CreateAttribute("X");
            attribute.Value = string.Format("{0:F}", this.Position.X);
            element.Attributes.Append(attribute);
            attribute = element.OwnerDocument.CreateAttribute("Y");
            attribute.Value = string.Format("{0:F}", this.Position.Y);
            element.Attributes.Append(attribute);
            attribute = element.OwnerDocument.CreateAttribute("Z");
            attribute.Value = string.Format("{0:F}", this.Position.Z);
            element.Attributes.Append(attribute);

            // Each part becomes a Part element. It holds a ProximitySphereTransformed element with
            // centre and radius, then a BoundingSpheres element with one BoundingSphereTransformed
            // element per sphere.
            if (this.BoundingParts != null)
            {
                var boundingPartsElement = element.OwnerDocument.CreateElement("BoundingParts");
                element.AppendChild(boundingPartsElement);

                for (int i = 0; i < this.BoundingParts.Count; i++)
                {
                    var part = this.BoundingParts[i];

                    var partElement = element.OwnerDocument.CreateElement("Part");
                    boundingPartsElement.AppendChild(partElement);

                    attribute = element.OwnerDocument.CreateAttribute("Name");
                    attribute.Value = part.Name;
                    partElement.Attributes.Append(attribute);

                    var proximityElement = element.OwnerDocument.CreateElement("ProximitySphereTransformed");
                    partElement.AppendChild(proximityElement);

                    // ProximitySphereTransformed

                    attribute = element.OwnerDocument.CreateAttribute("X");
                    attribute.Value = string.Format("{0:F}", part.ProximitySphereTransformed.Center.X);
                    proximityElement.Attributes.Append(attribute);
                    attribute = element.OwnerDocument.CreateAttribute("Y");
                    attribute.Value = string.Format("{0:F}", part.ProximitySphereTransformed.Center.Y);
                    proximityElement.Attributes.Append(attribute);
                    attribute = element.OwnerDocument.CreateAttribute("Z");
                    attribute.Value = string.Format("{0:F}", part.ProximitySphereTransformed.Center.Z);
                    proximityElement.Attributes.Append(attribute);

                    attribute = element.OwnerDocument.CreateAttribute("Radius");
                    attribute.Value = string.Format("{0:F}", part.ProximitySphereTransformed.Radius);
                    proximityElement.Attributes.Append(attribute);

                    var boundingSpheresElement = element.OwnerDocument.CreateElement("BoundingSpheres");
                    partElement.AppendChild(boundingSpheresElement);

                    for (int x = 0; x < part.BoundingSpheresTransformed.Count; x++)
                    {
                        var boundingSphere = part.BoundingSpheresTransformed[x];

                        var boundingSphereElement =
                            element.OwnerDocument.CreateElement("BoundingSphereTransformed");

                        boundingSpheresElement.AppendChild(boundingSphereElement);

                        attribute = element.OwnerDocument.CreateAttribute("X");
                        attribute.Value = string.Format("{0:F}", boundingSphere.Center.X);
                        boundingSphereElement.Attributes.Append(attribute);
                        attribute = element.OwnerDocument.CreateAttribute("Y");
                        attribute.Value = string.Format("{0:F}", boundingSphere.Center.Y);
                        boundingSphereElement.Attributes.Append(attribute);
                        attribute = element.OwnerDocument.CreateAttribute("Z");
                        attribute.Value = string.Format("{0:F}", boundingSphere.Center.Z);
                        boundingSphereElement.Attributes.Append(attribute);
                        attribute = element.OwnerDocument.CreateAttribute("Radius");
                        attribute.Value = string.Format("{0:F}", boundingSphere.Radius);
                        boundingSphereElement.Attributes.Append(attribute);
                    }
                }
            }
        }

        /// <summary>
        /// The element is named after the runtime type, so a SmokeParticleSystem shows up as an
        /// element called SmokeParticleSystem. Children nest inside it, which gives an XML tree
        /// with the same shape as the scene graph.
        /// </summary>
        public void PopulateDumpXML(XmlElement element)
        {
            string itemName = this.GetType().Name;
            var newElement = element.OwnerDocument.CreateElement(itemName);
            element.AppendChild(newElement);

            this.PopulateDumpXMLInner(newElement);

            for (int i = 0; i < this.Count; i++)
            {
                var childItem = this[i];
                childItem.PopulateDumpXML(newElement);
            }
        }
    }
}
