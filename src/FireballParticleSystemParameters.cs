/*
 * A plain set of fireball emitter settings with defaults: the same kinds of values
 * FireballParticleSystem exposes, plus MaxParticles. Nothing in this class applies them to an
 * emitter. Several defaults differ from the emitter's own, for example a minimum age rate of 0.2
 * against 0.1 and a speed range of 0.9–1.5 against 0.01–0.5.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    public class FireballParticleSystemParameters
    {
        /// <summary>
        /// The default colour is white with zero alpha, while the emitter's own default is
        /// Color.White.
        /// </summary>
        Color _fireballColor = new Color(255, 255, 255, 0);        
        private int _maxParticles = 10;
        /// <summary>
        /// An emission rate of 0 leaves a FireballParticleSystem idle until a positive rate is set.
        /// </summary>
        private float _emissionRate = 0f;        
        private float _minFireballAgePerSecond = 0.2f;
        private float _maxFireballAgePerSecond = 0.4f;
        /// <summary>
        /// Fade-in defaults to true here, while the emitter's own field starts false.
        /// </summary>
        private bool _fadeIn = true;
        private float _minScale = 6;
        private float _maxScale = 10;
        private float _minFireballSpeedPerSecond = 0.9f;
        private float _maxFireballSpeedPerSecond = 1.5f;        

        public FireballParticleSystemParameters() { }

        public int MaxParticles
        {
            get { return _maxParticles; }
            set { _maxParticles = value; }
        } 

        public float EmissionRate
        {
            get { return _emissionRate; }
            set { _emissionRate = value; }
        }

        public float MinFireballAgePerSecond
        {
            get { return _minFireballAgePerSecond; }
            set { _minFireballAgePerSecond = value; }
        }

        public float MaxFireballAgePerSecond
        {
            get { return _maxFireballAgePerSecond; }
            set { _maxFireballAgePerSecond = value; }
        }

        public bool FadeIn
        {
            get { return _fadeIn; }
            set { _fadeIn = value; }
        }

        public float MinScale
        {
            get { return _minScale; }
            set { _minScale = value; }
        }

        public float MaxScale
        {
            get { return _maxScale; }
            set { _maxScale = value; }
        }

        public float MaxFireballSpeedPerSecond
        {
            get { return _maxFireballSpeedPerSecond; }
            set { _maxFireballSpeedPerSecond = value; }
        }

        public float MinFireballSpeedPerSecond
        {
            get { return _minFireballSpeedPerSecond; }
            set { _minFireballSpeedPerSecond = value; }
        }

        public Color FireballColor
        {
            get { return _fireballColor; }
            set { _fireballColor = value; }
        }
    }
}
