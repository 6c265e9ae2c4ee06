/*
 * Holds the display-space points of a mark being tracked. Every point written through the indexer
 * or Add first passes through the constrainer's ClampDisplayPoint. The points are handed out as
 * ImGearPoint values. Each change replaces the array rather than resizing it in place.
 */
using System.Drawing;

namespace ImageGear.ART.Forms
{
  internal class ImGearARTFormsLinePointCollection
  {
    private A.MarkAreaConstrainer m_markController;
    private Point[] m_markPts;

    #region Constructors
    internal ImGearARTFormsLinePointCollection(A.MarkAreaConstrainer markController, int pointCount)
    {
      m_markController = markController;
      // The starting points are (0,0) and are not clamped until they are written.
      m_markPts = new Point[pointCount];
    }
    #endregion

    #region Public Properties
    internal virtual int Count
    {
      get
      {
        return m_markPts.Length;
      }
    }

    internal virtual Point this[int index]
    {
      set
      {
        m_markPts[index] = m_markController.ClampDisplayPoint(value);
      }
      get
      {
        return m_markPts[index]; 
      }
    }
    #endregion

    #region Public Methods
    internal virtual void Add(Point point)
    {
      // Each Add copies everything into a new array that is one element longer.
      Point[] tmpPoints = new Point[m_markPts.Length + 1];
      for (int i = 0; i < m_markPts.Length; i++)
      {
        tmpPoints[i] = m_markPts[i];
      }

      point = m_markController.ClampDisplayPoint(point);

      // Add point
      tmpPoints[m_markPts.Length] = point;
      m_markPts = tmpPoints;
    }

    internal virtual void RemoveLast()
    {
      // Removal never goes below one point; a lone point stays.
      if (m_markPts.Length > 1)
      {
        Point[] tmpPoints = new Point[m_markPts.Length - 1];
        for (int i = 0; i < tmpPoints.Length; i++)
        {
          tmpPoints[i] = m_markPts[i];
        }

        m_markPts = tmpPoints;
      }
    }

    /// <summary>
    /// Keeps points 0 through index, so five points trimmed at 2 leave three; nothing changes while
    /// only one point is held.
    /// </summary>
    internal virtual void Trim(int index)
    {
      if (m_markPts.Length > 1)
      {
        Point[] tmpPoints = new Point[index + 1];
        for (int i = 0; i < tmpPoints.Length; i++)
        {
          tmpPoints[i] = m_markPts[i];
        }

        m_markPts = tmpPoints;
      }
    }

    internal ImageGear.Core.ImGearPoint[] GetPoints()
    {
        // Each call builds a new array, so changes to it do not reach the collection.
        ImageGear.Core.ImGearPoint[] points = new ImageGear.Core.ImGearPoint[m_markPts.Length];
        int index = 0;
        foreach (Point pt in m_markPts)
        {
            points[index++] = new ImageGear.Core.ImGearPoint(pt.X, pt.Y);
        }
        return points;
    }

    #endregion
  }
}
