/*
 * Flight-school objective that teaches special maneuvers. It supplies a heading whose {0}
 * placeholder pairs with the single entry of the params array, and on request fills the message
 * system with nine lesson messages. Update is empty, so nothing here ever marks the objective
 * complete, and IsComplete changes only through its setter.
 */
using Microsoft.Xna.Framework;
using Legends.Messages;

namespace Legends.Objectives
{
	class FlightSchoolObjectiveManeuver : IObjective
	{
		#region Fields

		private bool _isComplete;
		private string _headingFormatText;
		private string[] _headingFormatParams;

		#endregion

		#region Initialization

        public FlightSchoolObjectiveManeuver()
        {
            this._headingFormatText = "Use {0} to pull a special maneuver.";
            // The array has one entry for the heading's one placeholder, so adding a placeholder
            // to the text needs a matching entry here.
            this._headingFormatParams = new[] { "," };
        }

		#endregion

		#region IObjective members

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

		/// <summary>
		/// Left empty, so time passing never advances or completes this objective.
		/// </summary>
		public void Update(GameTime gameTime)
		{}

		public void QueueBodyMessages(MessageSystem messageSystem)
		{
            // Clearing first drops anything still queued from earlier, so only this lesson plays.
            // The nine messages are enqueued in reading order: three introductions, maneuvers 1 to
            // 4, then two closing notes.
            messageSystem.Clear();
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 10, "There are 4 different maneuvers that can\r\nhelp shake an enemy off your tail,\r\ndodge an attack or collision."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9, "It can also help position your aircraft\r\nfor a better attack."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9, "Hold the maneuver control until you \r\nsee the maneuver begin."));
            // Each message breaks its text into short rows with \r\n.
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 11, "Maneuver #1: Fly the aircraft straight up\r\nand begin the maneuver.\r\nYour aircraft will loop into a dive\r\nmoving into the foreground."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 11, "Maneuver #2: Fly the aircraft straight down\r\nand begin the maneuver.\r\nYour aircraft will loop into a climb\r\nmoving into the background."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 11, "Maneuver #3: Fly the aircraft right\r\nand begin the maneuver.\r\nYour aircraft will turn 180 degrees to the left\r\nmoving into the foreground."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 11, "Maneuver #4: Fly the aircraft left\r\nand begin the maneuver.\r\nYour aircraft will turn 180 degrees to the right\r\nmoving into the background."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9, "After a maneuver is complete\r\nyour plane will slowly\r\ndrift back to center stage."));
            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem, MessageAnimationStyle.FlightSchoolBody, 9, "Tip for experts: Try combining your maneuvers\r\nwith extra speed."));
		}

		#endregion
	}
}
