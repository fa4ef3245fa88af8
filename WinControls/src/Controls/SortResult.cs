/*
 * Pairs a completion flag with an integer result, both set once through the constructor.
 */
namespace WinControls.Controls
{
    public class SortResult
    {
        public bool Completed { get; private set; }
        public int Result { get; private set; }

        public SortResult(bool completed, int result)
        {
            Completed = completed;
            Result = result;
        }
    }
}
