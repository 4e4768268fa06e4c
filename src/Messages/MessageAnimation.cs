/*
 * Computes where a message is drawn, how large it is and how opaque it is, for a transition value
 * t. Perform picks one routine per MessageAnimationStyle. Each routine finds a start and end point
 * in the viewport, eases between them with 1 - (1 - t)^5, and writes Position, Scale and
 * TransitionAlpha. The struct holds no other state, so each call overwrites the previous result,
 * and calling Perform on a copy leaves the original's fields unchanged.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Legends.Common;

namespace Legends.Messages
{
    public struct MessageAnimation
    {
        #region Public Method

        public void Perform(MessageAnimationStyle style, LayoutManager layout, float transition, Viewport viewport)
        {
            switch (style)
            {
                case MessageAnimationStyle.PlayerInGame:
                    {
                        PerformInGameAnimation(layout, transition, viewport);
                        break;
                    }
                case MessageAnimationStyle.CreditHeading:
                    {
                        PerformCreditHeadingAnimation(layout, transition, viewport);
                        break;
                    }
                case MessageAnimationStyle.CreditName:
                    {
                        PerformCreditNameAnimation(layout, transition, viewport, false);
                        break;
                    }
                case MessageAnimationStyle.CreditNameAlt:
                    {
                        PerformCreditNameAnimation(layout, transition, viewport, true);
                        break;
                    }
                case MessageAnimationStyle.GlobalHint:
                    {
                        PerformGlobalHintAnimation(layout, transition, viewport);
                        break;
                    }
                case MessageAnimationStyle.Countdown:
                    {
                        PerformCountdownAnimation(layout, transition, viewport);
                        break;
                    }
                case MessageAnimationStyle.TimeRemaining:
                    {
                        PerformTimeRemainingAnimation(layout, transition, viewport);
                        break;
                    }
                case MessageAnimationStyle.FlightSchoolBody:
                    {
                        PerformFlightSchoolBodyAnimation(layout, transition, viewport);
                        break;
                    }
                // Any style without its own case uses the global-hint layout.
                default:
                    {
                        PerformGlobalHintAnimation(layout, transition, viewport);
                        break;
                    }
            }
        }
        #endregion
        #region Private Methods

        private void PerformInGameAnimation(LayoutManager layout, float transition, Viewport viewport)
        {
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            // Passes one "*" entry in the first list and two "0.5" shares in the second, giving
            // cells [0, 0] and [0, 1]; the message uses [0, 1].
            Rectangle[,] cells = layout.GetCellRectangles(new string[] { "*" }, new string[] { "0.5", "0.5" }, parentRegion);
            Rectangle availableRegion = cells[0, 1];
            Vector2 bottomCenter = LayoutManager.GetPositionInRegion(availableRegion, PointAlignment.BottomCenter);
            Vector2 center = LayoutManager.GetPositionInRegion(availableRegion, PointAlignment.MiddleCenter);
            // Ease-out curve: at t = 0.5 it gives 1 - 0.5^5 = 0.96875, so nearly all the movement
            // and growth happen in the first half of the transition.
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeMin = 0.25f;
            float sizeMax = 1;
            TransitionAlpha = PositionToAlpha(transition);
            // Rises from the bottom center of that cell to its middle while the scale grows from
            // 0.25 to 1.
            Position = MathHelperExtended.LerpVector2(bottomCenter, center, animation);
            Scale = MathHelper.Lerp(sizeMin, sizeMax, animation);
        }

        private void PerformCreditHeadingAnimation(LayoutManager layout, float transition, Viewport viewport)
        {
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            // Uses the overload that takes a bool instead of the viewport rectangle, with two
            // equal "*" shares; the heading goes to cell [0, 0].
            Rectangle[,] cells = layout.GetCellRectangles(new string[] { "*" }, new string[] { "*", "*" }, true);
            Rectangle availableRegion = cells[0, 0];
            Vector2 topCenter = LayoutManager.GetPositionInRegion(availableRegion, PointAlignment.TopCenter);
            Vector2 center = LayoutManager.GetPositionInRegion(availableRegion, PointAlignment.MiddleCenter);
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeNormal = 1;
            float sizeLarge = 1.2f;
            TransitionAlpha = PositionToAlpha(transition);
            // Drops from the cell's top center to its middle and ends 20% larger than normal.
            Position = MathHelperExtended.LerpVector2(topCenter, center, animation);
            Scale = MathHelper.Lerp(sizeNormal, sizeLarge, animation);
        }

        private void PerformCreditNameAnimation(LayoutManager layout, float transition, Viewport viewport, bool isAlternate)
        {
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            Vector2 bottomLeft;
            // The alternate variant starts from the bottom-right corner, though the variable keeps
            // the bottomLeft name.
            if (isAlternate)
            {
                bottomLeft = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.BottomRight);
            }
            else
            {
                bottomLeft = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.BottomLeft);
            }
            Vector2 center = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeNormal = 0.7f;
            float sizeLarge = 1;
            TransitionAlpha = PositionToAlpha(transition);
            // Sweeps from the chosen bottom corner of the full viewport to its center, growing
            // from 0.7 to 1.
            Position = MathHelperExtended.LerpVector2(bottomLeft, center, animation);
            Scale = MathHelper.Lerp(sizeNormal, sizeLarge, animation);
        }

        private void PerformGlobalHintAnimation(LayoutManager layout, float transition, Viewport viewport)
        {
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            // Start and end are both the viewport center, so the hint never moves; only the scale,
            // 0.95 to 1, and the alpha change.
            Vector2 topLeft = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            Vector2 center = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeNormal = 0.95f;
            float sizeLarge = 1;
            TransitionAlpha = PositionToAlpha(transition);
            Position = MathHelperExtended.LerpVector2(topLeft, center, animation);
            Scale = MathHelper.Lerp(sizeNormal, sizeLarge, animation);
        }

        private void PerformTimeRemainingAnimation(LayoutManager layout, float transition, Viewport viewport)
        {
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            // Also fixed at the center; the scale runs from 0.5 to 1.5, tripling over the
            // transition.
            Vector2 topLeft = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            Vector2 center = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeNormal = 0.5f;
            float sizeLarge = 1.5f;
            TransitionAlpha = PositionToAlpha(transition);
            Position = MathHelperExtended.LerpVector2(topLeft, center, animation);
            Scale = MathHelper.Lerp(sizeNormal, sizeLarge, animation);
        }

        private void PerformCountdownAnimation(LayoutManager layout, float transition, Viewport viewport)
        {
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            // Fixed at the center; the scale starts at 0, so at t = 0 the text has zero size, and
            // it reaches 1.75 at t = 1.
            Vector2 topLeft = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            Vector2 center = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeNormal = 0;
            float sizeLarge = 1.75f;
            TransitionAlpha = PositionToAlpha(transition);
            Position = MathHelperExtended.LerpVector2(topLeft, center, animation);
            Scale = MathHelper.Lerp(sizeNormal, sizeLarge, animation);
        }

        private void PerformFlightSchoolBodyAnimation(LayoutManager layout, float transition, Viewport viewport)
        {
            // Uses the third quarter of the viewport height: for a 720-pixel viewport,
            // messageHeight is 180 and the region spans 360 to 540 below viewport.Y, so the fixed
            // center sits 450 pixels down.
            int messageHeight = viewport.Height / 4;
            Rectangle parentRegion = new Rectangle(viewport.X, viewport.Y + messageHeight * 2, viewport.Width, messageHeight);
            Vector2 topLeft = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            Vector2 center = LayoutManager.GetPositionInRegion(parentRegion, PointAlignment.MiddleCenter);
            float animation = 1 - (float)Math.Pow(1 - transition, 5);
            float sizeNormal = 0.95f;
            float sizeLarge = 1;
            TransitionAlpha = PositionToAlpha(transition);
            Position = MathHelperExtended.LerpVector2(topLeft, center, animation);
            Scale = MathHelper.Lerp(sizeNormal, sizeLarge, animation);
        }

        /// <summary>
        /// Maps transition position to alpha as 255 * 6.7 * p * (1 - p)^2. The result is 0 at p = 0
        /// and p = 1 and peaks near p = 1/3, where fadeFactor is about 0.148 and alpha is about 253.
        /// The factor 6.7 keeps that peak just under 255, so the byte cast does not wrap.
        /// </summary>
        private static byte PositionToAlpha(float position)
        {
            // At t = 0.5, fadeFactor is 0.125, intensity is 1 - 0.8375 = 0.1625, and alpha is 255
            // - 41.4, truncated to 213.
            float fadeFactor = position * (1.0f - position) * (1.0f - position);
            float fadeIntensity = 1 - (fadeFactor * 6.7f);
            return (byte)(255 - (fadeIntensity * 255));
        }

        #endregion

        /// <summary>
        /// Outputs of the last Perform call; as public fields of a struct, they are copied whenever
        /// the struct is copied.
        /// </summary>
        public Vector2 Position;
        public float Scale;
        public byte TransitionAlpha;
    }
}
