/*
 * Holds one search result: the best distance, its ordering index and the elapsed milliseconds,
 * printed as text.
 */
namespace CudafyTsp
{
    internal class Answer
    {
        public float Distance;
        public long Permutation;
        public long Milliseconds;

        public override string ToString()
        {
            return "Distance = " + Distance + ", Permutation = " + Permutation + ", Miliseconds = " + Milliseconds;
        }
    }
}
