using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Legends.Extensions;
using Legends.Controls;
using Legends.General;
using Legends.Players;
using Legends.Assets;
using Legends.Menus;
using Legends.Team;
using Legends.Controls.Messages;
using Microsoft.Xna.Framework.Audio;
using Legends.Settings;
using Game = Legends.States.Game;

namespace Legends.Screens
{
    /// <summary>
    /// Values are fixed from zero, so they can match the position of each lobby menu row.
    /// </summary>
    public enum LobbyMenuItems
    {
		ChooseScene = 0,
		ChooseGameSpeed = 1,
		ChooseGoal = 2
    }

	/// <summary>
	/// Inactive comes first with value zero, so an unset player state reads as Inactive.
	/// </summary>
	public enum LobbyPlayerState
	{
		Inactive,
		ChoosingAircraft,
		Ready
	}
}
