/*
 * Drives a chase camera whose look-at point, height and zoom each ease toward a target value
 * through their own mass-spring-damper. Callers set targets with a SetView overload, then call
 * Update each frame: UpdatePhysics integrates the three springs over the elapsed seconds, and
 * UpdateMatrices rebuilds the view and the bounding frustum. RenderCameraMode picks a
 * full-viewport or half-height projection, and it also sets how far SetView lets the look-at lead
 * and how far it zooms out.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Common;
using System.Xml;

namespace Legends
{
    public class Camera
    {
        public const float MAX_TARGET_LOOKAT_DISTANCE = 15.0f;        
        /// <summary>
        /// Player-to-target distance at which SetView's zoom ratio reaches 1; greater distances are
        /// clamped to it.
        /// </summary>
        public const float ZOOM_MAX_DISTANCE = 200.0f;
        public const float DefaultPositionY = 0;
        public const float DefaultPositionZ = -50.0f;

        private BoundingFrustum _boundingFrustrum;
        /// <summary>
        /// Spring constants for the camera position. UpdatePhysics snaps X and Z, so these only
        /// move the height. With a damping ratio of 50 / (2 * sqrt(25 * 100)) = 0.5, the height
        /// overshoots a little before it settles.
        /// </summary>
        private float _positionStiffness = 25.0f;
        private float _positionDamping = 50.0f;
        private float _positionMass = 100.0f;
        private Vector3 _positionVelocity = Vector3.Zero;
        /// <summary>
        /// Spring constants for the look-at point. The damping ratio is 600 / (2 * sqrt(1000 *
        /// 50)), about 1.34, so the look-at settles without overshoot.
        /// </summary>
        private float _stiffness = 1000.0f;
        private float _damping = 600.0f;
        private float _mass = 50.0f;
        /// <summary>
        /// Spring constants for the zoom-out distance; a damping ratio near 1.9 lets zoom changes
        /// ease in without bouncing.
        /// </summary>
        private float _zoomStiffness = 500.0f;
        private float _zoomDamping = 600.0f;
        private float _zoomMass = 50.0f;
        private Vector3 _velocity = Vector3.Zero;
        private Vector3 _lookAt = Vector3.Zero;
        private Vector3 _desiredLookAt = Vector3.Zero;
        private Vector3 _desiredPosition = Vector3.Zero;
        private Vector3 _position = new Vector3(0.0f, DefaultPositionY, DefaultPositionZ);
        protected Vector3 _right = new Vector3(1, 0, 0);
        private Vector3 _up = Vector3.Up;
        private CameraStyle _cameraStyle;
        /// <summary>
        /// Extra distance pushed back along negative Z; _desiredZoomOut is its spring target and
        /// _zoomVelocity its rate.
        /// </summary>
        private float _zoomOut;
        private float _desiredZoomOut;
        private float _zoomVelocity;
        protected Matrix _projection;
        protected Matrix _projectionSplitScreen;
        protected Matrix _view;
        private CameraManagerRenderMode _renderCameraMode;

        /// <summary>
        /// Constructor that correctly sets up the Camera
        /// </summary>
        /// <param name="fov"></param>
        /// <param name="aspectRatio"></param>
        /// <param name="nearPlane"></param>
        /// <param name="farPlane"></param>
        public Camera(float fov, float aspectRatio, float nearPlane, float farPlane)
        {
            // Projections must exist before SetView, because SetView builds the frustum from View
            // times Projection.
            SetCameraPositionPhysicsDefault();
            SetProjections(fov, aspectRatio, nearPlane, farPlane);
            SetView();
        }
        public float Stiffness
        {
            get { return _stiffness; }
            set { _stiffness = value; }
        }
        public float Damping
        {
            get { return _damping; }
            set { _damping = value; }
        }
        public float Mass
        {
            get { return _mass; }
            set { _mass = value; }
        }
        public Vector3 Velocity
        {
            get { return _velocity; }
        }
        public float PositionStiffness
        {
            get { return _positionStiffness; }
            set { _positionStiffness = value; }
        }
        public float PositionDamping
        {
            get { return _positionDamping; }
            set { _positionDamping = value; }
        }
        public float PositionMass
        {
            get { return _positionMass; }
            set { _positionMass = value; }
        }
        public Vector3 PositionVelocity
        {
            get { return _positionVelocity; }
        }
        public CameraStyle CameraStyle
        {
            get { return _cameraStyle; }
            set { _cameraStyle = value; }
        }
        public Vector3 Up
        {
            get { return _up; }
            set { _up = value; }
        }
        public Vector3 LookAt
        {
            get { return _lookAt; }
            set { _lookAt = value; }
        }
        public BoundingFrustum BoundingFrustrum
        {
            get { return _boundingFrustrum; }
        }
        /// <summary>
        /// A direct write keeps only its height, since the next UpdatePhysics overwrites X and Z
        /// with DesiredPosition.
        /// </summary>
        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public Matrix View
        {
            get { return _view; }
        }
        public Matrix Projection
        {
            get
            {
                // Only EntireViewport gets the normal projection; TopViewport and any other mode
                // use the split-screen one.
                switch (_renderCameraMode)
                {
                    case CameraManagerRenderMode.EntireViewport:
                        return _projection;
                    case CameraManagerRenderMode.TopViewport:
                    default:
                        return _projectionSplitScreen;
                }
            }
        }
        public Vector3 DesiredLookAt
        {
            get { return _desiredLookAt; }
            set { _desiredLookAt = value; }
        }
        public Vector3 DesiredPosition
        {
            get { return _desiredPosition; }
            set { _desiredPosition = value; }
        }
        public CameraManagerRenderMode RenderCameraMode
        {
            get { return _renderCameraMode; }
            set { _renderCameraMode = value; }
        }

        private void CalculateBoundingFrustrum()
        {
            // Reads RenderCameraMode through Projection at the moment of the call, so changing the
            // mode leaves the frustum stale until the next UpdateMatrices.
            _boundingFrustrum = new BoundingFrustum(
                                    _view * Projection);
        }
        public void SetProjections(float fieldOfView, float aspectRatio,
                                  float nearPlane, float farPlane)
        {
            _projection = Matrix.CreatePerspectiveFieldOfView(
                                fieldOfView, aspectRatio,
                                nearPlane, farPlane);
            // Example: a full-screen aspect ratio of 1.78 becomes 3.56, matching a viewport of the
            // same width and half the height.
            _projectionSplitScreen = Matrix.CreatePerspectiveFieldOfView(
                                fieldOfView, aspectRatio*2, 
                                nearPlane, farPlane);
        }
        public void SetView()
        {
            UpdateMatrices();
        }
        public void SetCameraPositionPhysicsDefault()
        {
            _positionStiffness = 25.0f;
            _positionDamping = 50.0f;
            _positionMass = 100.0f;
        }
        public void SetCameraPositionPhysics(float stiffness, float damping, float mass)
        {
            _positionStiffness = stiffness;
            _positionDamping = damping;
            _positionMass = mass;
        }
        /// <summary>
        /// Snaps onto the player with no easing. Look-at and its target both become the player,
        /// zoom resets, and the camera sits at the player's X and Y on the default Z plane.
        /// Matrices wait for SetView() or Update.
        /// </summary>
        public void SetView(Vector3 playerPosition)
        {
            _desiredLookAt = playerPosition;
            _lookAt = _desiredLookAt;
            _zoomOut = 0;
            _desiredZoomOut = 0;
            _desiredPosition = new Vector3(
                playerPosition.X, 
                playerPosition.Y, 
                DefaultPositionZ);
            _position = _desiredPosition;
        }
        /// <summary>
        /// Puts the camera 30 units behind the player, on the side away from the target, aimed at
        /// the target. Desired values stay as they were, so the next UpdatePhysics snaps X and Z
        /// back to DesiredPosition and springs the look-at toward DesiredLookAt.
        /// </summary>
        public void SetView(Vector3 playerPosition, Vector3 targetPosition)
        {
            Vector3 lookatDirection = MathHelperExtended.NormalizeZeroSafe(targetPosition - playerPosition);
            // Doubling Y after normalizing leaves the vector unnormalized, so vertical offsets are
            // exaggerated in the 30-unit pull-back.
            lookatDirection.Y = lookatDirection.Y * 2;
            _position = playerPosition - lookatDirection * 30;
            _lookAt = new Vector3(
                targetPosition.X, 
                targetPosition.Y, 
                targetPosition.Z);
            _zoomOut = 0;
        }
        /// <summary>
        /// Sets the spring targets. The look-at leads from a vertically shifted player point toward
        /// the target, capped by mode and zoom. The desired zoom grows with player-target distance,
        /// or goes to its maximum when zoomOutFull is set.
        /// </summary>
        public void SetView(Vector3 playerPosition, Vector3 targetPosition, bool zoomOutFull, 
            bool keepInView)
        {
            float newPlayerPositionY;
            float positionZ = DefaultPositionZ;
            float followAhead = 0.0f;

            // Vertical gap between the player and the current camera, clamped to ±100. It pushes
            // the framing point past the player, away from the camera.
            float playerPositionYAdjust =
                MathHelper.Clamp(playerPosition.Y - _position.Y, -100, 100);

            // Example: player Y 10 and camera Y 0 give an adjust of 10 and a framing height of 10
            // + 9.5 = 19.5.
            newPlayerPositionY = playerPosition.Y + (playerPositionYAdjust * 0.95f);

            float playerPositionZ = playerPosition.Z;

            Vector3 playerPositionCamera = new Vector3(playerPosition.X, newPlayerPositionY, playerPositionZ);
            
            //
            // Calculate desired lookat to rotate along with the target, while being framed
            //

            // Determine where the player should look
            Vector3 toTarget = targetPosition - playerPositionCamera;
            float distance = toTarget.Length();
            toTarget = MathHelperExtended.NormalizeZeroSafe(toTarget);

            float maxTargetLookAtDistance;
            float zoomOutMultiplier;
            float lookAtDistanceMultiplier;

            // Full viewport: the lead cap grows from 15 to 45 with zoom, and zoom-out reaches 50.
            // Split viewport: a fixed lead of 30, and zoom-out reaches 12.5.
            if (_renderCameraMode == CameraManagerRenderMode.EntireViewport)
            {
                maxTargetLookAtDistance = MAX_TARGET_LOOKAT_DISTANCE;
                zoomOutMultiplier = 50.0f;
                lookAtDistanceMultiplier = 3.0f;
            }
            else
            {
                maxTargetLookAtDistance = 30;
                zoomOutMultiplier = 12.5f;
                lookAtDistanceMultiplier = 1.0f;
            }

            // Example in the full viewport with a distance of 100: the ratio is 0.5 and the lead
            // cap is 15 * Lerp(1, 3, 0.5) = 30. The look-at sits 30 units toward the target and
            // the desired zoom-out is 25.
            float zoomOutRatio;
            if (zoomOutFull == true)
            {
                zoomOutRatio = 1.0f;
            }
            else
            {
                zoomOutRatio = MathHelper.Clamp(distance, 0, ZOOM_MAX_DISTANCE) / ZOOM_MAX_DISTANCE;
            }
            // Calculate the desired lookat
            _desiredLookAt = playerPositionCamera +
                (toTarget * (MathHelper.Clamp(distance, 0, maxTargetLookAtDistance *
                MathHelper.Lerp(1.0f, lookAtDistanceMultiplier, zoomOutRatio))));

            _desiredLookAt.Y = MathHelper.Lerp(_desiredLookAt.Y, playerPositionCamera.Y, followAhead);

            _desiredZoomOut = MathHelper.Lerp(0, zoomOutMultiplier, zoomOutRatio);

            // Uses the current, spring-smoothed zoom, not the desired one, so the camera backs off
            // gradually; a zoom of 25 gives a Z target of -75.
            positionZ = positionZ - _zoomOut;
            
            // X and Y come from the raw player position, not the shifted framing point.
            _desiredPosition = new Vector3(playerPosition.X, playerPosition.Y, positionZ);
        }
        /// <summary>
        /// Applies spring physics to the lookat, position and zoom, then rebuilds the view.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            UpdatePhysics(gameTime);
            UpdateMatrices();
        }
        public void UpdatePhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //
            // Calculate vectors needed for Lookat Physics
            //

            // Work out the current difference in position, between the camera and the desired position.
            Vector3 x = _lookAt - _desiredLookAt;

            // Calculate the spring force, as well as the damping force, so that the 
            // camera wont overshoot the target.
            Vector3 sf = -_stiffness * x - _damping * _velocity;

            //
            // Calculate vectors needed for Position Physics
            //

            _position.X = _desiredPosition.X;
            // X and Z match the desired position exactly every frame, so x2 and the position
            // spring act only on the height.
            _position.Z = _desiredPosition.Z;


            Vector3 x2 = _position - _desiredPosition;

            Vector3 sf2 = -_positionStiffness * x2 - _positionDamping * _positionVelocity;

            // Calculate the final acceleration of the lookat.
            Vector3 acceleration = sf / _mass;
            // Semi-implicit Euler: velocity updates first, then the new velocity moves the point.
            // Example: offset 1, velocity 0 and 1/60 s give acceleration -1000 / 50 = -20,
            // velocity -0.333 and a step of about -0.0056.
            _velocity = _velocity + acceleration * elapsed;
            _lookAt = _lookAt + _velocity * elapsed;

            // Calculate the final acceleration of the position.
            Vector3 acceleration2 = sf2 / _positionMass;
            _positionVelocity = _positionVelocity + acceleration2 * elapsed;
            _position = _position + _positionVelocity * elapsed;

            float x3 = _zoomOut - _desiredZoomOut;
            float sf3 = -_zoomStiffness * x3 - _zoomDamping * _zoomVelocity;
            float acceleration3 = sf3 / _zoomMass;
            _zoomVelocity = _zoomVelocity + acceleration3 * elapsed;
            _zoomOut = _zoomOut + _zoomVelocity * elapsed;
        }
        private void UpdateMatrices()
        {
            // Determine the camera view
            _view = Matrix.CreateLookAt(_position, _lookAt, _up);
            CalculateBoundingFrustrum();
        }

        /// <summary>
        /// Appends a Camera element with the position and the D term of four frustum planes, each
        /// formatted with the F specifier under the current culture.
        /// </summary>
        public void PopulateDumpXML(XmlElement element)
        {                       
            XmlElement cameraElement = element.OwnerDocument.CreateElement("Camera");
            element.AppendChild(cameraElement);

            XmlAttribute attribute = cameraElement.OwnerDocument.CreateAttribute("X");
            attribute.Value = String.Format("{0:F}", _position.X);
            cameraElement.Attributes.Append(attribute);
            attribute = cameraElement.OwnerDocument.CreateAttribute("Y");
            attribute.Value = String.Format("{0:F}", _position.Y);
            cameraElement.Attributes.Append(attribute);
            attribute = cameraElement.OwnerDocument.CreateAttribute("Z");
            attribute.Value = String.Format("{0:F}", _position.Z);
            cameraElement.Attributes.Append(attribute);
            attribute = cameraElement.OwnerDocument.CreateAttribute("BoundingFrustrumLeft.D");
            attribute.Value = String.Format("{0:F}", _boundingFrustrum.Left.D);
            cameraElement.Attributes.Append(attribute);
            attribute = cameraElement.OwnerDocument.CreateAttribute("BoundingFrustrumRight.D");
            attribute.Value = String.Format("{0:F}", _boundingFrustrum.Right.D);
            cameraElement.Attributes.Append(attribute);
            attribute = cameraElement.OwnerDocument.CreateAttribute("BoundingFrustrumTop.D");
            attribute.Value = String.Format("{0:F}", _boundingFrustrum.Top.D);
            cameraElement.Attributes.Append(attribute);
            attribute = cameraElement.OwnerDocument.CreateAttribute("BoundingFrustrumBottom.D");
            attribute.Value = String.Format("{0:F}", _boundingFrustrum.Bottom.D);
            cameraElement.Attributes.Append(attribute);
        }
    }
}
