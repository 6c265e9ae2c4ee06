/*
 * Manages growable lists of boxed regions and each region's array of rectangular runs. A list
 * keeps items in C, its count in A and capacity in B; a region keeps runs in G, the next free slot
 * in B, capacity in A and a live-run count in C. Full arrays grow by GrowStep through YY.K, and
 * ref parameters carry updated values back to callers.
 */
using System;
using ImageGear.Core;

namespace A {
internal class RunLists {
  internal const int GrowStep = 10;

  public static bool InitPair(RegionListPair pair) {
    InitList(ref pair.First);
    InitList(ref pair.Second);
    return true;
  }

  internal static bool InitRegion(ref KUE region) {
    region.E = 0;
    region.F = 0;
    region.G = new JUE[RunLists.GrowStep];
    region.D = default(ImGearRectangle);
    region.A = RunLists.GrowStep;
    region.B = 0;
    region.C = 0;
    return true;
  }

  /// <summary>
  /// Sets capacity to exactly size and returns true.
  /// </summary>
  internal static bool ResizeRuns(ref KUE region, int size) {
    region.G = (JUE[]) YY.K(region.G, size);
    region.A = size;
    return true;
  }

  /// <summary>
  /// Returns at once when capacity B already covers size; otherwise grows to exactly size, with no
  /// GrowStep margin.
  /// </summary>
  internal static bool EnsureCapacity(ref LUE list, int size) {
    if (list.B >= size) {
      return true;
    }
    list.C = ((object[]) YY.K(list.C, size));
    list.B = size;
    return true;
  }

  /// <summary>
  /// Returns the new run's index; B and C both rise by one, so C counts live runs while B counts
  /// used slots.
  /// </summary>
  internal static int AddRun(ref KUE region, int left, int top, int right, int bottom) {
    if (region.B >= region.A) {
      JUE[] runs = (JUE[]) YY.K(region.G, region.A + RunLists.GrowStep);
      region.G = runs;
      region.A = region.A + RunLists.GrowStep;
    }
    region.G[region.B].A = left;
    region.G[region.B].B = top;
    region.G[region.B].C = right;
    region.G[region.B].D = bottom;
    region.B = region.B + 1;
    region.C = region.C + 1;
    return region.B - 1;
  }

  internal static object GetItem (LUE list, int index) {
    return list.C[index];
  }

  internal static object SetItem(ref LUE list, int index, object item) {
    list.C[index] = item;
    return item;
  }

  /// <summary>
  /// Only the first A slots are nulled; the array and its capacity are kept.
  /// </summary>
  internal static void Clear(ref LUE list) {
    for (int index = 0; index < list.A; index++) {
      list.C[index] = null;
    }
    list.A = 0;
  }

  internal static void Append(ref LUE target, ref LUE source) {
    EnsureCapacity(ref target, target.A + source.A);
    for (int index = 0; index < source.A; index++) {
      target.C[target.A + index] = source.C[index];
    }
    target.A = target.A + source.A;
  }

  internal static bool InitList(ref LUE list) {
    list.C = new object[RunLists.GrowStep];
    list.B = RunLists.GrowStep;
    list.A = 0;
    return true;
  }

  internal static int AddRegion(ref LUE list, int left, int top, int right, int bottom) {
    KUE region;
    region = default(KUE);
    RunLists.InitRegion(ref region);
    AddRun(ref region, left, top, right, bottom);
    Add(ref list, region);
    return list.A - 1;
  }

  internal static int Add(ref LUE list, object item) {
    if (list.A >= list.B) {
      list.C = (object[]) YY.K(list.C, list.B + RunLists.GrowStep);
      list.B = list.B + RunLists.GrowStep;
    }
    list.C[list.A] = item;
    list.A = list.A + 1;
    return list.A - 1;
  }

  internal static bool AddRunToRegion(ref LUE list, int index, int left, int top, int right) {
    // Fails on an index past the count or on a slot emptied by MergeRegions.
    if (index >= list.A || list.C[index] == null) {
      return false;
    }
    KUE region = (KUE) list.C[index];
    // The new run covers one row, its bottom equal to its top.
    AddRun(ref region, left, top, right, top);
    // KUE is a value type unboxed into a local, so the changed copy must be stored back or the new
    // run is lost.
    list.C[index] = region;
    return true;
  }

  internal static bool MergeRegions(ref LUE list, int first, int second) {
    if (first >= list.A || second >= list.A) {
      return false;
    }
    KUE target = (KUE) list.C[first];
    KUE source = (KUE) list.C[second];
    KUE swap;
    // The region with more runs is moved to first so its array receives the other's runs; for 2
    // and 5 runs, the 5-run region ends in first with 7 runs and capacity 10.
    if (target.B< source.B) {
      swap = (KUE) list.C[first];
      list.C[first] = (KUE) list.C[second];
      list.C[second] = swap;
    }
    target = (KUE) list.C[first];
    source = (KUE) list.C[second];
    int targetCount = target.B;
    int sourceCount = source.B;
    if (!ResizeRuns(ref target, target.B + source.B + 3)) {
      return false;
    }
    for (int index = 0; index < sourceCount; index++) {
      target.G[index + targetCount] = source.G[index];
    }
    target.B = targetCount + sourceCount;
    target.C = target.C + source.C;
    // The absorbed region's slot becomes null, which AddRunToRegion then rejects.
    list.C[second] = null;
    list.C[first] = target;
    return true;
  }

  internal static bool ExtendRun(ref KUE region, int index, int left, int bottom, int right) {
    if (index >= region.B || region.G[index].A == -1) {
      return false;
    }
    region.G[index].C = Math.Max(right, region.G[index].C);
    region.G[index].A = Math.Min(left, region.G[index].A);
    region.G[index].D = bottom;
    return true;
  }

  internal static bool MergeRuns(ref KUE region, int target, int source) {
    if (target >= region.B || source >= region.B) {
      return false;
    }
    region.G[target].A = Math.Min(region.G[target].A, region.G[source].A);
    region.G[target].B = Math.Min(region.G[target].B, region.G[source].B);
    region.G[target].C = Math.Max(region.G[target].C, region.G[source].C);
    region.G[target].D = Math.Max(region.G[target].D, region.G[source].D);
    region.C = region.C - 1;
    // The source run stays in G but is marked dead by a left edge of -1, which ExtendRun rejects;
    // only C drops.
    region.G[source].A = -1;
    return true;
  }
}
}
