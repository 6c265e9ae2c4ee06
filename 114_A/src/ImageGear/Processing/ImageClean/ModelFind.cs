using System;
using System.Collections.Generic;
using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	/// <summary>Finds the ink components of a bitonal page.</summary>
	internal static class ModelFind
	{
		/// <summary>
		/// Adds to dashes the bounding box of every ink component of dib. Runs of neighbouring rows
		/// join when they touch (at a corner too, unless fourConnected) or come within gap pixels;
		/// runs of one row join across at most gap background pixels. Components narrower and lower
		/// than minSize pixels are left out.
		/// </summary>
		public static bool FindDashes(WY dib, ref Dashes dashes, bool fourConnected, int gap, int minSize)
		{
			int reach = gap + (fourConnected ? 0 : 1);
			List<int> parent = new List<int>();
			List<int[]> boxes = new List<int[]>();
			int[] previousRuns = null;
			int[] previousLabels = null;
			for (int y = 0; y < dib.Height; y++)
			{
				int[] runs = dib.Rows[y];
				int runCount = (runs[0] - 1) / 2 - 1;
				int[] labels = new int[runCount];
				int above = 0;
				for (int r = 0; r < runCount; r++)
				{
					int start = runs[1 + 2 * r];
					int end = runs[2 + 2 * r];
					int label = -1;
					if (r > 0 && start - runs[2 * r] <= gap)
					{
						label = labels[r - 1];
					}
					if (previousRuns != null)
					{
						int previousCount = previousLabels.Length;
						while (above < previousCount && previousRuns[2 + 2 * above] + reach <= start)
						{
							above++;
						}
						for (int p = above; p < previousCount && previousRuns[1 + 2 * p] < end + reach; p++)
						{
							label = label < 0 ? Root(parent, previousLabels[p]) : Join(parent, boxes, label, previousLabels[p]);
						}
					}
					if (label < 0)
					{
						label = parent.Count;
						parent.Add(label);
						boxes.Add(new int[] { start, y, end - 1, y });
					}
					label = Root(parent, label);
					int[] box = boxes[label];
					box[0] = Math.Min(box[0], start);
					box[2] = Math.Max(box[2], end - 1);
					box[3] = y;
					labels[r] = label;
				}
				previousRuns = runs;
				previousLabels = labels;
			}
			for (int label = 0; label < parent.Count; label++)
			{
				int[] box = boxes[label];
				if (parent[label] == label && (box[2] - box[0] + 1 >= minSize || box[3] - box[1] + 1 >= minSize))
				{
					VectorFuncs.AddDash(ref dashes, box[0], box[1], box[2], box[3]);
				}
			}
			return true;
		}

		/// <summary>
		/// Fills list with the spots of dib and the forms they make up. A run joins the spot of the
		/// run above it when each is the other's only neighbour (at a corner too) and neither is more
		/// than twice as long as the other; otherwise it starts a spot, which becomes a branch of the
		/// spots it touches above, and they of it.
		/// </summary>
		public static bool FindList(WY dib, ConCompList list)
		{
			List<int> parent = new List<int>();
			int[] previousRuns = null;
			int[] previousSpots = null;
			int[] previousBelow = null;
			for (int y = 0; y < dib.Height; y++)
			{
				int[] runs = dib.Rows[y];
				int runCount = (runs[0] - 1) / 2 - 1;
				int previousCount = previousRuns == null ? 0 : previousSpots.Length;
				int[] spots = new int[runCount];
				int[] above = new int[runCount];
				int[] firstAbove = new int[runCount];
				int[] below = new int[runCount];
				for (int r = 0; r < runCount; r++)
				{
					firstAbove[r] = -1;
					for (int p = 0; p < previousCount; p++)
					{
						if (previousRuns[1 + 2 * p] <= runs[2 + 2 * r] && runs[1 + 2 * r] <= previousRuns[2 + 2 * p])
						{
							above[r]++;
							previousBelow[p]++;
							if (firstAbove[r] < 0)
							{
								firstAbove[r] = p;
							}
						}
					}
				}
				for (int r = 0; r < runCount; r++)
				{
					ImGearRectangle rect = new ImGearRectangle(runs[1 + 2 * r], y, runs[2 + 2 * r] - runs[1 + 2 * r], 1);
					int length = runs[2 + 2 * r] - runs[1 + 2 * r];
					int upperLength = above[r] == 1 ? previousRuns[2 + 2 * firstAbove[r]] - previousRuns[1 + 2 * firstAbove[r]] : 0;
					if (above[r] == 1 && previousBelow[firstAbove[r]] == 1 && length <= 2 * upperLength && upperLength <= 2 * length)
					{
						spots[r] = previousSpots[firstAbove[r]];
						ConComp spot = (ConComp)VectorFuncs.At(list.Comps, spots[r]);
						spot.Rect.Left = Math.Min(spot.Rect.Left, rect.Left);
						spot.Rect.Right = Math.Max(spot.Rect.Right, rect.Right);
						spot.Rect.Bottom = y;
						continue;
					}
					ConComp newSpot = new ConComp();
					newSpot.Rect = rect;
					spots[r] = VectorFuncs.PushBack(ref list.Comps, newSpot);
					parent.Add(spots[r]);
					for (int p = 0; p < previousCount; p++)
					{
						if (previousRuns[1 + 2 * p] <= runs[2 + 2 * r] && runs[1 + 2 * r] <= previousRuns[2 + 2 * p])
						{
							ConComp upper = (ConComp)VectorFuncs.At(list.Comps, previousSpots[p]);
							VectorFuncs.PushBack(ref upper.Branches, spots[r]);
							VectorFuncs.PushBack(ref newSpot.Branches, previousSpots[p]);
							parent[Root(parent, spots[r])] = Root(parent, previousSpots[p]);
						}
					}
				}
				previousRuns = runs;
				previousSpots = spots;
				previousBelow = below;
			}
			Dictionary<int, Form> forms = new Dictionary<int, Form>();
			for (int index = 0; index < list.Comps.Size; index++)
			{
				int root = Root(parent, index);
				Form form;
				if (!forms.TryGetValue(root, out form))
				{
					form = new Form();
					forms.Add(root, form);
					VectorFuncs.PushBack(ref list.Forms, form);
				}
				VectorFuncs.PushBack(ref form.CompsArray, index);
			}
			return list.Comps.Size > 0;
		}

		/// <summary>Puts the ink runs of row (none outside the page) into rowDashes, one dash each.</summary>
		public static bool ScanRow(ref Dashes rowDashes, WY dib, int row)
		{
			rowDashes.Size = 0;
			if (row < 0 || row >= dib.Height)
			{
				return false;
			}
			int[] runs = dib.Rows[row];
			for (int i = 1; i + 3 < runs[0]; i += 2)
			{
				VectorFuncs.AddDash(ref rowDashes, runs[i], row, runs[i + 1] - 1, row);
			}
			return true;
		}

		public static int DashCount(ref Dashes dashes)
		{
			return dashes.Size;
		}

		/// <summary>
		/// Traces border lines on the left edge of dib from row fromRow to row toRow in steps of step,
		/// and adds each to lineList: a line holds one dash a row, the ink run a row starts with when
		/// it starts within maxGap pixels of the edge (at the edge itself with fromEdge), is at least
		/// minWidth wide and, with options, at most as wide as the border size of side (0 left, 1
		/// right, 2 top, 3 bottom; 0 for no bound). A row without such a run ends a line.
		/// </summary>
		public static bool FindLines(WY dib, ref MilVector lineList, int fromRow, int toRow, int step, int minWidth, int maxGap, int side, ImGearICBorderOptions options, bool fromEdge)
		{
			int maxWidth = 0;
			if (options != null)
			{
				int[] sizes = { options.nLeftBorderSize, options.nRightBorderSize, options.nTopBorderSize, options.nBottomBorderSize };
				maxWidth = sizes[side];
			}
			Dashes line = null;
			for (int row = fromRow; step > 0 ? row <= toRow : row >= toRow; row += step)
			{
				int[] runs = row >= 0 && row < dib.Height ? dib.Rows[row] : null;
				bool found = runs != null && runs[0] > 3 && runs[1] <= (fromEdge ? 0 : maxGap);
				if (found)
				{
					int width = runs[2] - runs[1];
					found = width >= minWidth && (maxWidth <= 0 || width <= maxWidth);
				}
				if (found)
				{
					if (line == null)
					{
						VectorFuncs.CreateDashes(ref line);
						VectorFuncs.PushBack(ref lineList, line);
					}
					VectorFuncs.AddDash(ref line, runs[1], row, runs[2] - 1, row);
				}
				else
				{
					line = null;
				}
			}
			return true;
		}

		/// <summary>True when the line holds dashes to clear.</summary>
		public static bool IsReady(ref Dashes line)
		{
			return line.Size > 0;
		}

		private static int Root(List<int> parent, int label)
		{
			while (parent[label] != label)
			{
				label = parent[label];
			}
			return label;
		}

		private static int Join(List<int> parent, List<int[]> boxes, int first, int second)
		{
			first = Root(parent, first);
			second = Root(parent, second);
			if (first == second)
			{
				return first;
			}
			int keep = Math.Min(first, second);
			int drop = Math.Max(first, second);
			parent[drop] = keep;
			int[] to = boxes[keep];
			int[] from = boxes[drop];
			to[0] = Math.Min(to[0], from[0]);
			to[1] = Math.Min(to[1], from[1]);
			to[2] = Math.Max(to[2], from[2]);
			to[3] = Math.Max(to[3], from[3]);
			return keep;
		}
	}
}
