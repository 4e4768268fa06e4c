/*
 * Supplies a flight-school objective's heading and body messages. The heading is a format string
 * with one parameter. QueueBodyMessages replaces whatever the message system holds with two body
 * texts. Update does nothing, so IsComplete changes only through its setter.
 */
using Microsoft.Xna.Framework;
using Legends.Messages;

namespace Legends.Objectives
{
    class FlightSchoolObjectiveLookAround : IObjective
    {
        private bool _isComplete;

        private string _headingFormatText;
        private string[] _headingFormatParams;

        public FlightSchoolObjectiveLookAround()
        {
            this._headingFormatText = "Use {0} to look around.";
            // The single entry fills the {0} placeholder in the heading text.
            this._headingFormatParams = new string[] { "\"" };
        }

        #region IObjective Members

        public bool IsComplete
        {
            get { return this._isComplete; }
            set { this._isComplete = value; }
        }

        public string HeadingFormatText
        {
            get { return this._headingFormatText; }
            set { this._headingFormatText = value; }
        }

        public string[] HeadingFormatParams
        {
            get { return this._headingFormatParams; }
            set { this._headingFormatParams = value; }
        }

        public void Update(GameTime gameTime)
        {

        }

        public void QueueBodyMessages(MessageSystem messageSystem)
        {
            // Drops any pending messages, so only these two remain, in the order they are
            // enqueued.
            messageSystem.Clear();

            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9f, "Release it and after a brief time\r\nyour view will return to normal."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9f, "Hint: Your normal view automatically adjusts\r\nso you should always have a sense of\r\nwhere the nearest enemy is."));


        }

        #endregion
    }
}
