/*
 * Keeps a pool of cloud scene items scattered around one or more tracked scene items, and recycles
 * the clouds as they leave the cameras' view. RestockClouds fills the pool up to
 * MaxNumberOfClouds. Each unpaused Update retires at most one dead or unseen cloud through
 * KillNextUnneeded and hands it to Generate for a new type, position, scale and age. Generate and
 * BuildCloud share _cloudsZIndex, the list of Z depths already taken, so that no two placed clouds
 * get the same depth. Every successful placement re-sorts the children by depth. The two comparers
 * order scene items farthest-first, by Z or by distance from a camera.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Legends.Common;

namespace Legends
{
    public class CloudManager : SceneItem
    {
        /// <summary>
        /// Scene items whose positions serve as cloud centres. Update and RestockClouds both index
        /// into this list, so it needs at least one entry before either of them runs.
        /// </summary>
        private List<SceneItem> _centreAround = new List<SceneItem>();
        private CloudManagerType _cloudManagerType;
        private float _deadZone = 100;
        private float _depth = 40;
        private int _maxNumberOfClouds = 10;
        private float _spread = 60;
        private float _zPositionMax = 40;
        private float _zPositionMin = 1;
        /// <summary>
        /// Z positions of the clouds currently placed. Generate keeps each value unique, and
        /// KillNextUnneeded removes a cloud's value when it retires the cloud.
        /// </summary>
        private List<float> _cloudsZIndex;

        public CloudManager(Game game, CloudManagerType cloudManagerType)
            : base(game)
        {
            this._cloudManagerType = cloudManagerType;
            this._cloudsZIndex = new List<float>();
        }

        public CloudManager(Game game, CloudManagerType cloudManagerType, int maxNumberOfClouds)
            : this(game, cloudManagerType)
        {
            this._maxNumberOfClouds = maxNumberOfClouds;
        }

        public List<SceneItem> CentreAround
        {
            get { return this._centreAround; }
            set { this._centreAround = value; }
        }

        public CloudManagerType CloudManagerType
        {
            get { return this._cloudManagerType; }
            set { this._cloudManagerType = value; }
        }

        public float ZPositionMin
        {
            get { return this._zPositionMin; }
            set { this._zPositionMin = value; }
        }

        public float ZPositionMax
        {
            get { return this._zPositionMax; }
            set { this._zPositionMax = value; }
        }

        public float Spread
        {
            get { return this._spread; }
            set { this._spread = value; }
        }

        public float Depth
        {
            get { return this._depth; }
            set { this._depth = value; }
        }

        public int MaxNumberOfClouds
        {
            get { return this._maxNumberOfClouds; }
            set { this._maxNumberOfClouds = value; }
        }


        /// <summary>
        /// Reuses the given cloud with a random type and a depth that no other placed cloud holds.
        /// The type is picked once, then BuildCloud is repeated until the new Z is missing from
        /// _cloudsZIndex.
        /// </summary>
        public void Generate(Cloud cloud, Vector3 cloudsCentre, bool randomizeAge)
        {

            //we are going to replace an existing cloud, so remove its depth marker from clouds zindex to make
            //space for the new cloud.
            if (_cloudsZIndex.Contains(cloud.Position.Z))
            {
                // Frees the old depth first, so the cloud cannot collide with its own previous
                // position in the uniqueness check below.
                _cloudsZIndex.Remove(cloud.Position.Z);
            }

            int cloudTypeCount = Constants.CloudTypeNames.Length;
            cloudTypeCount--;
            // Example: if CloudTypeNames has 5 entries, cloudTypeCount becomes 4, Next(4) yields 0
            // to 3, and adding 1 gives enum values 1 to 4, so value 0 is never chosen.
            CloudTypes cloudType = (CloudTypes)Enum.ToObject(typeof(CloudTypes), (RandomHelper.Rand.Next(cloudTypeCount) + 1));

            bool loopUntilUnique = true;


            try
            {
                while (loopUntilUnique)
                {
                    BuildCloud(cloud, cloudType, cloudsCentre, randomizeAge);

                    // List.Contains compares floats exactly, so only an identical Z forces another
                    // attempt.
                    if (_cloudsZIndex.Contains(cloud.Position.Z))
                    {
                        //try again
                        loopUntilUnique = true;
                    }
                    else
                    {
                        loopUntilUnique = false;
                    }
                }
            }
            finally
            {
                // Runs even when BuildCloud throws. A cloud that does not report IsAlive keeps its
                // opacity, and its depth is neither recorded nor sorted.
                if (cloud.IsAlive)
                {
                    cloud.Opacity = 0;
                    _cloudsZIndex.Add(cloud.Position.Z);

                    SortCloudsByDepth();
                }
            }
            
        }


        /// <summary>
        /// Only X and Y spread around the centre. Z ranges from ZPositionMin to ZPositionMax
        /// regardless of the centre's Z. Example: centre (10, 20, 5) with spread 60 gives corners
        /// (-50, -40, 1) and (70, 80, 40).
        /// </summary>
        private void BuildCloud(Cloud cloud, CloudTypes cloudType, Vector3 cloudsCentre, bool randomizeAge)
        {

            Vector3 lowPos = cloudsCentre;
            lowPos -= new Vector3(this._spread, this._spread, 0);
            lowPos.Z = this._zPositionMin;

            Vector3 highPos = cloudsCentre;
            highPos += new Vector3(this._spread, this._spread, 0);
            highPos.Z = this._zPositionMax;

            Vector3 randomPos = RandomHelper.GetRandomVector3(lowPos, highPos);

            // These bounds hold X at 40 and Z at 1, and let only Y vary, between 40 and 50.
            Vector3 scale = RandomHelper.GetRandomVector3(new Vector3(40, 40, 1), new Vector3(40, 50, 1));

            BuildCloud(cloud, cloudType, randomPos, scale, randomizeAge);
        }

        /// <summary>
        /// Writes the cloud's placement and type, and resets its relevance to full before
        /// KillNextUnneeded recomputes it from distance.
        /// </summary>
        private void BuildCloud(Cloud cloud, CloudTypes cloudType, Vector3 worldPosition, Vector3 scale, bool randomizeAge)
        {
            cloud.Position = worldPosition;
            cloud.Scale = scale;
            
            cloud.SetCloudType(cloudType);
            cloud.Relevance = 1;
            // NextDouble lies in [0, 1), so AgePerSecond falls in [0, 0.025).
            cloud.AgePerSecond = (float)RandomHelper.Rand.NextDouble() / 40;

            if (randomizeAge)
            {
                // A random age spreads a freshly stocked set of clouds across their life cycle.
                // Otherwise the cloud starts at age 0.
                cloud.AgeFraction = (float)(RandomHelper.Rand.NextDouble());
            }
            else
            {
                cloud.AgeFraction = 0;
            }

        }


        public override void Render()
        {
            base.Render();
        }

        /// <summary>
        /// Copies the manager's Paused flag to every child before base.Update runs. While unpaused,
        /// it picks one centre at random and recycles at most one cloud per call.
        /// </summary>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            OrientationMatrix = CalcOrientationMatrix();

            for (int i = 0; i < Count; i++)
            {
                SceneItem cloud = base[i];
                cloud.Paused = Paused;
            }

            base.Update(time, elapsedTime);

            if (!Paused)
            {
                int randomCentre = RandomHelper.GetRandomInt(0, _centreAround.Count);
                Vector3 cloudsCentre = _centreAround[randomCentre].Position;

                // Only the first unneeded cloud is returned, so the pool turns over gradually, one
                // cloud per update.
                Cloud next = KillNextUnneeded(cloudsCentre);
                if (next != null)
                {
                    Generate(next, cloudsCentre, false);
                }

            }
        }





        /// <summary>
        /// Walks the children in order. The first cloud that is dead, or whose bounding sphere
        /// meets no active camera frustum, is marked dead, loses its depth entry and is returned at
        /// once. Two-player play checks both players' cameras, otherwise only the render camera.
        /// Clouds before it get their relevance refreshed; clouds after it wait for a later call.
        /// Returns null when every cloud is in view or there are none.
        /// </summary>
        private Cloud KillNextUnneeded(Vector3 cloudsCentre)
        {
            Cloud retCloud = null;
            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    Cloud cloud = base[i] as Cloud;

                    bool inView = true;
                    if (!cloud.IsAlive)
                    {
                        inView = false;
                    }
                    else if (LegendsGame.PlayerManager.BothPlayersActive)
                    {
                        inView =
                            LegendsGame.PlayerManager[ParticipantIndex.One].Camera.BoundingFrustrum.Intersects(
                                cloud.BoundingSphere)
                            || LegendsGame.PlayerManager[ParticipantIndex.Two].Camera.BoundingFrustrum.Intersects(
                                cloud.BoundingSphere);
                    }
                    else
                    {
                        inView = LegendsGame.PlayerManager.RenderCamera.BoundingFrustrum.Intersects(cloud.BoundingSphere);
                    }

                    if (!inView)
                    {
                        cloud.IsAlive = false;
                        _cloudsZIndex.Remove(cloud.Position.Z);
                        retCloud = cloud;
                        break;
                    }
                    else
                    {
                        // Relevance falls linearly over 75 units from the centre. A cloud 30 units
                        // away gives 1 - 30/75 = 0.6; 75 units or more gives 0.
                        Vector3 dist = cloudsCentre - cloud.Position;
                        float distMag = Math.Abs(dist.Length());
                        distMag = MathHelper.Clamp(distMag, 0, 75);
                        cloud.Relevance = MathHelper.Lerp(0, 1, 1 - (distMag / 75f));
                    }


                }
            }
            return retCloud;
        }


        /// <summary>
        /// Creates clouds only for the shortfall. With MaxNumberOfClouds 10 and 7 children, three
        /// are created; a full or overfull pool gets none. Each new cloud draws its own random
        /// centre.
        /// </summary>
        public void RestockClouds(bool randomizeAges)
        {
            int randomCentre;
            Vector3 cloudsCentre;

            int requiredToRestock = this._maxNumberOfClouds - Count;

            if (requiredToRestock > 0)
            {
                for (int i = 0; i < requiredToRestock; i++)
                {
                    Cloud cloud = new Cloud(GameInstance);

                    //add the cloud before a position is generated so its position can be tested amongst cloudsZIndex.
                    cloud.IsAlive = false;
                    // Because the cloud is added before Generate, the depth sort that Generate
                    // performs also positions this cloud.
                    Add(cloud);

                    randomCentre = RandomHelper.GetRandomInt(0, _centreAround.Count);
                    cloudsCentre = _centreAround[randomCentre].Position;
                    Generate(cloud, cloudsCentre, randomizeAges);

                    
                }
            }
            
        }


        private void SortCloudsByDepth()
        {
            // SceneItemDepthComparer puts the highest-Z cloud first.
            Sort(new SceneItemDepthComparer());
        }


        private void SortCloudsByCameraDistance(Camera camera)
        {
            Sort(new SceneItemDepthCamComparer(camera.Position));
        }






        /// <summary>
        /// Recreates device resources for the manager itself, then for every child cloud.
        /// </summary>
        public override void OnCreateDevice()
        {
            base.OnCreateDevice();
            for (int i = 0; i < Count; i++)
            {
                SceneItem cloud = base[i];
                cloud.OnCreateDevice();
            }
        }
    }

    /// <summary>
    /// Orders scene items by descending Z by negating the ascending comparison, so Z values 5 and
    /// 30 sort as 30, 5.
    /// </summary>
    public class SceneItemDepthComparer : IComparer<SceneItem>
    {
        public int Compare(SceneItem c1, SceneItem c2)
        {
            float c1ZPos = c1.Position.Z;
            float c2ZPos = c2.Position.Z;
            return -1 * c1ZPos.CompareTo(c2ZPos);
        }
    }

    /// <summary>
    /// Orders scene items from farthest to nearest a fixed camera position. Squared distances give
    /// the same order as true distances without taking square roots.
    /// </summary>
    public class SceneItemDepthCamComparer : IComparer<SceneItem>
    {
        private Vector3 _camPosition;

        public SceneItemDepthCamComparer(Vector3 camPosition)
        {
            _camPosition = camPosition;
        }

        public int Compare(SceneItem c1, SceneItem c2)
        {

            float c1CamDist = Vector3.DistanceSquared(c1.Position, _camPosition);
            float c2CamDist = Vector3.DistanceSquared(c2.Position, _camPosition);
            return -1 * c1CamDist.CompareTo(c2CamDist);
        }
    }
}
