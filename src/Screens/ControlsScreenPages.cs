/*
 * Lists the pages of the controls screen; Controls1, with value 0, is the only page.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Screens
{
	public enum ControlsScreenPages
	{
		Controls1 = 0
	}
}
