/*
 * Subclass of WJ that sets C to 128 and overrides four members with constant or one-step
 * arithmetic results.
 */
namespace A 
{
    using ImageGear.Formats;

	class OFB: WJ
	{
        public OFB(): base() { C = 128; }
		public override bool FB(sbyte A, long B){ return true; }	
		/// <summary>
		/// Example: A = 3 gives -2 here, while GB gives 4.
		/// </summary>
		public override int HB(sbyte A){ return 1 - A; }	
		public override void EB(){}	
		public override int GB(sbyte A){ return A + 1; }	
	}
}
