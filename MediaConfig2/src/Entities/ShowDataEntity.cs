/*
 * Holds the time ranges and the frame search to read, and turns them into option strings. Each
 * range becomes "start%end". Ranges are joined with commas, and the search text gets a "frame="
 * prefix.
 */
namespace MediaConfig2.Entities
{
    public class ReadIntervalData
    {
        public TimeSpan? StartTime { get; private set; }
        public TimeSpan? EndTime { get; private set; }
        public int? Packets { get; private set; }

        public ReadIntervalData(TimeSpan? startTime, TimeSpan? endTime, int? packets)
        {
            StartTime = startTime;
            EndTime = endTime;
            Packets = packets;
        }

        /// <summary>
        /// For example, start 00:00:10 with no end and Packets 5 gives "00:00:10%+#5". When EndTime
        /// is set it wins over Packets. With neither set the result is "00:00:10%". A missing start
        /// leaves the text before "%" empty.
        /// </summary>
        internal string Transform()
        {
            string transform = "";

            if (StartTime != null)
            {
                transform = StartTime.ToString();
            }

            string end= "";
            if (EndTime != null)
            {
                end = EndTime.ToString();
            }
            else if (Packets != null)
            {
                end = "+#" + Packets;
            }

            transform += "%" + end;

            return transform;
        }
    }
 
    public class SearchInFramesData
    {
        public List<ReadIntervalData> ReadIntervals { get; private set; }
        public string Search { get; private set; }

        public SearchInFramesData(List<ReadIntervalData> readIntervals, string search)
        {
            ReadIntervals = readIntervals;
            Search = search;
        }

        /// <summary>
        /// An empty list gives an empty string.
        /// </summary>
        internal string TransformIntervals()
        {
            var readIntervals = ReadIntervals.Select(i => i.Transform());

            return String.Join(",", readIntervals);
        }

        internal string TransformSearch()
        {
            return "frame=" + Search;
        }
    }
}
