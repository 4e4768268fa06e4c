using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Legends.GameStateManagement;
using Legends.Common;
using Microsoft.Xna.Framework.Content;

namespace Legends.Screens
{
	class BackgroundScreen : GameScreen
	{
		#region Fields

		private  Texture2D  backgroundTexture;
		private  ContentManager content;

		#endregion

		#region Initialization


		/// <summary>
		/// Constructor.
		/// </summary>
		public BackgroundScreen()
		{
			//
			// The Background screen is just a static image
			//
			TransitionOnTime = TimeSpan.FromSeconds(0.5);			
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		public override void LoadContent()
		{
			// The ContentManager is created once and reused if LoadContent runs again, so the
			// texture is not reloaded into a second manager.
			if (content == null)
			{
				content = new ContentManager(ScreenManager.Game.Services);
			}

			// Backgrounds
			backgroundTexture = content.Load<Texture2D>("Content/Textures/splash");
		}

		public override void UnloadContent()
		{
			// Unloading the private manager frees only the splash texture, leaving assets in the
			// game's shared content manager untouched.
			content.Unload();
		}

		#endregion

		#region Update and Draw


		/// <summary>
		/// Updates the background screen. Unlike most screens, this should not
		/// transition off even if it has been covered by another screen: it is
		/// supposed to be covered, after all! This overload forces the
		/// coveredByOtherScreen parameter to false in order to stop the base
		/// Update method wanting to transition off.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, false);
		}


		/// <summary>
		/// Draws the background screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
			// Scales the splash to keep its aspect ratio inside the viewport, centred, so the
			// image is not stretched on splitscreen or widescreen.
			Rectangle fullscreen = LayoutManager.GetAspectCorrectRectForTexture(backgroundTexture,
																							PointAlignment.MiddleCenter,
																							viewport);

			byte fade = TransitionAlpha;

			// Blending is off, so the splash draws opaque and the fade comes only from darkening
			// the tint toward black by TransitionAlpha.
			ScreenManager.SpriteBatch.Begin(SpriteBlendMode.None);

			ScreenManager.SpriteBatch.Draw(backgroundTexture, fullscreen,
											new Color(fade, fade, fade));

			ScreenManager.SpriteBatch.End();
		}

		#endregion

	}
}
