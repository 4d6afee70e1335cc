// Stand-in for CUDAfy.NET (GThread): a GPU thread simulated by a CPU thread; see KernelRunner.
using System.Collections.Generic;
using System.Threading;

namespace Cudafy
{
    /// <summary>One GPU thread of a launch; shared memory and the barrier belong to its block.</summary>
    public class GThread
    {
        private readonly BlockState _block;

        internal GThread(dim3 threadIdx, dim3 blockIdx, dim3 blockDim, dim3 gridDim, BlockState block)
        {
            this.threadIdx = threadIdx;
            this.blockIdx = blockIdx;
            this.blockDim = blockDim;
            this.gridDim = gridDim;
            _block = block;
        }

        public dim3 threadIdx { get; }
        public dim3 blockIdx { get; }
        public dim3 blockDim { get; }
        public dim3 gridDim { get; }

        /// <summary>The block's array of that name: made zeroed by its first caller, then shared.</summary>
        public T[,] AllocateShared<T>(string name, int x, int y)
        {
            lock (_block)
            {
                if (!_block.Shared.TryGetValue(name, out object array))
                    _block.Shared[name] = array = new T[x, y];
                return (T[,])array;
            }
        }

        /// <summary>Waits until every thread of the block has arrived.</summary>
        public void SyncThreads()
        {
            Barrier barrier;
            lock (_block)
                barrier = _block.Barrier ?? (_block.Barrier = new Barrier(_block.Threads));
            barrier.SignalAndWait(_block.Cancel);
        }
    }

    internal class BlockState
    {
        public readonly Dictionary<string, object> Shared = new Dictionary<string, object>();
        public readonly int Threads;
        public readonly CancellationToken Cancel;
        public Barrier Barrier;

        public BlockState(int threads, CancellationToken cancel)
        {
            Threads = threads;
            Cancel = cancel;
        }
    }
}
