/*
 * A flight-school objective that shows a heading built from a format string and its parameters,
 * and queues three body messages when asked. Update does nothing, so IsComplete changes only when
 * outside code sets it.
 */
using Microsoft.Xna.Framework;
using Legends.Messages;

namespace Legends.Objectives
{
    class FlightSchoolObjectiveFireGuns: IObjective
    {
        private bool _isComplete = false;

        private string _headingFormatText;

        /// <summary>
        /// This single entry fills the {0} placeholder in the heading text.
        /// </summary>
        private string[] _headingFormatParams = new string[] { "'" };


        public FlightSchoolObjectiveFireGuns()
        {

            // The {0} placeholder is filled from HeadingFormatParams, and that array has one
            // entry.
            _headingFormatText = "Hold {0} to fire your guns.";

        }


        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }


        public string HeadingFormatText
        {
            get { return _headingFormatText; }
            set { _headingFormatText = value; }
        }

        public string[] HeadingFormatParams
        {
            get { return _headingFormatParams; }
            set { _headingFormatParams = value; }
        }

        public void Update(GameTime gameTime) { }

        /// <summary>
        /// Replaces whatever the message system holds with this objective's three messages, in the
        /// order shown.
        /// </summary>
        public void QueueBodyMessages(MessageSystem messageSystem)
        {


            // Clearing first means messages still queued from an earlier objective do not play
            // ahead of these.
            messageSystem.Clear();

            // The float argument is 9f for the first and third messages and 10f for the second.
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 9f,
            "Your guns do overheat so use short bursts."));

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 10f,
            "If they do overheat they will fail.\r\nCease firing briefly\r\nso that they cool down."));

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 9f,
            "Tip for Experts: Try shooting while in a maneuver!"));

        }


    }
}
