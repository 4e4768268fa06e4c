/*
 * A scene item with a normalized lifetime. While used and not paused, Age climbs by AgePerSecond
 * each second. At 1 the particle retires, and once IsRetirementOver agrees it is killed and marked
 * unused. Resetting Age to 0 after it has reached 1 raises OnParticleReborn, which lets owners
 * reuse the object.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Shapes;
using Legends.Common;
using System.Xml;

namespace Legends
{
    public class Particle : SceneItem
    {
        public Particle(Game game) : base(game)
        {
        }
        public Particle(Game game, Shape shape, Vector3 initialPosition)
            : base(game, shape, initialPosition)
        {
        }
        private float _age = 0;
        /// <summary>
        /// The default rate of 0.25 gives a lifetime of 4 seconds from age 0 to 1.
        /// </summary>
        private float _agePerSecond = 0.25f;
        private bool _used = true;
        private bool _isRetiring = false;
        public bool Used
        {
            get { return _used; }
            set { _used = value; }
        }
        public float Age
        {
            get { return _age; }
            set 
            { 
                float oldAge = _age;
                _age = value;
                // Only a reset to exactly 0 from an age of 1 or more counts as a rebirth; other
                // writes raise nothing.
                if (value == 0 && oldAge >= 1)
                {
                    if (OnParticleReborn!=null)
                    {
                        OnParticleReborn(this, new ParticleEventArgs(this));
                    }
                }
            }
        }
        public float AgePerSecond
        {
            get { return _agePerSecond; }
            set { _agePerSecond = value; }
        }
        public bool IsRetiring
        {
            get { return _isRetiring; }
            set { _isRetiring = value; }
        }
        public event ParticleRebornEventDelegate OnParticleReborn;
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Example: age 0.99, rate 0.25 and a 0.05 s frame give 1.0025, so Retire runs; with
            // the default IsRetirementOver, the next Update kills it.
            if (!Paused && _used == true)
            {
                _age = _age + _agePerSecond * (float)elapsedTime.TotalSeconds;
                if (IsRetiring == true)
                {
                    if (IsRetirementOver() == true)
                    {
                        Kill();
                    }
                }
                else if (_age >= 1.0f)
                {
                    Retire();
                }
            }
            // Orientation and the base update run even for unused or paused particles.
            OrientationMatrix = CalcOrientationMatrix();

            // Call base class to update Position based on velocity
            base.Update(time, elapsedTime);
        }
        /// <summary>
        /// Returning true ends retirement on the first Update after Retire; an override can keep
        /// the particle alive longer.
        /// </summary>
        public virtual bool IsRetirementOver()
        {
            return true;
        }
        public virtual void SetRotationalCenter(Vector3 center)
        {
            RotationalCenter = center;
        }
        /// <summary>
        /// Leaves age at 1, so a later Age = 0 raises OnParticleReborn.
        /// </summary>
        public override void Kill(IEntity killer)
        {            
            _used = false;
            _age = 1;
            IsRetiring = false;
            base.Kill(killer);
        }
        public override void Kill()
        {
            Kill(null);
        }
        public void Retire()
        {
            IsRetiring = true;
            RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderOnlyChildrenAndUpdateAll;
        }
        public override void PopulateDumpXMLInner(XmlElement element)
        {
            base.PopulateDumpXMLInner(element);

            XmlAttribute attribute = element.OwnerDocument.CreateAttribute("Used");
            attribute.Value = String.Format("{0}", _used);
            element.Attributes.Append(attribute);
            attribute = element.OwnerDocument.CreateAttribute("Age");
            attribute.Value = String.Format("{0:F}", _age);
            element.Attributes.Append(attribute);
        }
    }
}
