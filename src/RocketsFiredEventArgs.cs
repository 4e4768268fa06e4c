/*
 * Event data for rocket firing: an integer amount and a response-requested flag, both plain
 * read-write properties over private fields, handed to handlers matching RocketsFiredEventDelegate
 * together with the sender.
 */
#region Using Statements
using System;
#endregion

namespace Legends
{
    /// <summary>
    /// The arguments object is a class instance, so any change a handler makes to Amount or
    /// ResponseRequested is visible to whoever raised the event.
    /// </summary>
    public delegate void RocketsFiredEventDelegate(object sender, RocketsFiredEventArgs e);

    /// <summary>
    /// Rockets fired event arguments.
    /// </summary>
    public class RocketsFiredEventArgs : EventArgs
    {
        #region Data Members

        private int _amount;
        private bool _responseRequested;
        #endregion

        #region Public Properties

        /// <summary>
        /// The amount.
        /// </summary>
        public int Amount
        {
            get { return this._amount; }
            set { this._amount = value; }
        }

        /// <summary>
        /// Response requested.
        /// </summary>
        public bool ResponseRequested
        {
            get { return this._responseRequested; }
            set { this._responseRequested = value; }
        }
        #endregion
    }
}
