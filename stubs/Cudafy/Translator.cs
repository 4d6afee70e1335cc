// Stand-in for CUDAfy.NET (Cudafy.Translator): nothing is translated; the module records the
// types whose [Cudafy] methods the CPU device runs.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Cudafy.Translator
{
    public static class CudafyTranslator
    {
        public static bool GenerateDebug { get; set; }

        public static bool DeleteTempFiles { get; set; }

        public static eLanguage Language { get; set; }

        public static CudafyModule Cudafy(params Type[] types)
        {
            return new CudafyModule(types.Length > 0 ? types[0].Name : "", types);
        }

        /// <summary>Takes the type of the method that calls it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CudafyModule Cudafy()
        {
            return Cudafy(new StackFrame(1).GetMethod().DeclaringType);
        }
    }
}
