/*
 * Picks an OpenCL device, loads or translates the kernel module, and then moves 8-bit
 * three-channel images and a colour LUT between host and device memory so the cubic LUT kernel can
 * run on each pixel. The device and module are static and shared by all instances, while each
 * instance keeps its own image and LUT buffers. Callers construct the service, check IsAvailable,
 * call UploadLUT3D and UploadImage, run ExecuteCUCUBELUT3DApply, then DownloadImageTo into an
 * image of the same size. Uploads, downloads, frees and the launch are bracketed by Lock and
 * Unlock, which the device needs once multithreading is enabled.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using BrinoNix.Cudafy.Helpers;
using BrinoNix.Cudafy.ImageProcessors;
using BrinoNix.Cudafy.ValueObjects;
using log4net;
using log4net.Config;
using OpenCvSharp;

namespace BrinoNix.Cudafy.Service
{
    /// <summary>
    /// General GPGPU (CUDA/OpenCL) service functions focused on image processing.
    /// Main initialization of all code have to go through it.
    /// </summary>
    public class GPGPUService
    {
        /// <summary>
        /// Logger named after the declaring type, so log lines from this service are grouped under
        /// its class name.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Static, so every new instance overwrites the device and module that earlier instances
        /// were using.
        /// </summary>
        private static GPGPU _gpu = null;
        private static CudafyModule _km = null;
        /// <summary>
        /// Per-instance device buffers; both are structs, so their fields are written in place on
        /// these fields.
        /// </summary>
        private GPGPUImage _image;
        private GPGPULUT3D _lut3D;

        /// <summary>
        /// Static constructor. Sets default values and configures log4net.
        /// </summary>
        static GPGPUService()
        {
            // Reads the log4net settings from the application configuration once, before any
            // instance logs.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// First step for all functions.
        /// It creates the Cudafy module first for the best available GPGPU device automatically filtering.
        /// After the module is prepared successfully then the GPGPU is ready for image processing.
        /// Initialization failures are logged and leave <see cref="IsAvailable"/> false.
        /// </summary>
        public GPGPUService()
        {
            // Stays false unless every step below succeeds, so any early return or exception
            // leaves the service unusable.
            IsAvailable = false;
            _log.Info("Initializing GPGPU svc");
            _image = new GPGPUImage();
            _lut3D = new GPGPULUT3D();
            try
            {
                // Translator settings must be set before CudafyTranslator.Cudafy runs below.
                CudafyTranslator.GenerateDebug = false;
                CudafyTranslator.DeleteTempFiles = true;
                // GetBestDevice also sets the target and translator language; a null result means
                // no devices were counted.
                if ((_gpu = GetBestDevice(eGPUType.OpenCL)) == null)
                {
                    _log.Info(string.Format("No suitable {0} devices found.", CudafyModes.Target));
                    return;
                }

                _gpu.SetCurrentContext();
                // From here on the device must be locked by the calling thread around each use.
                _gpu.EnableMultithreading();

                // Load or compile if not existing
                _km = CudafyModule.TryDeserialize(this.GetType().Name);
                // A missing cache, or one whose checksums no longer match the kernel types, forces
                // translation again; the new module is then saved under the class name for the
                // next start.
                if (_km == null || !_km.TryVerifyChecksums())
                {
                    _km = CudafyTranslator.Cudafy(
                        typeof(RGBFloat), typeof(RGBByte),
                        typeof(CUCUBELUT3D));
                    _km.Name = this.GetType().Name;
                    _km.Serialize(this.GetType().Name);
                }

                try
                {
                    _gpu.Lock();
                    // The rethrow below is handled by the outer catch after the finally has
                    // unlocked, so load failures are logged twice and still leave IsAvailable
                    // false.
                    _gpu.LoadModule(_km, true);
                }
                catch (CudafyException ex)
                {
                    _log.Error("Failed to load GPGPU module.", ex);
                    throw;
                }
                finally
                {
                    _gpu.Unlock();
                }

                _log.Info("GPGPU processing is available");
                IsAvailable = true;
            }
            catch (Exception ex)
            {
                _log.Error("Failed to create GPGPU service. Reason:" + ex.Message, ex);
                try
                {
                    // Logs a per-device report to help explain the failure; a failure here is only
                    // logged so the constructor never throws.
                    _log.Info(GetCompatibleDeviceProperties());
                }
                catch
                {
                    _log.Error("Failed to get compatible devices info");
                }
            }
        }

        #region Class Properties

        /// <summary>
        /// Indicates if the GPGPU was successfully initialized during consctructor. Can be used when operations were dispatched to GPU manually.
        /// </summary>
        internal bool IsAvailable { get; private set; }

        /// <summary>
        /// True only when the service initialised and the LUT array is still resident on the
        /// device, so it turns false after Cleanup or UnloadLUT3D.
        /// </summary>
        internal bool IsLUT3DLoaded
        {
            get { return IsAvailable && _gpu != null && _lut3D.DevData != null && _gpu.IsOnGPU(_lut3D.DevData); }
        }

        #endregion

        #region Class Functions

        /// <summary>
        /// Releases all allocated memory on GPU.
        /// Invalidates all created images on GPU and the LUT3D loaded.
        /// </summary>
        public void Cleanup()
        {
            if (!IsAvailable) return;
            // Frees every device allocation at once; the DevData references remain but IsOnGPU
            // then reports them absent, so the next upload reallocates.
            _gpu.FreeAll();
        }

        /// <summary>
        /// Copies the <see cref="GPGPUImage"/> from video card to system memory.
        /// You can use this function after you have succesfully called <see cref="UploadImage"/>.
        /// <para>The destination image needs to be initialized before call with correct <see cref="IplImage.Size"/>.
        /// Also it needs to have the same allocated properties as the source image i.e.: <see cref="IplImage.Depth"/>
        /// and <see cref="IplImage.NChannels"/> which can be obtained from the image.</para>
        /// </summary>
        /// <param name="dst">The destination image on system memory.</param>
        internal void DownloadImageTo(IplImage dst)
        {
            // Validation runs even when the GPU is unavailable, so a mismatched destination always
            // throws before anything is copied.
            if (dst.Size != _image.Size.ToCvSize() || dst.NChannels != 3 || dst.Depth != BitDepth.U8)
            {
                throw new ArgumentException("Incorrect destination image Size, BitDepth or NChannels", "dst");
            }

            // When the GPU is unavailable or nothing was uploaded, the method returns without
            // touching dst.
            if (IsAvailable && _gpu != null && _image.DevData != null && !_image.Size.IsEmpty)
            {
                try
                {
                    _gpu.Lock();
                    // Copies ImageSize / 3 RGBByte elements, the same count UploadImage allocated,
                    // so padded rows come back intact.
                    _gpu.CopyFromDevice(_image.DevData, 0, dst.ImageData, 0, dst.ImageSize / dst.NChannels);
                }
                catch (Exception ex)
                {
                    const string msg = "Image download from GPGPU failed.";
                    _log.Error(msg, ex);
                    throw new Exception(msg, ex);
                }
                finally
                {
                    _gpu.Unlock();
                }
            }
        }

        /// <summary>
        /// Executes the basic cubic 3dLUT transformation.
        /// The kernel parameters are a 3d cube vector with floating numbers in range 0..255, 
        /// size (edge lenght) of the cube vector, the image on the GPGPU to perform the transformation on.
        /// </summary>
        internal void ExecuteCUCUBELUT3DApply()
        {
            // Returns silently when no LUT is resident; the image buffer is not checked here.
            if (!_lut3D.IsLoaded(_gpu)) return;

            // 32x8 threads per block with enough blocks to cover the image, e.g. 1920x1080 gives
            // 60x135 blocks; for a 100-pixel width, 4 blocks span 128 columns and the kernel skips
            // columns 100 to 127.
            dim3 threadCount = new dim3(32, 8);
            dim3 gridCount = new dim3((int)Math.Ceiling(1.0 * _image.Size.Width / threadCount.x), (int)Math.Ceiling(1.0 * _image.Size.Height / threadCount.y));
            
            _gpu.Lock();
            try
            {
                // Reloads the module if it is no longer registered on the device under the class
                // name.
                if (!_gpu.IsModuleLoaded(this.GetType().Name))
                {
                    _km.SuppressWindow = true;
                    _gpu.LoadModule(_km, true);
                }

                // Argument order must match CUCUBELUT3D.Launch: LUT, edge size, pixels, width,
                // height and row stride in bytes.
                _gpu.Launch(gridCount, threadCount,
                    CUCUBELUT3D.Launch,
                    _lut3D.DevData, _lut3D.Size,
                    _image.DevData,
                    _image.Size.Width, _image.Size.Height,
                    _image.WidthStep);
                // Waits for the kernel to finish before unlocking, so a following DownloadImageTo
                // reads the transformed pixels.
                _gpu.Synchronize();
            }
            finally
            {
                _gpu.Unlock();
            }
        }

        /// <summary>
        /// Frees the image data on GPU. You can call this method without concern as it will not deallocate already deallocated graphic card memory.
        /// </summary>
        internal void UnloadImage()
        {
            // Only unload if it is loaded.
            try
            {
                if (IsAvailable && _gpu != null)
                {
                    _gpu.Lock();
                    // The IsOnGPU check keeps repeated calls, or calls after Cleanup, from freeing
                    // the same memory twice.
                    if (_image.DevData != null && _gpu.IsOnGPU(_image.DevData))
                    {
                        _gpu.Free(_image.DevData);
                    }
                    _gpu.Unlock();
                }
            }
            catch (CudafyException ex)
            {
                const string msg = "Image unloading from GPGPU failed.";
                _log.Error(msg, ex);
                throw new Exception(msg, ex);
            }
        }

        /// <summary>
        /// Frees the LUT3D data on GPU. You can call this method without concern as it will not deallocate already deallocated graphic card memory.
        /// </summary>
        internal void UnloadLUT3D()
        {
            // Only unload if it is loaded.
            try
            {
                // Same pattern as UnloadImage, applied to the LUT buffer.
                if (IsAvailable && _gpu != null)
                {
                    _gpu.Lock();
                    if (_lut3D.DevData != null && _gpu.IsOnGPU(_lut3D.DevData))
                    {
                        _gpu.Free(_lut3D.DevData);
                    }
                    _gpu.Unlock();
                }
            }
            catch (CudafyException ex)
            {
                const string msg = "LUT3D unloading from GPGPU failed.";
                _log.Error(msg, ex);
                throw new Exception(msg, ex);
            }
        }

        /// <summary>
        /// Checks that the image is usable, 8-bit and three-channel, then copies its pixels into a
        /// device buffer that is reused while the size stays the same. If the GPU is unavailable,
        /// it validates and then does nothing.
        /// </summary>
        internal void UploadImage(IplImage image)
        {
            #region Verify Image

            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            if (image.IsDisposed)
            {
                throw new ArgumentException("Image is disposed", "image");
            }

            if (image.Depth != BitDepth.U8)
            {
                throw new ArgumentException("Image BitDepth needs to be U8", "image");
            }

            if (image.NChannels != 3)
            {
                throw new ArgumentException("Image has to have 3 channels", "image");
            }

            #endregion
            if (IsAvailable && _gpu != null)
            {
                // Reallocates only when no buffer is resident or the size changed, e.g. uploading
                // 1280x720 after 1920x1080 frees the old buffer and allocates a new one.
                if (!_image.IsLoaded(_gpu) || ((_image.DevData != null) && (_image.Size != image.Size.ToSize())))
                {
                    // 1) force unload
                    this.UnloadImage();

                    // 2) alloc mem
                    _gpu.Lock();
                    try
                    {
                        // One RGBByte per three bytes of ImageSize, which spans WidthStep times
                        // Height, so row padding is included; e.g. 5760 x 1080 bytes gives
                        // 2,073,600 elements.
                        this._image.DevData = _gpu.Allocate<RGBByte>(image.ImageSize / image.NChannels);
                    }
                    finally
                    {
                        _gpu.Unlock();
                    }

                    // 3) update image params
                    _image.Size = image.Size.ToSize();
                    // The stride is kept for the kernel, which finds a pixel as x + y * (WidthStep
                    // / 3).
                    _image.WidthStep = image.WidthStep;
                }
                try
                {
                    _gpu.Lock();
                    _gpu.CopyToDevice(image.ImageData, 0, _image.DevData, 0,
                        image.ImageSize / image.NChannels);
                }
                catch (CudafyException ex)
                {
                    // Resetting clears DevData, so IsLoaded reports false and the next upload
                    // allocates afresh.
                    _image = new GPGPUImage();
                    const string msg = "Image loading on GPGPU failed.";
                    _log.Error(msg, ex);
                    throw new CudafyException(ex, msg);
                }
                finally
                {
                    _gpu.Unlock();
                }
            }
        }

        /// <summary>
        /// Normalises a size-cubed, three-channel LUT from its per-channel domains to 0..255
        /// floats, then replaces any resident LUT on the device with it.
        /// </summary>
        internal void UploadLUT3D(float[,,,] lut3d, int size,
            float rDomainMin, float gDomainMin, float bDomainMin, float rDomainMax, float gDomainMax, float bDomainMax)
        {
            // Sizes outside 2..256 are rejected before any conversion or device work.
            if (size < 2 || size > 256)
            {
                throw new ArgumentOutOfRangeException("size", "LUT size needs to be in range 2 to 256");
            }

            // Change LUT data from float[,,,] to CUDALUT with [,,,] but using RGBFloat :)
            RGBFloat[, ,] cubeLUT = new RGBFloat[size, size, size];
            // Each iteration writes only its own cubeLUT[x, *, *] slice, so the parallel loop
            // needs no locking.
            Parallel.For(0, size, delegate(int x)
                                      {
                                          for (int y = 0; y < size; y++)
                                          {
                                              for (int z = 0; z < size; z++)
                                              {
                                                  // Adjust color from range to 0..255 with clamping range to 0 and 255
                                                  float clr = ((lut3d[x, y, z, 0] - rDomainMin) / (rDomainMax - rDomainMin)) * 255;
                                                  // Example with domain 0..1: 0.5 becomes 127.5 and
                                                  // 1.2 becomes 306, clamped to 255. If a domain's max
                                                  // equals its min, the division yields infinity,
                                                  // clamped to 0 or 255, or NaN for a value equal to
                                                  // min, which passes both checks unchanged.
                                                  if (clr > 255)
                                                      clr = 255;
                                                  else if (clr < 0)
                                                      clr = 0;
                                                  cubeLUT[x, y, z].R = clr;

                                                  // Channel index 1 of the input holds green,
                                                  // normalised with the green domain.
                                                  clr = ((lut3d[x, y, z, 1] - gDomainMin) / (gDomainMax - gDomainMin)) * 255;
                                                  if (clr > 255)
                                                      clr = 255;
                                                  else if (clr < 0)
                                                      clr = 0;
                                                  cubeLUT[x, y, z].G = clr;

                                                  // Channel index 2 holds blue, normalised with the
                                                  // blue domain.
                                                  clr = ((lut3d[x, y, z, 2] - bDomainMin) / (bDomainMax - bDomainMin)) * 255;
                                                  if (clr > 255)
                                                      clr = 255;
                                                  else if (clr < 0)
                                                      clr = 0;
                                                  cubeLUT[x, y, z].B = clr;
                                              }
                                          }
                                      });
            // The old LUT is freed before the new copy is made, so even a failed copy leaves no
            // old LUT resident.
            this.UnloadLUT3D();
            try
            {
                if (IsAvailable && _gpu != null)
                {
                    _gpu.Lock();
                    _lut3D.DevData = _gpu.CopyToDevice(cubeLUT);
                    // Recovers the edge length from the element count, e.g. 33³ = 35937 and
                    // 35937^0.333333 ≈ 32.9999, which rounds to 33.
                    _lut3D.Size = (int)Math.Round(Math.Pow(cubeLUT.Length, 0.333333));
                }
            }
            catch (CudafyException ex)
            {
                _log.Error("LUT3D loading on GPGPU failed.", ex);
                throw new Exception("LUT3D loading on GPGPU failed.", ex);
            }
            finally
            {
                // Unlocks only under the same condition that took the lock above.
                if (IsAvailable && _gpu != null) _gpu.Unlock();
            }
        }

        #endregion

        #region Class Helpers
        /// <summary>
        /// Sets the Cudafy target and translator language, then picks one device by preference:
        /// NVIDIA platform, Intel HD Graphics, AMD platform, Intel Core processor, else the first
        /// listed.
        /// </summary>
        private static GPGPU GetBestDevice(eGPUType type)
        {
            CudafyModes.Target = type;
            
            CudafyTranslator.Language = CudafyModes.Target == eGPUType.OpenCL ? eLanguage.OpenCL : eLanguage.Cuda;

            int deviceCount = CudafyHost.GetDeviceCount(CudafyModes.Target);
            _log.Info("Installed OpenCL devices: " + deviceCount);
            // Returning null here is what the constructor treats as no suitable device.
            if (deviceCount == 0) return null;
            var props = CudafyHost.GetDeviceProperties(CudafyModes.Target, true).ToArray();
            foreach (var p in props)
            {
                _log.Info("Device " + p.DeviceId + ": Platform '" + p.PlatformName + "', Name '" + p.Name + "'");
            }
            GPGPUProperties usedProps;
            // Each FirstOrDefault runs only if the previous one found nothing, so the earliest
            // match in the preference order wins.
            if ((usedProps = props.FirstOrDefault(d => { return d.PlatformName != null && d.PlatformName.ToUpper().Contains("NVIDIA"); })) == null) // For NVidia Cards
                if ((usedProps = props.FirstOrDefault(d => { return d.Name.Contains("Intel(R) HD Graphics"); })) == null) // For Intel HD Graphics
                    if ((usedProps = props.FirstOrDefault(d => { return d.PlatformName != null && (d.PlatformName.Contains("AMD") || d.PlatformName.Contains("Advanced Micro Devices")); })) == null) // AMD for Windows etc.
                        if ((usedProps = props.FirstOrDefault(d => { return d.Name.Contains("Intel(R) Core(TM)"); })) == null) // For Intel processors
                            usedProps = props.FirstOrDefault();
            
            if (usedProps != null)
                _log.Info("Selected GPGPU named: " + usedProps.Name);
            else
                _log.Warn("No GPGPU device selected");
            
            // The chosen id is stored globally in CudafyModes before the device is fetched with
            // it.
            CudafyModes.DeviceId = usedProps.DeviceId;

            return CudafyHost.GetDevice(CudafyModes.Target, CudafyModes.DeviceId);
        }
        
        /// <summary>
        /// Builds a multi-line text report of general, memory and multiprocessor properties for
        /// each device of the current target, for logging after a failed start.
        /// </summary>
        private string GetCompatibleDeviceProperties()
        {
            var result = "";
            foreach (GPGPUProperties prop in CudafyHost.GetDeviceProperties(CudafyModes.Target, false))
            {
                result += string.Format("   --- General Information for device {0} ---", prop.DeviceId) +
                          Environment.NewLine;
                result += string.Format("Name:  {0}", prop.Name) + Environment.NewLine;
                result += string.Format("Platform Name:  {0}", prop.PlatformName) + Environment.NewLine;
                result += string.Format("Device Id:  {0}", prop.DeviceId) + Environment.NewLine;
                result += string.Format("Compute capability:  {0}.{1}", prop.Capability.Major, prop.Capability.Minor) +
                          Environment.NewLine;
                result += string.Format("Clock rate: {0}", prop.ClockRate) + Environment.NewLine;
                result += string.Format("Simulated: {0}", prop.IsSimulated) + Environment.NewLine;
                result += Environment.NewLine;

                result += string.Format("   --- Memory Information for device {0} ---", prop.DeviceId) +
                          Environment.NewLine;
                result += string.Format("Total global memory:  {0}", prop.TotalMemory) + Environment.NewLine;
                result += string.Format("Total constant Memory:  {0}", prop.TotalConstantMemory) + Environment.NewLine;
                result += string.Format("Max memory pitch:  {0}", prop.MemoryPitch) + Environment.NewLine;
                result += string.Format("Texture Alignment:  {0}", prop.TextureAlignment) + Environment.NewLine;
                result += Environment.NewLine;

                result += string.Format("   --- MP Information for device {0} ---", prop.DeviceId) + Environment.NewLine;
                result += string.Format("Shared mem per mp: {0}", prop.SharedMemoryPerBlock) + Environment.NewLine;
                result += string.Format("Registers per mp:  {0}", prop.RegistersPerBlock) + Environment.NewLine;
                result += string.Format("Threads in warp:  {0}", prop.WarpSize) + Environment.NewLine;
                result += string.Format("Max threads per block:  {0}", prop.MaxThreadsPerBlock) + Environment.NewLine;
                result += string.Format("Max thread dimensions:  ({0}, {1}, {2})", prop.MaxThreadsSize.x,
                    prop.MaxThreadsSize.y, prop.MaxThreadsSize.z) + Environment.NewLine;
                result += string.Format("Max grid dimensions:  ({0}, {1}, {2})", prop.MaxGridSize.x, prop.MaxGridSize.y,
                    prop.MaxGridSize.z) + Environment.NewLine;
                result += Environment.NewLine;
            }
            return result;
        }
        #endregion
    }
}
