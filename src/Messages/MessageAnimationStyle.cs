/*
 * Names the animation styles a message can be shown with, each pinned to an explicit value from 0
 * through 8, so every name keeps a fixed number.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Legends.Objectives;

namespace Legends.Messages
{
	public enum MessageAnimationStyle
	{
		Default = 0,
		PlayerInGame = 1,
		CreditHeading = 2,
		CreditName = 3,
		CreditNameAlt = 4,
		GlobalHint =	5,
		Countdown = 6,
		TimeRemaining = 7,
		FlightSchoolBody = 8
		
	}
}
