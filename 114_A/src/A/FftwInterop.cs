/*
 * Wraps the native FFTW library for two-dimensional complex transforms. FftwNative declares the
 * entry points, FftwBuffer owns a block of native complex values, and FftwPlan owns a transform
 * plan built over an input and an output buffer. Native memory and plans are released by
 * finalizers when the wrappers are collected.
 */
using System;
using ImageGear.Core;
using System.Runtime.InteropServices;
using ImageGear.FreqIP;


namespace A {
    internal class FftwNative {
        public FftwNative()
        {

        }
        internal const string LibraryName = "fftw3.dll";
        internal const string Reserved = null;
        /* BEGIN PInvoke */
        [DllImport("fftw3.dll", EntryPoint = "fftw_malloc", ExactSpelling = true)]
        public static extern IntPtr Malloc(int size);
		[DllImport("fftw3.dll", EntryPoint = "fftw_free", ExactSpelling = true)]
		public static extern void Free(IntPtr pointer);
		[DllImport("fftw3.dll", EntryPoint = "fftw_destroy_plan", ExactSpelling = true)]
		public static extern void DestroyPlan(IntPtr plan);
		[DllImport("fftw3.dll", EntryPoint = "fftw_execute", ExactSpelling = true)]
		public static extern void Execute(IntPtr plan);
		[DllImport("fftw3.dll", EntryPoint = "fftw_plan_dft_2d", ExactSpelling = true)]
		public static extern IntPtr PlanDft2D(int rows, int columns, IntPtr input, IntPtr output, IXE direction, HXE flags);
		/* END PInvoke */
	}

	internal class FftwBuffer {
		/// <summary>
		/// Указатель на массив
		/// </summary>
		private IntPtr pointer;

		private int length;

		/// <summary>
		/// Allocates room for length complex values at 16 bytes each, two doubles for the real and
		/// imaginary parts.
		/// </summary>
		public FftwBuffer(int length)
		{
			this.length = length;
			this.pointer = FftwNative.Malloc(this.length * 16);
		}
		/// <summary>
		/// values holds interleaved real and imaginary parts, so 8 doubles give 4 complex values;
		/// an odd trailing double is not copied.
		/// </summary>
		public FftwBuffer(double[] values)
		{
			this.length = values.Length / 2;
			this.pointer = FftwNative.Malloc(this.length * 16);
			Marshal.Copy(values, 0, this.pointer, this.length * 2);
		}

		public IntPtr Pointer
		{
			get
			{
				return this.pointer;
			}
		}

		public int Length
		{
			get
			{
				return this.length;
			}
		}

		/// <summary>
		/// target must hold at least twice Length doubles; values come out interleaved as real then
		/// imaginary.
		/// </summary>
		public void CopyTo(double[] target)
		{
			Marshal.Copy(this.pointer, target, 0, this.Length * 2);
		}
		/// <summary>
		/// Frees the native block when the buffer is collected.
		/// </summary>
		~FftwBuffer() {
			FftwNative.Free(this.pointer);// fftw_free
		}
	}

	internal class FftwPlan {
		public FftwPlan()
		{

		}
		/// <summary>
		/// Указатель на «план» FFTW
		/// </summary>
		private IntPtr plan;

		public IntPtr Handle
		{
			get
			{
				return this.plan;
			}
		}

		public void Execute()
		{
			FftwNative.Execute(this.plan);
		}
		/// <summary>
		/// Destroys the native plan when the wrapper is collected.
		/// </summary>
		~FftwPlan(){
			FftwNative.DestroyPlan(this.plan);
		}
		/// <summary>
		/// The plan keeps the pointers of input and output, so both buffers must stay alive for as
		/// long as Execute is called; direction and flags are passed through unchanged.
		/// </summary>
		public static FftwPlan Create(int rows, int columns, FftwBuffer input, FftwBuffer output, IXE direction, HXE flags)
		{
			FftwPlan result = new FftwPlan();
			result.plan = FftwNative.PlanDft2D(rows, columns, input.Pointer, output.Pointer, direction, flags);
			return result;
		}
    }
}
