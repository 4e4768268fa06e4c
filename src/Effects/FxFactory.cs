/*
 * Hands out shared effect objects through one static instance. The static field creates that
 * instance when the class is first used, and the constructor is private, so Instance is the only
 * way in. Each getter builds its effect the first time it is called, keeps it in a field and
 * returns that same object on every later call, so state set on an effect is seen by every caller.
 */
namespace Legends.Effects
{
    public class FxFactory
    {
        private static FxFactory _instance = new FxFactory();

        private AircraftFx _aircraftFx;
        private BoundingBoxFx _boundingBoxFx;
        private BoundingSphereFx _boundingSphereFx;
        private BulletFx _bulletFx;
        private RocketFx _rocketFx;
        private CloudFx _cloudFx;
        private FireballFx _fireballFx;
        private SkyboxFx _skyboxFx;
        private SmokeFx _smokeFx;

        public static FxFactory Instance { get { return _instance; } }

        #region Constructor
        private FxFactory()
            : base()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// An effect that is never requested is never constructed, and no member releases or
        /// replaces a cached effect once it is built.
        /// </summary>
        public AircraftFx GetAircraftFx()
        {
            if (_aircraftFx == null)
            {
                _aircraftFx = new AircraftFx();
            }
            return _aircraftFx;
        }

        public BoundingBoxFx GetBoundingBoxFx()
        {
            if (_boundingBoxFx == null)
            {
                _boundingBoxFx = new BoundingBoxFx();
            }
            return _boundingBoxFx;
        }

        public BoundingSphereFx GetBoundingSphereFx()
        {
            if (_boundingSphereFx == null)
            {
                _boundingSphereFx = new BoundingSphereFx();
            }
            return _boundingSphereFx;
        }

        public BulletFx GetBulletFx()
        {
            if (_bulletFx == null)
            {
                _bulletFx = new BulletFx();
            }
            return _bulletFx;
        }

        public RocketFx GetRocketFx()
        {
            if (_rocketFx == null)
            {
                _rocketFx = new RocketFx();
            }
            return _rocketFx;
        }

        public CloudFx GetCloudFx()
        {
            if (_cloudFx == null)
            {
                _cloudFx = new CloudFx();
            }
            return _cloudFx;
        }

        public FireballFx GetFireballFx()
        {
            if (_fireballFx == null)
            {
                _fireballFx = new FireballFx();
            }
            return _fireballFx;
        }

        public SkyboxFx GetSkyboxFx()
        {
            if (_skyboxFx == null)
            {
                _skyboxFx = new SkyboxFx();
            }
            return _skyboxFx;
        }

        public SmokeFx GetSmokeFx()
        {
            if (_smokeFx == null)
            {
                _smokeFx = new SmokeFx();
            }
            return _smokeFx;
        }
        #endregion
    }
}
