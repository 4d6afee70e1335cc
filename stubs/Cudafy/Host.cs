// Stand-in for CUDAfy.NET (Cudafy.Host): one simulated device that runs kernels on the CPU. Device
// arrays are host arrays that the device tracks by reference; launches finish before they return.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Cudafy.Host
{
    public class CudafyHostException : CudafyException
    {
        public CudafyHostException(string message) : base(message)
        {
        }
    }

    public static class CudafyHost
    {
        private static readonly Dictionary<string, GPGPU> Devices = new Dictionary<string, GPGPU>();

        /// <summary>
        /// Always one device, whatever type is asked for. CUDAfy instead counts the GPUs actually
        /// present, so a loop over ids here only ever sees id 0.
        /// </summary>
        public static int GetDeviceCount(eGPUType type) => 1;

        public static IEnumerable<GPGPUProperties> GetDeviceProperties(eGPUType type, bool useAdvanced = true)
        {
            return Enumerable.Range(0, GetDeviceCount(type)).Select(id => GetDevice(type, id).GetDeviceProperties(useAdvanced));
        }

        /// <summary>One device object per type and id, as long as the process runs.</summary>
        public static GPGPU GetDevice(eGPUType type = eGPUType.Cuda, int deviceId = 0)
        {
            if (deviceId < 0 || deviceId >= GetDeviceCount(type))
                throw new CudafyHostException("There is no " + type + " device " + deviceId + ".");
            lock (Devices)
            {
                string key = type + "/" + deviceId;
                if (!Devices.TryGetValue(key, out GPGPU gpu))
                    Devices[key] = gpu = new SimulatedCpuGPGPU(deviceId);
                return gpu;
            }
        }
    }

    public class GPGPUProperties
    {
        public int DeviceId { get; internal set; }
        public string Name { get; internal set; }
        public string PlatformName { get; internal set; }
        public Version Capability { get; internal set; }
        public int ClockRate { get; internal set; }
        public bool IsSimulated { get; internal set; }
        public ulong TotalMemory { get; internal set; }
        public int TotalConstantMemory { get; internal set; }
        public int MemoryPitch { get; internal set; }
        public int TextureAlignment { get; internal set; }
        public int SharedMemoryPerBlock { get; internal set; }
        public int RegistersPerBlock { get; internal set; }
        public int WarpSize { get; internal set; }
        public int MaxThreadsPerBlock { get; internal set; }
        public dim3 MaxThreadsSize { get; internal set; }
        public dim3 MaxGridSize { get; internal set; }
    }

    public abstract class GPGPU
    {
        private readonly HashSet<object> _memory = new HashSet<object>();
        private readonly List<CudafyModule> _modules = new List<CudafyModule>();
        private bool _multithreading;

        protected GPGPU(int deviceId)
        {
            DeviceId = deviceId;
        }

        protected int DeviceId { get; }

        public abstract GPGPUProperties GetDeviceProperties(bool useAdvanced = true);

        /// <summary>
        /// The body is empty here. On a real device, this call makes the device's context current
        /// for the calling thread.
        /// </summary>
        public void SetCurrentContext()
        {
        }

        public void EnableMultithreading() => _multithreading = true;

        public void DisableMultithreading() => _multithreading = false;

        /// <summary>The CPU device has no context to hold; Lock only asks for multithreading to be on.</summary>
        public void Lock()
        {
            if (!_multithreading)
                throw new CudafyHostException("Multithreading is not enabled.");
        }

        public void Unlock()
        {
        }

        /// <summary>Launches run to the end before they return, so there is nothing to wait for.</summary>
        public void Synchronize()
        {
        }

        public void LoadModule(CudafyModule module, bool unload = true)
        {
            lock (_modules)
            {
                if (unload)
                    _modules.Clear();
                _modules.Add(module);
            }
        }

        public bool IsModuleLoaded(string moduleName)
        {
            lock (_modules)
                return _modules.Any(m => m.Name == moduleName);
        }

        public void Launch<T1, T2, T3, T4, T5, T6>(dim3 gridSize, dim3 blockSize, Action<GThread, T1, T2, T3, T4, T5, T6> kernel,
            T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6)
        {
            CheckArguments(t1, t2, t3, t4, t5, t6);
            KernelRunner.Run(gridSize, blockSize, () => thread => kernel(thread, t1, t2, t3, t4, t5, t6));
        }

        /// <summary>Runs the [Cudafy] method of that name from the loaded modules.</summary>
        public void Launch(dim3 gridSize, dim3 blockSize, string methodName, params object[] arguments)
        {
            MethodInfo kernel;
            lock (_modules)
                kernel = _modules.SelectMany(m => m.Types).Where(t => t != null)
                    .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(CudafyAttribute), false));
            if (kernel == null)
                throw new CudafyHostException("No kernel " + methodName + " in the loaded modules.");
            CheckArguments(arguments);
            KernelRunner.Run(gridSize, blockSize, () =>
            {
                var all = new object[arguments.Length + 1];
                arguments.CopyTo(all, 1);
                return thread =>
                {
                    all[0] = thread;
                    try
                    {
                        kernel.Invoke(null, all);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                };
            });
        }

        /// <summary>gpu.Launch(grid, block).KernelName(arguments) launches that kernel.</summary>
        public dynamic Launch(dim3 gridSize, dim3 blockSize, int streamId = -1)
        {
            // The stream id is ignored, so every launch runs to the end at once. In CUDAfy, the id
            // picks the stream the launch is queued on.
            return new DynamicLauncher(this, gridSize, blockSize);
        }

        public T[] Allocate<T>(int count) => Track(new T[count]);

        public T[,,] Allocate<T>(T[,,] hostArray)
        {
            return Track(new T[hostArray.GetLength(0), hostArray.GetLength(1), hostArray.GetLength(2)]);
        }

        public T[] CopyToDevice<T>(T[] hostArray) => Track((T[])hostArray.Clone());

        public T[,,] CopyToDevice<T>(T[,,] hostArray) => Track((T[,,])hostArray.Clone());

        public void CopyToDevice<T>(T[] hostArray, T[] devArray)
        {
            Array.Copy(hostArray, Device(devArray), hostArray.Length);
        }

        /// <summary>Offsets and count are in elements of T.</summary>
        public unsafe void CopyToDevice<T>(IntPtr hostArray, int hostOffset, T[] devArray, int devOffset, int count) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            GCHandle pin = GCHandle.Alloc(Device(devArray), GCHandleType.Pinned);
            try
            {
                Buffer.MemoryCopy((byte*)hostArray + (long)hostOffset * size, (byte*)pin.AddrOfPinnedObject() + (long)devOffset * size,
                    (long)(devArray.Length - devOffset) * size, (long)count * size);
            }
            finally
            {
                pin.Free();
            }
        }

        public unsafe void CopyFromDevice<T>(T[] devArray, int devOffset, IntPtr hostArray, int hostOffset, int count) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (devOffset + count > Device(devArray).Length)
                throw new ArgumentOutOfRangeException(nameof(count));
            GCHandle pin = GCHandle.Alloc(devArray, GCHandleType.Pinned);
            try
            {
                Buffer.MemoryCopy((byte*)pin.AddrOfPinnedObject() + (long)devOffset * size, (byte*)hostArray + (long)hostOffset * size,
                    (long)count * size, (long)count * size);
            }
            finally
            {
                pin.Free();
            }
        }

        public void CopyFromDevice<T>(T[,,] devArray, T[,,] hostArray)
        {
            Array.Copy(Device(devArray), hostArray, devArray.Length);
        }

        public void CopyFromDevice<T>(T[] devArray, T[] hostArray)
        {
            Array.Copy(Device(devArray), hostArray, hostArray.Length);
        }

        public void CopyOnDevice<T>(T[] srcDevArray, T[] dstDevArray)
        {
            Array.Copy(Device(srcDevArray), Device(dstDevArray), Math.Min(srcDevArray.Length, dstDevArray.Length));
        }

        public bool IsOnGPU(object devArray)
        {
            lock (_memory)
                return devArray != null && _memory.Contains(devArray);
        }

        public void Free(object devArray)
        {
            lock (_memory)
                if (!_memory.Remove(Device(devArray)))
                    throw new CudafyHostException("Data is not on the device.");
        }

        public void FreeAll()
        {
            lock (_memory)
                _memory.Clear();
        }

        internal T Device<T>(T devArray)
        {
            if (!IsOnGPU(devArray))
                throw new CudafyHostException("Data is not on the device.");
            return devArray;
        }

        private T Track<T>(T devArray)
        {
            lock (_memory)
                _memory.Add(devArray);
            return devArray;
        }

        private void CheckArguments(params object[] arguments)
        {
            for (int i = 0; i < arguments.Length; i++)
                if (arguments[i] is Array && !IsOnGPU(arguments[i]))
                    throw new ArgumentException("Argument " + i + " of type " + arguments[i].GetType() + " is not on the GPU.");
        }

        private class DynamicLauncher : DynamicObject
        {
            private readonly GPGPU _gpu;
            private readonly dim3 _grid;
            private readonly dim3 _block;

            public DynamicLauncher(GPGPU gpu, dim3 grid, dim3 block)
            {
                _gpu = gpu;
                _grid = grid;
                _block = block;
            }

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                _gpu.Launch(_grid, _block, binder.Name, args);
                result = null;
                return true;
            }
        }
    }

    /// <summary>The stand-in's only device: it says it is a simulated GPU running on the CPU.</summary>
    public sealed class SimulatedCpuGPGPU : GPGPU
    {
        internal SimulatedCpuGPGPU(int deviceId) : base(deviceId)
        {
        }

        public override GPGPUProperties GetDeviceProperties(bool useAdvanced = true)
        {
            // The values are fixed and useAdvanced is ignored. ClockRate, TotalMemory,
            // TotalConstantMemory, MemoryPitch, TextureAlignment and RegistersPerBlock stay 0.
            // WarpSize is 1, where CUDA hardware reports 32.
            return new GPGPUProperties
            {
                DeviceId = DeviceId,
                Name = "Simulated GPU on the CPU (" + Environment.ProcessorCount + " cores)",
                PlatformName = "CPU stand-in",
                Capability = new Version(1, 0),
                IsSimulated = true,
                SharedMemoryPerBlock = 48 * 1024,
                WarpSize = 1,
                MaxThreadsPerBlock = 1024,
                MaxThreadsSize = new dim3(1024, 1024, 64),
                MaxGridSize = new dim3(65535, 65535, 1)
            };
        }
    }
}
