/*
 * Wraps a laid-out document as SVG pages grouped into lists; BuildFullIntoSubPagesSVG turns the
 * whole document into one page in one group.
 */
using System.Collections.Generic;

using System.Windows;

namespace ImageGear.Formats.Office.Word
{
  /// <summary>
  /// Pairs a rendered SvgDocument with a page number; both are set by callers.
  /// </summary>
  internal class SvgPage
  {
    internal SvgPage()
    {
    }

    internal SvgDocument SvgDocument
    {
      get;
      set;
    }

    internal int PageNumber
    {
      get;
      set;
    }

    /// <summary>
    /// Returns one outer list holding one inner list with one page; PageNumber is left at its
    /// default.
    /// </summary>
    internal static List<List<SvgPage>> BuildFullIntoSubPagesSVG(IntoDocument document, bool realSize)
    {
      List<List<SvgPage>> pages = new List<List<SvgPage>>();
      System.Windows.Size pageSize = document.PageSize;
      double leftMargin = document.LeftMargin;
      double rightMargin = document.RightMargin;
      double topMargin = document.TopMargin;
      double bottomMargin = document.BottomMargin;
      List<SvgPage> pagesList = new List<SvgPage>();
      SvgPage page = new SvgPage();
      // Either value of realSize renders with Size.Empty.
      if (realSize)
      {
        page.SvgDocument = document.ToSvgDocument(System.Windows.Size.Empty);
      }
      else
      {
        page.SvgDocument = document.ToSvgDocument(System.Windows.Size.Empty);
      }
      // The single page is wrapped twice so callers can read it as group 0, page 0.
      pagesList.Add(page);
      pages.Add(pagesList);
      return pages;
    }
  }
}
