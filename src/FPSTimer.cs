using System;
using System.Diagnostics;
using System.Threading;

namespace Com.Evsator
{
    /// <summary>
    /// Paces a loop at FPS frames a second. Each WaitNextFrame is one frame, due 1/FPS seconds
    /// after the one before, so the number of frames keeps time even when drawing falls behind.
    /// </summary>
    public class FPSTimer
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        // Milliseconds since the start at which the current frame is due.
        private double dueTime;
        private int frameCount;
        private long countStart;
        private int drawnFps;

        public int FPS { get; set; }

        public FPSTimer(int fps)
        {
            this.FPS = fps;
        }

        public int GetFps()
        {
            return this.FPS;
        }

        /// <summary>
        /// Returns when the next frame is due, sleeping until then. A loop that has fallen more
        /// than a second behind starts timing afresh instead of catching up all at once.
        /// </summary>
        public void WaitNextFrame()
        {
            this.dueTime += 1000.0 / this.FPS;
            double now = this.stopwatch.Elapsed.TotalMilliseconds;
            if (now - this.dueTime > 1000)
            {
                this.dueTime = now;
            }
            else if (this.dueTime > now)
            {
                Thread.Sleep((int)Math.Ceiling(this.dueTime - now));
            }
        }

        /// <summary>
        /// False for a frame that is already late, that is when the frame after it is due too, so
        /// that drawing is skipped while the movement keeps time.
        /// </summary>
        public bool IsDraw()
        {
            return this.stopwatch.Elapsed.TotalMilliseconds < this.dueTime + 1000.0 / this.FPS;
        }

        /// <summary>
        /// Counts the frames drawn in each second.
        /// </summary>
        public void CalcFps()
        {
            this.frameCount++;
            long now = this.stopwatch.ElapsedMilliseconds;
            if (now - this.countStart >= 1000)
            {
                this.drawnFps = this.frameCount;
                this.frameCount = 0;
                this.countStart = now;
            }
        }
    }
}
