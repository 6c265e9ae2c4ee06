namespace A
{
	using System;
	using System.Collections.Generic;
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Drawing.Charts;

	/// <summary>
	/// Represents a plot area series.
	/// </summary>
	/// <remarks>This is an abstract class.</remarks>
	internal abstract class GTC
	{
		private readonly OED shape;
		private GRC parent;
		private bool showMarker;
		private GroupingValues seriesGrouping;
		private readonly SortedList<uint, MLD> axesById = new SortedList<uint, MLD>(4);
		private readonly List<MLD> axes = new List<MLD>(4);
		private readonly HashSet<uint> axisIds = new HashSet<uint>();

		/// <summary>
		/// Initializes a new instance of the <see cref="GTC"/> class.
		/// </summary>
		/// <param name="plotArea">The plot area object to which this instance belongs.</param>
		protected GTC(GRC plotArea)
		{
			this.Parent = plotArea;
			this.SeriesGrouping = GroupingValues.Standard;
			this.shape = this.Parent.Parent.TI();
		}

		/// <summary>
		/// Gets the chart kind of this instance.
		/// </summary>
		/// <value>The chart kind.</value>
		public abstract ChartGroupKind O
		{
			get;
		}

		/// <summary>
		/// Gets the data label position of this instance.
		/// </summary>
		/// <value>The data label position.</value>
		public abstract DataLabelPositionValues P
		{
			get;
		}

		/// <summary>
		/// Gets the shape from which all other related objects can be retrieved.
		/// </summary>
		/// <value>The shape of this instance.</value>
		public OED T
		{
			get { return this.shape; }
		}

		/// <summary>
		/// Gets the plot area object to which this instance belongs.
		/// </summary>
		/// <value>The plot area object of this instance.</value>
		public GRC Parent
		{
			get { return parent; }

			private set { parent = value; }
		}

		/// <summary>
		/// Gets the series of this instance.
		/// </summary>
		/// <value>The series.</value>
		public IEnumerable<MLD> U
		{
			get
			{
				foreach (MLD axis in this.axes)
				{
					yield return axis;
				}
			}
		}

		/// <summary>
		/// Gets the number of axes.
		/// </summary>
		/// <value>The number of axes.</value>
		public int V
		{
			get { return this.axesById.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance cumulates series values.
		/// </summary>
		/// <value>
		/// <c>True</c> if this instance cumulates series values; otherwise, <c>False</c>.
		/// </value>
		public bool W
		{
			get { return this.SeriesGrouping == GroupingValues.PercentStacked; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance shows markers.
		/// </summary>
		/// <value>
		/// <c>True</c> if this instance shows markers; otherwise, <c>False</c>.
		/// </value>
		public bool ShowMarker
		{
			get { return this.showMarker; }

			protected set { this.showMarker = value; }
		}

		/// <summary>
		/// Gets or sets the series grouping.
		/// </summary>
		/// <value>The series grouping.</value>
		public GroupingValues SeriesGrouping
		{
			get { return this.seriesGrouping; }
			protected set { this.seriesGrouping = value; }
		}

		/// <summary>
		/// Gets the axis IDs.
		/// </summary>
		/// <value>The axis IDs.</value>
		protected IEnumerable<uint> X
		{
			get
			{
				foreach (MLD axis in this.axes)
				{
					yield return axis.Index;
				}
			}
		}

		public abstract void Q();

		public abstract void R();

		/// <summary>
		/// Analyzes the series elements of this instance.
		/// </summary>
		protected abstract void S();

		/// <summary>
		/// Determines whether this instance contains an axis with the specified ID.
		/// </summary>
		/// <param name="val">The axis ID.</param>
		/// <returns>
		/// <c>True</c> if this instance contains an axis with the specified ID; otherwise, <c>False</c>.
		/// </returns>
		public bool Y(uint val)
		{
			return axisIds.Contains(val);
		}

		/// <summary>
		/// Gets an axis of this instance by its ID.
		/// </summary>
		/// <param name="index">The axis ID.</param>
		/// <returns>The axis.</returns>
		protected MLD Z(uint index)
		{
			MLD value;
			axesById.TryGetValue(index, out value);
			return value;
		}

		/// <summary>
		/// Analyzes this instance.
		/// </summary>
		protected void AB()
		{
			S();
			RecalculateGroupedValues();
		}

		/// <summary>
		/// Adds an axis to this instance.
		/// </summary>
		/// <param name="axis">The axis.</param>
		protected void BB(OpenXmlCompositeElement axis)
		{
			if (axis != null)
			{
				MLD newAxis = new MLD(axis, this);
				axesById[newAxis.Index] = newAxis;
				axes.Add(newAxis);
			}
		}

		/// <summary>
		/// Retrieves the information for the specified axis ID.
		/// </summary>
		/// <param name="axisId">The axis ID.</param>
		protected void CB(AxisId axisId)
		{
			if (axisId != null)
			{
				if (axisId.Val != null)
				{
					axisIds.Add(axisId.Val.Value);
					Parent.PlotArea.LG(axisId.Val.Value, this);
				}
			}
		}

		/// <summary>
		/// Analyzes the specified series items.
		/// </summary>
		/// <param name="axis">The associated axis of the item series.</param>
		/// <param name="list">The list of series items.</param>
		protected void DB(MLD axis, IEnumerable<KJE> list)
		{
			TGD builder = new TGD(axis);

			foreach (KJE item in list)
			{
				ICollection<KRC> paths = builder.TE(item, Parent.PlotArea.WE.BindingElement);
				if (paths != null && paths.Count != 0)
				{
					foreach (KRC path in paths)
					{
						path.WC(Parent.PlotArea.InitialRect.F, Parent.PlotArea.InitialRect.G);
						Parent.PlotArea.WE.SE(path);
					}
				}
			}
		}

		/// <summary>
		/// Re-calculates the values according to the group type.
		/// </summary>
		/// <remarks>Call this method after all axes and their values are defined.</remarks>
		private void RecalculateGroupedValues()
		{
			if (SeriesGrouping == GroupingValues.Standard)
			{
				return;
			}

			// Get maximal value count
			int valCount = 0;
			foreach (var axis in U)
			{
				if (axis.VerticalValues != null)
				{
					valCount = Math.Max(valCount, axis.VerticalValues.F);
				}
			}

			double[] axisTotal = null;
			if (SeriesGrouping == GroupingValues.PercentStacked)
			{
				axisTotal = new double[valCount];
				foreach (var axis in U)
				{
					if (axis.VerticalValues != null)
					{
						for (int i = 0; i < axis.VerticalValues.F; i++)
						{
							Nullable<double> val = axis.VerticalValues.G(i);
							if (val.HasValue)
							{
								axisTotal[i] += Math.Abs(val.Value);
							}
						}
					}
				}
			}

			// Modify each axis item value
			if (O == ChartGroupKind.B)
			{
				Nullable<double>[] prevVals = null;
				foreach (uint idx in X)
				{
					MLD axis = axesById[idx];
					if (prevVals != null)
					{
						if (axis.VerticalValues != null)
						{
							axis.VerticalValues.J(prevVals);
						}
					}

					if (axis.VerticalValues != null)
					{
						prevVals = axis.VerticalValues.Values;
					}
				}
			}
			else if (O == ChartGroupKind.C)
			{
				if (SeriesGrouping == GroupingValues.Stacked || SeriesGrouping == GroupingValues.PercentStacked)
				{
					double[] pos = new double[valCount];
					double[] neg = new double[valCount];
					foreach (uint idx in X)
					{
						MLD axis = axesById[idx];
						if (axis.VerticalValues != null && axis.VerticalValues.Values != null)
						{
							axis.VerticalValues.J(pos, neg);
							for (int i = 0; i < valCount && i < axis.VerticalValues.Values.Length; i++)
							{
								Nullable<double> val = axis.VerticalValues.Values[i];
								if (val.HasValue)
								{
									if (val.Value < 0)
									{
										neg[i] = val.Value;
									}
									else
									{
										pos[i] = val.Value;
									}
								}
							}
						}
					}
				}
			}

			if (SeriesGrouping == GroupingValues.PercentStacked && axisTotal != null)
			{
				foreach (var axis in U)
				{
					if (axis.VerticalValues != null)
					{
						axis.VerticalValues.K(axisTotal);
					}
				}
			}
		}
	}
}
