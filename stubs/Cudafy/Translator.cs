// Stand-in for the GPU library's translator (namespace Cudafy.Translator): it would turn the
// calling assembly's kernels into GPU code; without a GPU there is nothing to translate for.
namespace Cudafy.Translator
{
    public static class CudafyTranslator
    {
        public static CudafyModule Cudafy() => new CudafyModule();
        public static CudafyModule Cudafy(eArchitecture arch) => new CudafyModule();
    }
}
