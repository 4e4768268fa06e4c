/*
 * Models one billboarded cloud sprite that fades in and out over a lifetime. Update advances an
 * age fraction from 0 to 1, turns it into opacity on a triangle curve and refreshes a bounding
 * sphere from position and scale. Render runs only while the age is below 1. It fetches the cloud
 * shape for the current type, gives it opacity and a billboard world matrix, draws through the
 * base class, then detaches it. Age and type can also be written into an XML dump.
 */
using System;
using System.Xml;

using Legends.Shapes;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Legends
{
    public class Cloud : SceneItem
    {
        /// <summary>
        /// Base age gained per second before the multipliers in Update. At 0.1 with full relevance,
        /// a whole life lasts about 6.25 seconds.
        /// </summary>
        private float _agePerSecond = 0.1f;
        private float _ageFraction;
        private float _moveSpeedPerSecond = 10.0f;
        private BoundingSphere _boundingSphere;
        private CloudTypes _cloudType;
        /// <summary>
        /// Feeds Lerp(4, 1, relevance) in Update: 1 leaves the age rate unchanged and 0 makes it
        /// four times faster.
        /// </summary>
        private float _relevance = 1.0f;

        public Cloud(Game game) : base(game, null)
        {
            // The quad is shifted by half a unit before scaling, so after the 40x scale the shift
            // is 20 units. The zero speed overrides the field default of 10, so new clouds stay
            // still until a caller sets a speed.
            _cloudType = CloudTypes.CloudMediumWhite256x256;
            this.InitialCenter = new Vector3(-0.5F, -0.5F, 0.0F);
            this.Scale = new Vector3(40, 40, 1.0F);
            this.MoveSpeedPerSecond = 0.0f;
        }

        public BoundingSphere BoundingSphere
        {
            set { _boundingSphere = value; }
            get { return _boundingSphere; }
        }

        /// <summary>
        ///  type of cloud texture shows
        /// </summary>
        public CloudTypes CloudType
        {
            get { return _cloudType; }
        }

        /// <summary>
        /// Current age as a fraction of 1.0
        /// </summary>
        public float AgeFraction
        {
            set { _ageFraction = value; }
            get { return _ageFraction; }
        }

        public float Relevance
        {
            set { _relevance = value; }
            get { return _relevance; }
        }

        /// <summary>
        /// Amount of age to give per second
        /// </summary>
        public float AgePerSecond
        {
            set { _agePerSecond = value; }
            get { return _agePerSecond; }
        }

        public float MoveSpeedPerSecond
        {
            set { _moveSpeedPerSecond = value; }
            get { return _moveSpeedPerSecond; }
        }

        /// <summary>
        /// Life is read from the age alone. Setting true restarts at age 0, setting false jumps to
        /// age 1, and the getter turns false once the age reaches 1.
        /// </summary>
        public bool IsAlive
        {
            set
            {
                if (value)
                    _ageFraction = 0;
                else
                    _ageFraction = 1;
            }

            get { return _ageFraction < 1; }
        }

        public void SetCloudType(CloudTypes cloudType)
        {
            _cloudType = cloudType;
        }

        /// <summary>
        /// Pausing freezes only ageing and opacity; the bounding sphere and the base update still
        /// run on every call.
        /// </summary>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            if (!Paused)
            {
                float opacity = 0;

                if (IsAlive)
                {
                    // age the cloud a little (quicker for early age than later).
                    float ageMultiplier = 1.0f;
                    // With AgePerSecond 0.1 and relevance 1, the first half of life gains 0.4 per
                    // second and takes 1.25 s, and the second half gains 0.1 per second and takes
                    // 5 s. With relevance 0 both rates are four times higher.
                    if (_ageFraction < 0.5F)
                        ageMultiplier = 4;

                    // the lower the relevance, the faster the cloud ages and gets replaced.
                    ageMultiplier *= MathHelper.Lerp(4, 1, _relevance);

                    _ageFraction += (float)elapsedTime.TotalSeconds * _agePerSecond * ageMultiplier;

                    // use a triangle curve starting at 0 at age 0, and rising to 1 (fully opaque)
                    // at half age, and then back down again.
                    float lowDownPlace = _ageFraction - 0.5F;
                    // At age 0.25 the opacity is 0.5. At age 0.75, lowDownPlace is 0.25 and the
                    // opacity is again 0.5.
                    if (lowDownPlace < 0)
                    {
                        opacity = _ageFraction * 2.0f;
                    }
                    else
                    {
                        opacity = 1.0f - (lowDownPlace * 2.0f);
                    }

                    // The last step can push the age past 1, which makes the opacity negative. A
                    // value written through AgeFraction can also fall outside 0..1, so the opacity
                    // is clamped.
                    if (opacity < 0)
                        opacity = 0;
                    else if (opacity > 1)
                        opacity = 1;
                }

                this.Opacity = opacity;
            }

            // The radius is half the larger of the X and Y scales, so 20 for the default 40x40
            // scale. Z is ignored.
            _boundingSphere =
                new BoundingSphere(this.Position, System.Math.Max(this.Scale.X, this.Scale.Y) / 2.0F);

            base.Update(time, elapsedTime);
        }

        public override Shapes.Shape GetShape()
        {
            return LegendsGame.ShapeFactory.GetCloudShape(_cloudType);
        }

        /// <summary>
        /// Draw a cloud.
        /// </summary>
        public override void Render()
        {
            if (IsAlive)
            {
                // The shape comes from the factory by cloud type, so environment, opacity and
                // matrix are set again on every draw.
                CloudShape cloudShape = (CloudShape)this.GetShape();
                if (cloudShape != null)
                {
                    cloudShape.Environment = this.Environment;
                    cloudShape.Opacity = this.Opacity;

                    this.Shape = cloudShape;

                    CameraStyle cameraStyle = LegendsGame.PlayerManager.RenderCamera.CameraStyle;

                    // In padlock style the quad fully faces the camera using the camera's up
                    // vector. Otherwise it may only turn about the world X axis, with an extra 90
                    // degree Z rotation before scaling.
                    if (cameraStyle == CameraStyle.Padlock)
                    {
                        this.Shape.WorldMatrix =
                            Matrix.CreateTranslation(InitialCenter) *
                            Matrix.CreateScale(Scale) *
                            Matrix.CreateBillboard(Position, LegendsGame.PlayerManager.RenderCamera.Position,
                                LegendsGame.PlayerManager.RenderCamera.Up, LegendsGame.PlayerManager.RenderCamera.View.Forward);
                    }
                    else
                    {
                        this.Shape.WorldMatrix =
                            Matrix.CreateTranslation(InitialCenter) * Matrix.CreateRotationZ(MathHelper.ToRadians(90)) * // cloud shape center
                            Matrix.CreateScale(Scale) *
                            Matrix.CreateConstrainedBillboard(Position, LegendsGame.PlayerManager.RenderCamera.Position,
                                Vector3.Right, LegendsGame.PlayerManager.RenderCamera.View.Forward, null);
                    }
                }

                base.Render();

                // The shape is detached after drawing, so the cloud holds it only during this
                // call.
                this.Shape = null;

                if(LegendsGame.Settings.DrawBoundingSpheres && LegendsGame.BoundingSphereRenderer != null)
                {
                    Color color = Color.Crimson;
                    LegendsGame.BoundingSphereRenderer.Draw(_boundingSphere, color);
                }
            }
        }

        public override void PopulateDumpXMLInner(XmlElement element)
        {
            base.PopulateDumpXMLInner(element);

            // These attributes are appended after the base class has filled the element. The cloud
            // type is written as its enum name.
            XmlAttribute attr = element.OwnerDocument.CreateAttribute("AgeFraction");
            attr.Value = string.Format("{0}", _ageFraction);
            element.Attributes.Append(attr);

            attr = element.OwnerDocument.CreateAttribute("CloudType");
            attr.Value = string.Format("{0}", _cloudType);
            element.Attributes.Append(attr);
        }
    }
}
