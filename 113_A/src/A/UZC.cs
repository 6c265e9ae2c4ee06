using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DW = DocumentFormat.OpenXml.Wordprocessing;

namespace A {
	/// <summary>
	/// Single tab stop.
	/// </summary>
	[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "This is logical groupping.")]
	internal class UZC : IComparable, IComparable<UZC>, ICloneable {
		/// <summary>
		/// Represents a single tab stop.
		/// </summary>
		/// <param name="position">Position of the tab stop in SI units.</param>
		/// <param name="tabType">Regulates the alignment to be used within the tab.</param>
		/// <param name="leader">Leader characters are a sequence of characters placed between
		/// the end of one run of text and just prior to the next tab stop.</param>
		public UZC(double position, DW.TabStopValues tabType, DW.TabStopLeaderCharValues leader) {
			Position = position;
			TabType = tabType;
			Leader = leader;
		}
		
		/// <summary>
		/// Gets or sets position of the tab stop in SI units.
		/// </summary>
		public double Position {
			get { return position; }
			set { position = value; }
		}
		private double position;

		/// <summary>
		/// Gets the type of the tab stop.
		/// </summary>
		public DW.TabStopValues TabType {
			get { return tabType; }
			// Type and leader are fixed after construction. Only Position changes, through
			// shifting.
			private set { tabType = value; }
		}
		private DW.TabStopValues tabType;

		/// <summary>
		/// Gets the leader characters used  in the tab run.
		/// </summary>
		public DW.TabStopLeaderCharValues Leader {
			get { return leader; }
			private set { leader = value; }
		}
		private DW.TabStopLeaderCharValues leader;

        #region implicit IComparable members
        int IComparable.CompareTo(object obj) {
			// Any object that is not a stop becomes null, which sorts before this one (result 1).
			return CompareTo(obj as UZC);
		}
		#endregion implicit IComparable members

		#region implicit IComparable<TabStop> members
		public int CompareTo(UZC other) {//>>
			if (other == null) {
				return 1;
			}
			if (Position < other.Position) {
				return -1;
			}
			// Ordering uses position only. Stops at equal positions compare as 0 whatever their
			// type or leader.
			return Position != other.Position ? 1 : 0;
		}//>> end-of CompareTo
		#endregion implicit IComparable<TabStop> members

        #region implicit System.ICloneable members
        object ICloneable.Clone() {
			return F();
		}
        #endregion implicit System.ICloneable members
		
		#region explicit System.ICloneable methods
        /// <summary>
        /// Creates a copy of the <see cref="UZC"/> instance.
        /// </summary>
        public UZC F() {
			// A separate stop, so shifting the copy does not move the original.
			return new UZC(Position, TabType, Leader);
		}
        #endregion explicit System.ICloneable methods
    }

	/// <summary>
	/// Maintains a collection of tab stops.
	/// </summary>
	internal class VZC : List<UZC>, ICloneable {
		/// <summary>
		/// Guards C so shifting applies at most once. The flag travels with copies made by the copy
		/// constructor and by D.
		/// </summary>
		private bool shifted;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VZC"/> class.
		/// </summary>
		public VZC() {
			shifted = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VZC"/> class
		/// with tab info copied from specified collection.
		/// </summary>
		/// <param name="other">Tab stops collection to copy tab info from.</param>
		public VZC(VZC other)
			: base(other) {
			// The base copy constructor copies references: both lists hold the same stop objects.
			shifted = other.shifted;
		}

		/// <summary>
		/// Shift all stops on the specified amount.
		/// </summary>
		/// <param name="position">Stop shifting position.</param>
		/// <param name="shift">Type of shifting.</param>
		public void C(double position, bool shift) {
			if (shifted == false) {
				shifted = true;
				if (shift) {
					for (int i = 0; i != Count; ++i) {
						// Plain shift: every stop moves by the same amount, e.g. 36 + 20 = 56.
						this[i].Position += position;
					}
				} else {
					for (int i = 0; i != Count; ++i) {
						// Mirrored: each stop is measured back from the position, e.g. 500 - 36 =
						// 464. Ascending order becomes descending.
						this[i].Position = position - this[i].Position;
					}
				}
			}
		}

		#region implicit System.ICloneable members
		object ICloneable.Clone() {
			return D();
		}
		#endregion implicit System.ICloneable members

		#region explicit System.ICloneable methods
        /// <summary>
        /// Creates a copy of the <see cref="VZC"/> instance.
        /// </summary>
        public VZC D() {
			VZC cloned = new VZC();
			foreach(UZC tap in this) {
				// Each stop is cloned, so the two lists can be shifted independently.
				cloned.Add(tap.F());
			}
			cloned.shifted = shifted;
			return cloned;
		}
		#endregion explicit System.ICloneable methods
	}
}
