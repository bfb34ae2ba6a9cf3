namespace com.prilatro.gardetix.impl.engine
{
	/// <summary>
	/// Stateless struct/union marhalling ICompilable interface invoker object.
	/// </summary>
	public sealed class ICompilableInvoker
	{

		private const int IS_COMPILED = 0;
		private const int COMPILE = 1;
		private const int DECOMPILE = 2;
		private struct IsCompiledParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
		}

		private struct CompileDecompileParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal unsafe void* progress;
			internal unsafe void* param;
		}
	}
}
