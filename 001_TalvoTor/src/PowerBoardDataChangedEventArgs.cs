/*
 * Event arguments carrying power-board readings as an object array, alongside the error,
 * cancellation flag and state kept by AsyncCompletedEventArgs.
 */
using System;
using System.ComponentModel;

namespace TalvoTor
{
    public class PowerBoardDataChangedEventArgs : AsyncCompletedEventArgs
    {
        private object[] _data = null;
        public PowerBoardDataChangedEventArgs(object[] pList, Exception e, bool cancelled, object state)
            : base(e, cancelled, state)
        {
            // Keeps the caller's array reference, not a copy, and accepts null.
            _data = pList;
        }

        public object[] Data
        {
            get
            {
                return _data;
            }
        }
    }
}
