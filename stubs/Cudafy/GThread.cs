// Stand-in for CUDAfy.NET (GThread): a GPU thread simulated by a CPU thread; see KernelRunner.
using System.Collections.Generic;
using System.Threading;

namespace Cudafy
{
    /// <summary>One GPU thread of a launch; shared memory and the barrier belong to its block.</summary>
    public class GThread
    {
        private BlockState _block;

        internal GThread(dim3 threadIdx, dim3 blockDim, dim3 gridDim)
        {
            this.threadIdx = threadIdx;
            this.blockDim = blockDim;
            this.gridDim = gridDim;
        }

        /// <summary>The block this thread runs in now; a CPU thread runs one GPU thread in several blocks.</summary>
        internal BlockState Block
        {
            set
            {
                _block = value;
                blockIdx = value.BlockIdx;
            }
        }

        public dim3 threadIdx { get; }
        public dim3 blockIdx { get; private set; }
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
            int generation = Volatile.Read(ref _block.Generation);
            if (Interlocked.Increment(ref _block.Arrived) == _block.Threads)
            {
                _block.Arrived = 0;
                Interlocked.Increment(ref _block.Generation);
                return;
            }
            while (generation == Volatile.Read(ref _block.Generation))
            {
                _block.Cancel.ThrowIfCancellationRequested();
                Thread.Yield();
            }
        }
    }

    internal class BlockState
    {
        public readonly Dictionary<string, object> Shared = new Dictionary<string, object>();
        public readonly dim3 BlockIdx;
        public readonly int Threads;
        public readonly CancellationToken Cancel;
        public int Arrived;
        public int Generation;

        public BlockState(dim3 blockIdx, int threads, CancellationToken cancel)
        {
            BlockIdx = blockIdx;
            Threads = threads;
            Cancel = cancel;
        }
    }
}
