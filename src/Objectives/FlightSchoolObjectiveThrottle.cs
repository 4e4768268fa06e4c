/*
 * A flight-school objective about throttle. Its heading is a format string whose {0} is filled by
 * the one entry in HeadingFormatParams, and it queues six body messages. Update is empty, so
 * completion changes only when outside code writes IsComplete.
 */
using Microsoft.Xna.Framework;
using Legends.Messages;

namespace Legends.Objectives
{
    class FlightSchoolObjectiveThrottle : IObjective
    {
        private bool _isComplete = false;

        private string _headingFormatText;

        /// <summary>
        /// Provides the value that HeadingFormatText substitutes for {0}.
        /// </summary>
        private string[] _headingFormatParams = new string[] { "+" };


        public FlightSchoolObjectiveThrottle()
        {

            // Has exactly one placeholder, which matches the one-entry parameter array.
            _headingFormatText = "Hold {0} to speed up.";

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
        /// Clears the message system and then enqueues six messages. They stay in this order, from
        /// the opening line about speed to the closing line about escape.
        /// </summary>
        public void QueueBodyMessages(MessageSystem messageSystem)
        {


            // Without this Clear, the messages of a previous objective would still be queued in
            // front of these.
            messageSystem.Clear();

            // The float argument alternates between 9f and 10f. The two 10f messages are the
            // second and the fifth, and both are longer multi-line texts.
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 9f,
            "Use speed to your advantage during battle!"));

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 10f,
            "Learn your aircrafts unique performance characteristics.\r\nSome aircraft are faster, some turn quicker."));

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 9f,
            "At full speed you may be able to\r\noutrun some aircraft..."));

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 9f,
            "or, using slow speed you may be able to\r\nmake tighter turns and get the advantage."));

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
            MessageAnimationStyle.FlightSchoolBody, 10f,
            "Some aircraft are more evenly matched.\r\nVarying your speed may well outwit\r\nthe enemy and get the upper hand."));

            // This is the last message queued, so it plays after the other five unless something
            // clears the queue first.
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
           MessageAnimationStyle.FlightSchoolBody, 9f,
           "Zip into battle quicker, \r\nor make a hasty escape and\r\nready yourself for another attack."));      

        }


    }
}
