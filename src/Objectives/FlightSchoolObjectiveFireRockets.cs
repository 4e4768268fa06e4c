/*
 * Describes one flight-school objective about firing rockets: a heading format string with its
 * fill-in values, a completion flag, and a set of body messages queued on request. Update does
 * nothing, so IsComplete changes only when some caller sets it.
 */
namespace Legends.Objectives
{
    using Legends.Messages;
    using Microsoft.Xna.Framework;

    internal class FlightSchoolObjectiveFireRockets : IObjective
    {
        private bool _isComplete;
        /// <summary>
        /// Composite format string whose {0} is filled from _headingFormatParams wherever the
        /// heading is formatted.
        /// </summary>
        private string _headingFormatText = "Tap {0} to fire Rockets.";
        /// <summary>
        /// Holds one entry, matching the single {0} placeholder above.
        /// </summary>
        private string[] _headingFormatParams = new string[] { ")" };

        public bool IsComplete
        {
            get
            {
                return this._isComplete;
            }
            set
            {
                this._isComplete = value;
            }
        }

        public string HeadingFormatText
        {
            get
            {
                return this._headingFormatText;
            }
            set
            {
                this._headingFormatText = value;
            }
        }

        public string[] HeadingFormatParams
        {
            get
            {
                return this._headingFormatParams;
            }
            set
            {
                this._headingFormatParams = value;
            }
        }

        public void Update(GameTime gameTime)
        {
        }

        public void QueueBodyMessages(MessageSystem messageSystem)
        {
            // Clears anything already queued, so these four messages play alone and in this order.
            // The float passed to each message is 11, 9, 11 and 9 in turn.
            messageSystem.Clear();
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 11f, "You only have limited rockets.\r\nYou earn more rockets by\r\nshooting the enemy with guns.\r\nEventually you will be awarded more rockets."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9f, "Each Rocket award, unlocks an even greater supply of rockets."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 11f, "Rockets are DEADLY, but don't neglect your guns.\r\nThe better you are with guns, the\r\nquicker you will earn more Rockets."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9f, "Tip for Experts: Try shooting Rockets while in a maneuver!"));
        }
    }
}
