/*
 * Describes one flight school step about holding a control to widen the view. The heading text and
 * its single format argument are set in the constructor and exposed for display. Update does
 * nothing, so IsComplete changes only when outside code sets it. QueueBodyMessages clears the
 * message system and then queues a single nine-second body message about releasing the control.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Legends.Common;
using System.Xml.Serialization;
using Legends.Messages;
using Legends.Screens;

namespace Legends.Objectives
{
    class FlightSchoolObjectiveZoomOut : IObjective
    {
        bool _isComplete;
        string _headingFormatText;
        string[] _headingFormatParams;
        /// <summary>
        /// The {0} in the heading is filled from the one-element parameter array set beside it.
        /// </summary>
        public FlightSchoolObjectiveZoomOut()
        {
			_headingFormatText = "Hold {0} to zoom-out your view and see more.";
			_headingFormatParams = new string[]{ "&" };
        }

        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
            set
            {
                _isComplete = value;
            }
        }

        public string HeadingFormatText
        {
            get
            {
                return _headingFormatText;
            }
            set
            {
                _headingFormatText = value;
            }
        }


        public string[] HeadingFormatParams
        {
            get
            {
                return _headingFormatParams;
            }
            set
            {
                _headingFormatParams = value;
            }
        }

        /// <summary>
        /// This step has no per-frame logic, so completion must come through the IsComplete setter.
        /// </summary>
        public void Update(GameTime gameTime)
        {
           
        }

        public void QueueBodyMessages(MessageSystem messageSystem)
        {
            // Clearing first means only this step's body text is queued, replacing anything left
            // from earlier messages.
            messageSystem.Clear();
            messageSystem.EnqueueMessage
            (
                new GenericTextMessage
                (
                    messageSystem,
                    MessageAnimationStyle.FlightSchoolBody,
                    9f,
                    "Release {0} and your view will return to normal.",
					new string[]{ "&" }
                )                
            );
        }        
    }
}
