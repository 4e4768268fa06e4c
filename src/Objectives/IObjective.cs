/*
 * Defines what an objective exposes: a settable completion flag, a heading given as format text
 * plus parameters, and calls to update it and queue body messages.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Messages;

namespace Legends.Objectives
{
	public interface IObjective
	{
		bool IsComplete { get; set; }

		string HeadingFormatText { get; set; }

		string[] HeadingFormatParams { get; set; }

		void Update(GameTime gameTime);

		void QueueBodyMessages(MessageSystem messageSystem);
	}
}
