/*
 * One flight-school lesson step about turning. It supplies a heading format string with a single
 * placeholder and a matching parameter array, and it queues two body messages on how to turn.
 * Update does nothing, so IsComplete changes only when it is set from outside.
 */
using Microsoft.Xna.Framework;

namespace Legends.Objectives
{
    class FlightSchoolObjectiveTurn : IObjective
    {
        private bool _isComplete;
        private string _headingFormatText;
        private string[] _headingFormatParams;
        

        public FlightSchoolObjectiveTurn()
        {
            _headingFormatText = "Hold {0} in the direction you want to fly. ";
            // This single-element array fills the one {0} slot in the heading text.
            _headingFormatParams = new string[] { " " };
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

        public void Update(GameTime gameTime)
        {
            // do nothing.
        }

        public void QueueBodyMessages(Messages.MessageSystem messageSystem)
        {
            // clear the queue of any new messages
            messageSystem.Clear();
            // The queue has just been cleared, so only these two messages are pending. The second
            // message also passes a one-element parameter array, and the first passes none.
            messageSystem.EnqueueMessage(new Messages.GenericTextMessage(messageSystem,
                Messages.MessageAnimationStyle.FlightSchoolBody,
                9f, "While held your aircraft will turn until\r\nit reaches your chosen direction."));
            messageSystem.EnqueueMessage(new Messages.GenericTextMessage(messageSystem,
                Messages.MessageAnimationStyle.FlightSchoolBody,
                9f, "Moving it in a circular motion works well.", new string[] { " " }));
        }
    }
}
