// Stand-in for CUDAfy.NET (core types): kernels marked [Cudafy] run on the CPU, no GPU is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cudafy
{
    /// <summary>Marks a kernel, a device function or a struct used on the device.</summary>
    public class CudafyAttribute : Attribute
    {
    }

    /// <summary>Marks a member that stays on the host.</summary>
    public class CudafyIgnoreAttribute : Attribute
    {
    }

    public enum eGPUType
    {
        Cuda,
        OpenCL
    }

    public enum eLanguage
    {
        Cuda,
        OpenCL
    }

    public static class CudafyModes
    {
        public static eGPUType Target = eGPUType.Cuda;

        public static int DeviceId { get; set; }
    }

    public class CudafyException : Exception
    {
        public CudafyException(string message) : base(message)
        {
        }

        public CudafyException(Exception inner, string message) : base(message, inner)
        {
        }
    }

    /// <summary>Grid and block sizes; unset dimensions are 1.</summary>
    public class dim3
    {
        public dim3(int x, int y = 1, int z = 1)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public int x { get; }
        public int y { get; }
        public int z { get; }

        public static implicit operator dim3(int x)
        {
            return new dim3(x);
        }
    }

    /// <summary>Float maths as on the device; Round goes half away from zero like roundf.</summary>
    public static class GMath
    {
        public static float Min(float a, float b) => Math.Min(a, b);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Floor(float value) => (float)Math.Floor(value);

        public static float Round(float value) => (float)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// The translated module: here just the types whose [Cudafy] methods can be launched. Serialize
    /// writes each type with its assembly's version id to "name.cdfy"; a rebuilt assembly fails the
    /// checksum check.
    /// </summary>
    public class CudafyModule
    {
        private readonly Dictionary<string, string> _checksums = new Dictionary<string, string>();

        internal CudafyModule(string name, IEnumerable<Type> types)
        {
            Name = name;
            Types = types.ToList();
        }

        public string Name { get; set; }

        public bool SuppressWindow { get; set; }

        internal List<Type> Types { get; }

        public static CudafyModule TryDeserialize(string name)
        {
            string file = name + ".cdfy";
            if (!File.Exists(file))
                return null;
            var module = new CudafyModule(name, new Type[0]);
            foreach (string line in File.ReadAllLines(file).Where(l => l.Length > 0))
            {
                string[] parts = line.Split('\t');
                module._checksums[parts[0]] = parts.Length > 1 ? parts[1] : "";
                module.Types.Add(Type.GetType(parts[0]));
            }
            return module;
        }

        public bool TryVerifyChecksums()
        {
            return Types.All(t => t != null && _checksums.TryGetValue(t.AssemblyQualifiedName, out string sum) && sum == Checksum(t));
        }

        public void Serialize(string name)
        {
            File.WriteAllLines(name + ".cdfy", Types.Select(t => t.AssemblyQualifiedName + "\t" + Checksum(t)));
        }

        private static string Checksum(Type type) => type.Module.ModuleVersionId.ToString();
    }
}
