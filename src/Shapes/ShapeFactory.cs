/*
 * Hands out one lazily created instance per shape kind, built for the game given to the
 * constructor. Every call for a kind returns that same object, so all callers share its state.
 */
using Xna = Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Shapes
{
    public class ShapeFactory
    {
        /// <summary>
        /// The game passed to every shape this factory creates.
        /// </summary>
        private Xna.Game _game;
        private CloudShape _cloudShape;
        private SmokeShape _smokeShape;
        private FireballShape _fireballShape;
        private BulletShape _bulletShape;
        private RocketShape _rocketShape;

        public ShapeFactory(Xna.Game game)
        {
            _game = game;
        }

        public CloudShape GetCloudShape(CloudTypes cloudType)
        {
            if (_cloudShape == null)
            {
                _cloudShape = new CloudShape(_game);
            }
            // The cloud type is written on every call, so the shared cloud shape takes the type of
            // the latest request, also for earlier callers that hold it.
            _cloudShape.CloudType = cloudType;
            return _cloudShape;
        }
        public SmokeShape GetSmokeShape()
        {
            if (_smokeShape == null)
            {
                _smokeShape = new SmokeShape(_game);
            }
            return _smokeShape;
        }

        public FireballShape GetFireballShape()
        {
            if (_fireballShape == null)
            {
                _fireballShape = new FireballShape(_game);
            }
            return _fireballShape;
        }

        public BulletShape GetBulletShape()
        {
            if (_bulletShape == null)
            {
                _bulletShape = new BulletShape(_game);
            }
            return _bulletShape;
        }

        public RocketShape GetRocketShape()
        {
            if (_rocketShape == null)
            {
                _rocketShape = new RocketShape(_game);
            }
            return _rocketShape;
        }

    }
}
