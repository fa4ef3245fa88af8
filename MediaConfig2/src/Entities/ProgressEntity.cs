/*
 * Holds a read-only snapshot of one progress report: a whole percentage plus optional time,
 * duration, speed text, frame number and size. Every value is set once by the constructor.
 */
using System;

namespace MediaConfig2.Entities
{
    public class ProgressEntity
    {
        public int Percentage { get; private set; }
        public TimeSpan? Time { get; private set; }
        public TimeSpan? Duration { get; private set; }
        public string Speed { get; private set; }
        public int? Frame { get; private set; }
        /// <summary>
        /// Pairs an optional amount with its unit text, such as a number with its unit label.
        /// </summary>
        public (int? Size, string Unit) Size { get; private set; }

        public ProgressEntity(int percentage, TimeSpan? time, TimeSpan? duration, string speed, int? frame, (int? Size, string Unit) size)
        {
            Percentage = percentage;
            Time = time;
            Duration = duration;
            Speed = speed;
            Frame = frame;
            Size = size;
        }
    }
}
