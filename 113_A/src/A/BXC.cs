using System.Collections.Generic;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace A
{
    /// <summary>
    /// The page settings of an office document (OLD): the page size and margins in twentieths of a
    /// point, the size a slide gives itself (UserPageSize), and the theme colours the document maps
    /// to others. Each is null when the document does not set it.
    /// </summary>
    internal class BXC
    {
        public Wordprocessing.PageSize PageSize { get; set; }

        public Wordprocessing.PageMargin PageMargin { get; set; }

        public XXC.VXC<double, double> UserPageSize { get; set; }

        public List<XXC.VXC<Wordprocessing.ThemeColorValues, Wordprocessing.ThemeColorValues>> ColorSchemeMapping { get; set; }
    }
}
