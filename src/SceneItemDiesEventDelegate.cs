/*
 * Handler signature taking a sender and SceneItemEventArgs, for scene-item death events.
 */
#region Using Statements
#endregion

namespace Legends
{
    public delegate void SceneItemDiesEventDelegate(object sender, SceneItemEventArgs e);
}
