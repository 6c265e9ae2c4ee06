using System;

namespace ImageGear.Processing.ImageClean
{
	/// <summary>Making and filling the lists of the clean-up passes.</summary>
	internal static class VectorFuncs
	{
		public static bool CreateVector(ref MilVector vector)
		{
			vector = new MilVector();
			return true;
		}

		public static bool CreateDashes(ref Dashes dashes)
		{
			dashes = new Dashes();
			return true;
		}

		public static bool CreateConCompList(ConCompList list)
		{
			list.Comps = new MilVector();
			list.Forms = new MilVector();
			return true;
		}

		public static bool Reserve(ref MilVector vector, int count)
		{
			vector.Items.Capacity = Math.Max(vector.Items.Capacity, count);
			return true;
		}

		/// <summary>Appends item; returns its index.</summary>
		public static int PushBack(ref MilVector vector, object item)
		{
			vector.Items.Add(item);
			return vector.Items.Count - 1;
		}

		/// <summary>The item at index; null past the end.</summary>
		public static object At(MilVector vector, int index)
		{
			return index < vector.Items.Count ? vector.Items[index] : null;
		}

		public static void SetAt(ref MilVector vector, int index, object item)
		{
			vector.Items[index] = item;
		}

		/// <summary>Appends a dash of the given bounds; returns its index.</summary>
		public static int AddDash(ref Dashes dashes, int left, int top, int right, int bottom)
		{
			if (dashes.Size == dashes.Items.Length)
			{
				Array.Resize(ref dashes.Items, dashes.Size * 2);
			}
			dashes.Items[dashes.Size].Left = left;
			dashes.Items[dashes.Size].Top = top;
			dashes.Items[dashes.Size].Right = right;
			dashes.Items[dashes.Size].Bottom = bottom;
			dashes.Items[dashes.Size].Mark = 0;
			return dashes.Size++;
		}

		/// <summary>Widens dash target to take in dash source, which is thrown out (Left -1).</summary>
		public static void MergeDashes(ref Dashes dashes, int target, int source)
		{
			Dash from = dashes.Items[source];
			dashes.Items[target].Left = Math.Min(dashes.Items[target].Left, from.Left);
			dashes.Items[target].Top = Math.Min(dashes.Items[target].Top, from.Top);
			dashes.Items[target].Right = Math.Max(dashes.Items[target].Right, from.Right);
			dashes.Items[target].Bottom = Math.Max(dashes.Items[target].Bottom, from.Bottom);
			dashes.Items[source].Left = -1;
		}
	}
}
