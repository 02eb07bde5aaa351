/*
 * Event data carrying a frame rate and scroll distance from a speed dialog to its handler, plus
 * the delegate type for that event.
 */
using System;

namespace TLBar
{
    public class SpeedDialogApplyEventArgs : System.EventArgs
    {
        int _fps;
        double _scrollDistance;


        /// <summary>
        /// Values are stored as given, with no range check.
        /// </summary>
        public SpeedDialogApplyEventArgs(int fps, double scrollDistance)
        {
            this._fps = fps;
            this._scrollDistance = scrollDistance;
        }



        public int Fps
        {
            get { return this._fps; }
            set { this._fps = value; }
        }

        public double ScrollDistance
        {
            get { return this._scrollDistance; }
            set { this._scrollDistance = value; }
        }
    }



    public delegate void SpeedDialogApplyEventHandler(object sender, SpeedDialogApplyEventArgs a);
}
