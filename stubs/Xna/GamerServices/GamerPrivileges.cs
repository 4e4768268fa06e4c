// Stand-in for XNA Game Studio 3.1: GamerPrivileges.
namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        public bool AllowPurchaseContent { get; }
    }
}
