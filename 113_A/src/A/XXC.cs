/*
 * Holds two nested generic containers inside an otherwise empty XXC: VXC keeps a mutable pair and
 * WXC a mutable trio, each value read and written through a property.
 */
namespace A {
	// CLASS: XXC
	internal class XXC {

		//+ CONSTRUCTOR

		public XXC() {}

		// CLASS: IG_PAIR<T0,T1>
		internal class VXC<T0,T1> {

			private T0 first;
			private T1 second;

			//+ CONSTRUCTOR

			public VXC() {
				// Sets the same defaults the fields would already hold.
				First = default(T0);
				Second = default(T1); }
			public VXC( T0 first, T1 second) {
				First = first;
				Second = second; }

			//+ PROPERTIES

			public T0 First {
				get {
					return first; }
				set {
					first = value; } }
			public T1 Second {
				get {
					return second; }
				set {
					second = value; } }

			//+ FUNCTION

			// FUNCTION: C
			public void C() {
				// Resets both values to their type defaults, null for reference types, which is
				// the state the parameterless constructor leaves.
				First = default( T0);
				Second = default( T1); }}

		// CLASS: IG_TRIO<T0,T1,T2>
		internal class WXC<T0,T1,T2> {

			private T0 first;
			private T1 second;
			private T2 third;

			//+ CONSTRUCTOR

			public WXC() {
				// Like the pair's parameterless constructor, this leaves all three values at their
				// type defaults.
				First = default( T0);
				Second = default( T1);
				Third = default( T2); }
			public WXC( T0 first, T1 second, T2 third) {
				First = first;
				Second = second;
				Third = third; }

			//+ PROPERTIES

			public T0 First {
				get {
					return first; }
				set {
					first = value; } }
			public T1 Second {
				get {
					return second; }
				set {
					second = value; } }
			public T2 Third {
				get {
					return third; }
				set {
					third = value; } }}}}
