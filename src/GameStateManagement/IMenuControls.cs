/*
 * Read-only menu input flags for select, the four directions, cancel, an alternate select and a
 * marketplace select.
 */
#region Using Statements
#endregion

namespace Legends.GameStateManagement
{
    internal interface IMenuControls
    {
        bool MenuSelect { get; }
        bool MenuUp { get; }
        bool MenuDown { get; }
        bool MenuLeft { get; }
        bool MenuRight { get; }
        bool MenuCancel { get; }
        bool MenuAltSelect { get; }
        bool MenuMarketplaceSelect { get; }
    }
}
