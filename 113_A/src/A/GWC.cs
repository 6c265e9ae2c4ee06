/*
 * Turns an OpenXml Drawing paragraph into a GWC and keeps it laid out. The GWC holds an ordered
 * list of inline items (Inlines) and a list of extra drawn items (OwnContent), and each item that
 * has an XML node is also a child of the paragraph's binding element. The main IG factory resolves
 * a style, collects runs, breaks and placeholder runs, and links the inlines in order. It then
 * formats the paragraph at the cursor in sp.TN.N, advances that cursor by the paragraph height and
 * can add a list marker. Later calls move the paragraph with its children (BE, CE), split an
 * inline at a text position (HE), and copy content into another instance (XD, CopyContent). A
 * paragraph counter and a default style are static, shared by every instance, and reset through
 * RE.
 */
using System;
using ImageGear.Formats.Office;
using Drarivan.ImageGearOfficeSdk;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace A

{
   internal class GWC : PPC, DSC
   {
      private const string ParagraphTag = "p";
      private const string ShadingTag = "shd";
      /// <summary>
      /// These registered properties act as style keys read through Style.V: for example OC gives
      /// the flow direction in UD, HB the border, YC the view clip in YD and KB the indent object
      /// in ZH.
      /// </summary>
      public static readonly DependencyProperty OC = DependencyProperty.Register(WLD.B(19425), typeof(FlowDirection), typeof(GWC), new PropertyMetadata(FlowDirection.LeftToRight));
      public static readonly DependencyProperty PC = DependencyProperty.Register(WLD.B(19452), typeof(DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues), typeof(GWC), new PropertyMetadata(DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Bottom));
      public static readonly DependencyProperty QC = DependencyProperty.Register(WLD.B(19487), typeof(System.Windows.TextAlignment), typeof(GWC), new PropertyMetadata(System.Windows.TextAlignment.Left));
      public static readonly DependencyProperty KB = DependencyProperty.Register(WLD.B(8492), typeof(ZAD), typeof(GWC), new PropertyMetadata(null));
      public static readonly DependencyProperty RC = DependencyProperty.Register(WLD.B(19514), typeof(bool), typeof(GWC), new PropertyMetadata(false));
      public static readonly DependencyProperty SC = DependencyProperty.Register(WLD.B(19545), typeof(ZFD), typeof(GWC), new PropertyMetadata(null));
      public static readonly DependencyProperty HB = DependencyProperty.Register(WLD.B(19560), typeof(MsoBorder), typeof(GWC), new PropertyMetadata(null));
      public static readonly DependencyProperty TC = DependencyProperty.Register(WLD.B(19573), typeof(double), typeof(GWC), new PropertyMetadata(double.NaN));
      public static readonly DependencyProperty UC = DependencyProperty.Register(WLD.B(19594), typeof(DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues), typeof(GWC), new PropertyMetadata(DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto));
      public static readonly DependencyProperty VC = DependencyProperty.Register(WLD.B(19625), typeof(FontFamily), typeof(GWC), new PropertyMetadata(new FontFamily(WLD.B(1498))));
      public static readonly DependencyProperty WC = DependencyProperty.Register(WLD.B(19672), typeof(double), typeof(GWC), new PropertyMetadata(11d * XAD.B));
      public static readonly DependencyProperty XC = DependencyProperty.Register(WLD.B(19715), typeof(TextWrapping), typeof(GWC), new PropertyMetadata(TextWrapping.NoWrap));
      public static readonly DependencyProperty YC = DependencyProperty.Register(WLD.B(19732), typeof(IDD), typeof(GWC), new PropertyMetadata(null));
      private static string sharedName;
      /// <summary>
      /// Incremented by both IG overloads that create a paragraph and appended to its XE name in
      /// invariant culture; only SH(true) (and so RE) sets it back to 0.
      /// </summary>
      private static int paragraphCounter;
      private JSD bindingElementSubstitution;
      private List<RPC> inlines;
      private LineMetrics firstLineMetrics;
      private double lastLineHeight;
      private List<OPC> ownContent;
      private static LPC defaultStyle;
      public static LPC PH
      {
        get
        {
          // Returns the result of O() on the stored style rather than the stored reference; null
          // when none is set.
          return defaultStyle == null ? null : defaultStyle.O();
        }
        set
        {
          defaultStyle = value;
        }
      }
      public static string QH
      {
        get
        {
          return sharedName;
        }
        set
        {
          sharedName = value;
        }
      }
      public override JSD BindingElement
      {
        get
        {
          // While a substitution is set, everything that goes through BindingElement (appending or
          // removing children) targets that node instead of the base element; CopyContent sets it
          // for the duration of one nested inline.
          return BindingElementSubstitution ?? base.BindingElement;
        }
      }
      public JSD BindingElementSubstitution
      {
        get
        {
          return bindingElementSubstitution;
        }
        set
        {
          bindingElementSubstitution = value;
        }
      }
      public List<RPC> Inlines
      {
        get
        {
          return inlines;
        }
        private set
        {
          inlines = value;
        }
      }

      /// <summary>
      /// Sum of every inline's GE, the same measure HE advances by when locating a position;
      /// inlines with GE 3 and 5 give 8.
      /// </summary>
      public int RH
      {
        get
        {
          int num = 0;
          foreach (RPC inline in Inlines)
            num += inline.GE;
          return num;
        }
      }

    /// <summary>
    /// Narrows the top of the box to the first line. It takes the top (BoundingBox.G) of the first
    /// inline whose JE is false and scans the following non-JE inlines that share that top, keeping
    /// the smallest UD.G. The scan stops at the first non-JE inline with a different top, and JE
    /// inlines are skipped. For tops 10, 10, 20 with UD.G 12, 9, 30, only the first two count, so G
    /// becomes 9.
    /// </summary>
    public override OTD UD
    {
      get
      {
        if (Inlines.Count == 0 || Style == null)
          return base.UD;
        double num1 = -1.0;
        double x1 = -1.0;
        foreach (RPC inline in Inlines)
        {
          if (!inline.JE)
          {
            num1 = inline.BoundingBox.G;
            x1 = inline.UD.G;
            break;
          }
        }
        if (num1 == -1.0)
          return base.UD;
        foreach (RPC inline in Inlines)
        {
          if (!inline.JE)
          {
            if (num1 != inline.BoundingBox.G)
              break;
            double x2 = inline.UD.G;
            if (x2 < x1)
              x1 = x2;
          }
        }
        OTD bounds = new OTD(this.BoundingBox.F, x1, this.BoundingBox.H, this.BoundingBox.I);
        MVC result = (MVC) null;
        // A marker with a nonzero Offset widens the box: H always grows by Offset, and for
        // left-to-right flow F also moves left by it. For Offset 20, F 100 and H 300, the result
        // is F 80, H 320 left-to-right, or F 100, H 320 right-to-left.
        if (this.Style.V<MVC>(VTC.B, ref result) && result.Offset != 0.0)
        {
          FlowDirection getFlowDirection = FlowDirection.LeftToRight;
          this.Style.V<FlowDirection>(GWC.OC, ref getFlowDirection);
          if (getFlowDirection == FlowDirection.LeftToRight)
            bounds.F -= result.Offset;
          bounds.H += result.Offset;
        }
        MsoBorder result1 = (MsoBorder) null;
        // The border then adjusts the same bounds in place before they are returned.
        if (this.Style.V<MsoBorder>(HB, ref result1))
          result1.ApplyOffsets(bounds);
        return bounds;
      }
    }

    public LineMetrics FirstLineMetrics
    {
      get
      {
        return firstLineMetrics;
      }
      set
      {
        firstLineMetrics = value;
      }
    }

    public double LastLineHeight
    {
      get
      {
        return lastLineHeight;
      }
      set
      {
        lastLineHeight = value;
      }
    }

    private List<OPC> OwnContent
    {
      get
      {
        return ownContent;
      }
      set
      {
        ownContent = value;
      }
    }

    /// <summary>
    /// Private: instances come only from the IG factories and XD, each starting with empty lists
    /// and no substitution.
    /// </summary>
    private GWC(JSD A)
        : base(A)
    {
      BindingElementSubstitution = null;
      Inlines = new List<RPC>();
      OwnContent = new List<OPC>();
      FirstLineMetrics = null;
      LastLineHeight = 0.0;
    }
        
    /// <summary>
    /// Clears the shared default style and name and resets the counter, so the next paragraph name
    /// restarts from 0.
    /// </summary>
    public static void RE()
    {
        PH = null;
        QH = null;
        SH(true);
    }

    public static void SH(bool A)
    {
      if (!A)
        return;
      paragraphCounter = 0;
    }

    public static GWC IG(
      DocumentFormat.OpenXml.Drawing.Paragraph A,
      GWC B,
      JSD C,
      double D,
      UWC E,
      NLD F,
      GXC G,
      IDictionary<int, RKD> H)
    {
      // Passes false as the flag that the full overload forwards to LPC.P.
      return IG(A, B, C, D, E, F, G, H, false);
    }

    public static GWC IG(
      DocumentFormat.OpenXml.Drawing.Paragraph A,
      GWC B,
      JSD C,
      double D,
      UWC E,
      NLD F,
      GXC G,
      IDictionary<int, RKD> H,
      bool I)
    {
      // Level defaults to 0 and is later the key into H for marker numbering.
      int result = 0;
      DocumentFormat.OpenXml.Drawing.ParagraphProperties paragraphProperties = A.ParagraphProperties;
      if (paragraphProperties != null)
        result = (int) (paragraphProperties.Level ?? result);
      // E must be updated before the style A1 is built from it.
      E.UpdateAttributes(paragraphProperties);
      LPC A1 = new LPC();
      A1.P(E, F, B == null, I);
      OIE sp = C.SP;
      GWC gwc = new GWC(sp.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
      gwc.BoundingBox.H = D;
      gwc.XE = WLD.B(19415) + Convert.ToString(paragraphCounter++, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
      // Stays true only while no run, break or field is found; such an empty paragraph later gets
      // a placeholder run, and AddBullet neither counts it nor gives it a marker.
      bool flag = true;
      EED A2 = (EED) null;
      List<OZC> ozcList = new List<OZC>();
      foreach (DocumentFormat.OpenXml.OpenXmlElement element in A.Elements())
      {
        if (!(element is DocumentFormat.OpenXml.Drawing.ParagraphProperties))
        {
          DocumentFormat.OpenXml.Drawing.Run run = element as DocumentFormat.OpenXml.Drawing.Run;
          if (run != null)
          {
            OZC r = OZC.IG(run, gwc, E.RunStyle, F, G.Parent);
            // Runs with null or empty text are remembered and removed with VH after layout and YD
            // have run.
            if (run.Text == null || string.IsNullOrEmpty(run.Text.Text))
              ozcList.Add(r);
            flag = false;
          }
          else if (element is DocumentFormat.OpenXml.Drawing.Break)
          {
            // Each break adds an ECD inline; a trailing ECD in a paragraph with more than one
            // inline adds LastLineHeight to the height after formatting.
            gwc.Inlines.Add(new ECD());
            flag = false;
          }
          else if (element is DocumentFormat.OpenXml.Drawing.Field)
            flag = false;
          else if (element is DocumentFormat.OpenXml.Drawing.EndParagraphRunProperties)
            A2 = E.UpdatedWith(element as DocumentFormat.OpenXml.Drawing.EndParagraphRunProperties);
        }
      }
      OZC ozc1 = (OZC) null;
      if (flag)
      {
        // The placeholder run uses the end-of-paragraph run properties when present, otherwise
        // E.RunStyle.
        DocumentFormat.OpenXml.Drawing.Run A3 = new DocumentFormat.OpenXml.Drawing.Run();
        A3.Text = new DocumentFormat.OpenXml.Drawing.Text(WLD.B(8327));
        ozc1 = OZC.IG(A3, gwc, A2 ?? E.RunStyle, (NLD) null, G.Parent);
      }
      OZC ozc2 = (OZC) null;
      if (A1 != null)
      {
        // These checks run only when the binding element has no child nodes yet.
        if (gwc.BindingElement.ChildNodes.Count == 0)
        {
          // A paragraph or character style that sets neither PPC.K nor WC is replaced by LPC.N
          // combined with OZC.PH.
          if (A1.U(PPC.K) == null && A1.U(WC) == null)
          {
            switch (A1.OpenXmlStyleType)
            {
              case DocumentFormat.OpenXml.Wordprocessing.StyleValues.Paragraph:
              case DocumentFormat.OpenXml.Wordprocessing.StyleValues.Character:
                A1 = LPC.N(A1, OZC.PH, G.Parent);
                break;
            }
          }
          // A background brush or border gets a leading placeholder inline (ozc2), inserted first
          // and removed again after layout.
          if (HasBackground(A1))
            gwc.UH(ozc2 = OZC.AG(gwc, WLD.B(8327), A1));
        }
        gwc.Style = A1;
      }
      // Reordering happens before LinkInlines, so Next and Previous follow the final order.
      if (gwc.TF(TextElementFlags.B))
        gwc.MoveAnchoredInlinesToEnd();
      gwc.LinkInlines();
      double num = sp.TN.N.Y;
      // The cursor moves down by the ZFD.C spacing unless B is non-null and the cursor Y already
      // equals sp.TN.O.G; when B is null the spacing is always added.
      sp.TN.N.Y += B == null || num != sp.TN.O.G ? ZFD.C(B, gwc, G.Parent) : 0.0;
      gwc.BoundingBox.F = sp.TN.N.X;
      gwc.BoundingBox.G = sp.TN.N.Y;
      // Formatting runs with the position already set; YD then adds decorations sized to the
      // formatted box, and only afterwards does the cursor advance by the height.
      G.Parent.Formatter.H((OPC) gwc);
      if (gwc.Inlines.Count > 1 && gwc.Inlines[gwc.Inlines.Count - 1] is ECD)
        gwc.BoundingBox.I += gwc.LastLineHeight;
      gwc.YD();
      sp.TN.N.Y += gwc.BoundingBox.I;
      if (ozc2 != null)
        gwc.VH(ozc2);
      if (ozc1 != null)
        gwc.VH(ozc1);
      foreach (OZC emptyRun in ozcList)
        gwc.VH(emptyRun);
      // The paragraph node is attached to C only after layout and placeholder removal.
      C.AppendChild((System.Xml.XmlNode) gwc.BindingElement);
      if (H != null)
        AddBullet(A, H, result, gwc, flag, E, F, G);
      return gwc;
    }

    /// <summary>
    /// Creates a bare styled paragraph: no layout, no bounds, and no attachment to A, which only
    /// supplies the owner document.
    /// </summary>
    public static GWC IG(JSD A, LPC B)
    {
      OIE sp = A.SP;
      GWC gwc = new GWC(sp.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
      gwc.XE = WLD.B(19415) + Convert.ToString(paragraphCounter++, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
      gwc.Style = B;
      return gwc;
    }

    /// <summary>
    /// Clones into document A: JF copies state, CopyContent copies every inline and selected own
    /// content from index 0 without removing anything here, and then flags and all four bounds are
    /// copied.
    /// </summary>
    public override OPC XD(OIE A)
    {
      GWC gwC = new GWC(A.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
      gwC.JF(this);
      CopyContent(0, false, gwC);
      gwC.TextFlags = TextFlags;
      gwC.BoundingBox.F = BoundingBox.F;
      gwC.BoundingBox.G = BoundingBox.G;
      gwC.BoundingBox.H = BoundingBox.H;
      gwC.BoundingBox.I = BoundingBox.I;
      return gwC;
    }

    /// <summary>
    /// Adds post-layout decorations. A brush under PPC.I becomes an OTC covering BoundingBox, named
    /// with WLD.B(19418) so DE can find it later, and an IDD under YC adds a view clip through TH.
    /// Without a style nothing is added.
    /// </summary>
    public override void YD()
    {
      if (Style == null)
        return;
      System.Windows.Media.Brush result1 = (System.Windows.Media.Brush) null;
      if (Style.V<System.Windows.Media.Brush, GWC>(PPC.I, ref result1))
      {
        OTC otc = OTC.AG(BindingElement.SP, BindingElement.FirstChild as JSD, BoundingBox, result1);
        otc.XE = WLD.B(19418);
        OwnContent.Add((OPC) otc);
      }
      IDD result2 = (IDD) null;
      if (!Style.V<IDD>(YC, ref result2))
        return;
      TH(result2);
    }

    public void TH(IDD A)
    {
      IDD.AddViewClip(A, this, BoundingBox, OwnContent);
    }

    public override void BE(double A, double B)
    {
      // The same shift applies to the paragraph itself, each inline and each own-content item.
      base.BE(A, B);
      RF(A, B);
      foreach (RPC inline in Inlines)
        inline.BE(A, B);
      foreach (OPC ownContent in OwnContent)
        ownContent.BE(A, B);
    }

    /// <summary>
    /// Moves the paragraph to (A, B) and shifts the children by the same delta, always passing 0
    /// for C. An inline's VD is its starting x unless it is -1, in which case its current F is
    /// used. For a paragraph at F 50 moved to 70 (delta 20), an inline with VD 60 goes to 80.
    /// </summary>
    public override void CE(
      double A,
      double B,
      double C,
      double D,
      double E,
      FlowDirection F,
      ExcelCore G)
    {
      double num1 = A - BoundingBox.F;
      double num2 = B - BoundingBox.G;
      BoundingBox.F = A;
      BoundingBox.G = B;
      foreach (RPC inline in Inlines)
      {
        double num5 = inline.VD;
        if (num5 == -1.0)
          num5 = inline.BoundingBox.F;
        inline.CE(num5 + num1, inline.BoundingBox.G + num2, 0.0, D, E, F, G);
      }
      foreach (OPC ownContent in OwnContent)
        ownContent.CE(ownContent.BoundingBox.F + num1, ownContent.BoundingBox.G + num2, 0.0, D, E, F, G);
    }

    /// <summary>
    /// Acts on the first background OTC made by YD. A null A removes it from OwnContent and from
    /// its XML parent. Otherwise each side that differs is set on both the box and the matching VD,
    /// WD, AH or BH value. The break after removal stops the foreach from continuing over the
    /// changed list.
    /// </summary>
    public override void DE(OTD A)
    {
      foreach (OPC ownContent in OwnContent)
      {
        OTC otc = ownContent as OTC;
        if (otc != null && otc.XE == WLD.B(19418))
        {
          if (A == null)
          {
            OwnContent.Remove((OPC) otc);
            otc.BindingElement.ParentNode.RemoveChild((System.Xml.XmlNode) otc.BindingElement);
            break;
          }
          if (A.F != otc.BoundingBox.F)
            otc.VD = otc.BoundingBox.F = A.F;
          if (A.G != otc.BoundingBox.G)
            otc.WD = otc.BoundingBox.G = A.G;
          if (A.H != otc.BoundingBox.H)
            otc.AH = otc.BoundingBox.H = A.H;
          if (A.I != otc.BoundingBox.I)
            otc.BH = otc.BoundingBox.I = A.I;
          break;
        }
      }
    }

    /// <summary>
    /// Finds the inline that starts exactly at position A by summing GE. If A falls inside an
    /// inline, that inline is split and the new tail is inserted after it in both the XML and
    /// Inlines. For GE 4 and 6 with A = 7, the starts are 0 and 4 and the total is 10, so the
    /// second inline keeps 6 - (10 - 7) = 3 and the tail starts at 7. Past the end, it returns a
    /// TextEndOfParagraph of length 1.
    /// </summary>
    public TextRun HE(int A, ExcelCore B)
    {
      int position = 0;
      int index = 0;
      while (index < Inlines.Count)
      {
        RPC inline = Inlines[index];
        if (position == A)
        {
          inline.Position = A;
          return inline.HE(B);
        }
        if (position > A)
          break;
        position += inline.GE;
        index++;
      }
      if (position > A)
      {
        RPC previous = Inlines[--index];
        OZC target = previous as OZC;
        OZC ozc = target.GI(previous.GE - (position - A));
        previous.BindingElement.ParentNode.InsertAfter((System.Xml.XmlNode) ozc.BindingElement, (System.Xml.XmlNode) previous.BindingElement);
        Inlines.Insert(index + 1, ozc);
        ozc.Position = A;
        return ozc.HE(B);
      }
      return new TextEndOfParagraph(1);
    }

    /// <summary>
    /// B appends and false prepends, in both OwnContent and the XML children, so the two keep the
    /// same order.
    /// </summary>
    public void KE(OPC A, bool B)
    {
      if (B)
      {
        OwnContent.Add(A);
        BindingElement.AppendChild((System.Xml.XmlNode) A.BindingElement);
      }
      else
      {
        OwnContent.Insert(0, A);
        BindingElement.PrependChild((System.Xml.XmlNode) A.BindingElement);
      }
    }

    public OPC LE(string A)
    {
      foreach (OPC ownContent in OwnContent)
      {
        if (ownContent.YE == A)
          return ownContent;
      }
      return (OPC) null;
    }

    /// <summary>
    /// QG, UH, VH and WH keep Inlines and the XML children in step; an inline without a binding
    /// element exists only in the list.
    /// </summary>
    public void QG(RPC A)
    {
      if (A.BindingElement != null)
      {
        BindingElement.AppendChild((System.Xml.XmlNode) A.BindingElement);
      }
      Inlines.Add(A);
    }

    public void UH(RPC A)
    {
      if (A.BindingElement != null)
      {
        BindingElement.PrependChild((System.Xml.XmlNode) A.BindingElement);
      }
      Inlines.Insert(0, A);
    }

    /// <summary>
    /// Returns false and leaves the XML untouched when A is not in Inlines.
    /// </summary>
    public bool VH(RPC A)
    {
      if (Inlines.Remove(A))
      {
        if (A.BindingElement != null)
        {
          BindingElement.RemoveChild((System.Xml.XmlNode) A.BindingElement);
        }
        return true;
      }
      return false;
    }

    public void WH(int A)
    {
      RPC inline = Inlines[A];
      if (inline.BindingElement != null)
      {
        BindingElement.RemoveChild((System.Xml.XmlNode) inline.BindingElement);
      }
      Inlines.RemoveAt(A);
    }

    /// <summary>
    /// Inserts B before index A, or appends when the list is empty. The XML node goes before the
    /// current inline's node, or before that node's parent when the inline sits under a nested
    /// element. It is appended at the end when the current inline has no node.
    /// </summary>
    public void XH(int A, RPC B)
    {
      if (Inlines.Count == 0)
      {
        QG(B);
      }
      else
      {
        if (B.BindingElement != null)
        {
          RPC inline = Inlines[A];
          if (inline.BindingElement != null)
          {
            if (inline.BindingElement.ParentNode != BindingElement)
            {
              BindingElement.InsertBefore((System.Xml.XmlNode) B.BindingElement, inline.BindingElement.ParentNode);
            }
            else
            {
              BindingElement.InsertBefore((System.Xml.XmlNode) B.BindingElement, (System.Xml.XmlNode) inline.BindingElement);
            }
          }
          else
          {
            BindingElement.AppendChild((System.Xml.XmlNode) B.BindingElement);
          }
        }
        Inlines.Insert(A, B);
      }
    }

    public void YH(MsoBorder A)
    {
      // Renders the border around the UD bounds, adding its parts to OwnContent.
      MsoBorder.Render(A, this, UD, OwnContent);
    }

    /// <summary>
    /// Adds A to own content. First, if A is wider than the marker offset and a style exists, it
    /// checks whether A's trailing edge (F + H left-to-right, F right-to-left) passes
    /// FirstLineMetrics.Start, which must then be set. If so, the first-line indent grows. For F
    /// 10, H 30 and Start 20 left-to-right, the edge is 40 and the capped width 8 gives 48, a shift
    /// of 28. A Left indent of 5 makes the increase 23. The inlines are then invalidated and
    /// reformatted.
    /// </summary>
    public void ZH(OPC A, MVC B, ExcelCore C)
    {
      if (A.BoundingBox.H > B.Offset && Style != null)
      {
        FlowDirection A1 = C.AB(Style);
        bool isLeftToRight = A1 == FlowDirection.LeftToRight;
        double num = isLeftToRight ? A.BoundingBox.F + A.BoundingBox.H : A.BoundingBox.F;
        if (isLeftToRight ? num > FirstLineMetrics.Start : num < FirstLineMetrics.Start)
        {
          double dimension = A.BoundingBox.H;
          if (dimension > 8.0)
            dimension = 8.0;
          double start = num + (isLeftToRight ? dimension : -dimension);
          ZAD a = (ZAD) null;
          Style.V<ZAD>(KB, ref a);
          // A new ZAD is created and stored in the style under KB when none exists yet.
          if (a == null)
          {
            a = new ZAD();
            Style.Setters.Add((SetterBase) XFD.G(KB, (object) a));
          }
          double num1 = Math.Abs(start - FirstLineMetrics.Start);
          if (isLeftToRight)
          {
            if (a.Left != null)
              num1 -= a.Left.Value;
          }
          else if (a.Right != null)
            num1 -= a.Right.Value;
          if (a.FirstLine == null)
            a.FirstLine = new HDD(0.0, true);
          a.FirstLine.Value += num1;
          InvalidateInlines();
          C.Formatter.H((OPC) this);
        }
      }
      OwnContent.Add(A);
      BindingElement.AppendChild((System.Xml.XmlNode) A.BindingElement);
    }

    /// <summary>
    /// Keeps numbering per level in B, keyed by level C. Without a bullet, the level's Index and
    /// IndexRoot reset to 0. For a non-empty paragraph with a positive StartIndex, Index restarts
    /// at StartIndex when IndexRoot differs from it and increments otherwise; with no StartIndex,
    /// Index just increments. With StartIndex 3 and a different stored root, three paragraphs get
    /// 3, 4, 5.
    /// </summary>
    private static void AddBullet(
      DocumentFormat.OpenXml.Drawing.Paragraph A,
      IDictionary<int, RKD> B,
      int C,
      GWC D,
      bool E,
      UWC F,
      NLD G,
      GXC H)
    {
      RKD rkd1;
      if (!B.TryGetValue(C, out rkd1))
      {
        rkd1 = new RKD();
        B[C] = rkd1;
      }
      if (!F.BulletStyle.HasBullet)
      {
        rkd1.Index = 0;
        rkd1.IndexRoot = 0;
      }
      else if (!E)
      {
        if (F.BulletStyle.StartIndex > 0)
        {
          if (rkd1.IndexRoot != F.BulletStyle.StartIndex)
            rkd1.Index = F.BulletStyle.StartIndex;
          else
            ++rkd1.Index;
          rkd1.IndexRoot = F.BulletStyle.StartIndex;
        }
        else
          ++rkd1.Index;
      }
      // Every call replaces the entry for level C + 1, so deeper levels restart after any
      // paragraph at this level.
      B[C + 1] = new RKD();
      if (E || !F.BulletStyle.HasBullet)
        return;
      // A marker is built only when the paragraph has a run, whose properties plus the bullet
      // style form the marker style.
      DocumentFormat.OpenXml.Drawing.Run eqA = FindFirstRun(A);
      if (eqA == null)
        return;
      EED A1 = F.RunStyle.W(eqA.RunProperties);
      A1.V(F.BulletStyle);
      MVC D1 = new MVC();
      D1.Style = ListMarkerStyle.K;
      D1.Offset = XAD.C(-F.Indent);
      string text;
      // The marker text is the picture id, the bullet character, or Index formatted with the
      // auto-number scheme, defaulting to ArabicPlain.
      if (F.BulletStyle.IsPicture)
      {
        D1.Style = ListMarkerStyle.R;
        text = F.BulletStyle.PictureId;
      }
      else if (F.BulletStyle.BulletChar != null)
      {
        text = F.BulletStyle.BulletChar;
      }
      else
      {
        ListMarkerStyle A2 = MVC.I(F.BulletStyle.AutoScheme ?? DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.ArabicPlain);
        text = MVC.J(rkd1.Index, A2);
      }
      LPC B1 = new LPC();
      B1.P(A1, G);
      D1.L(D, B1, A1, text, H);
    }

    private static DocumentFormat.OpenXml.Drawing.Run FindFirstRun(
      DocumentFormat.OpenXml.Drawing.Paragraph A)
    {
      foreach (DocumentFormat.OpenXml.OpenXmlElement element in A.Elements())
      {
        DocumentFormat.OpenXml.Drawing.Run run = element as DocumentFormat.OpenXml.Drawing.Run;
        if (run != null)
          return run;
      }
      return (DocumentFormat.OpenXml.Drawing.Run) null;
    }

    /// <summary>
    /// True when the style has a brush under PPC.I or a border under HB.
    /// </summary>
    private static bool HasBackground(LPC A)
    {
      System.Windows.Media.Brush result1 = (System.Windows.Media.Brush) null;
      if (A.V<System.Windows.Media.Brush, GWC>(PPC.I, ref result1))
        return true;
      MsoBorder result2 = (MsoBorder) null;
      return A.V<MsoBorder>(HB, ref result2);
    }

    /// <summary>
    /// Links each adjacent pair; the first Previous and the last Next are left as they were.
    /// </summary>
    private void LinkInlines()
    {
      if (Inlines.Count == 0)
        return;
      RPC rpc = (RPC) null;
      foreach (RPC inline in Inlines)
      {
        if (rpc != null)
        {
          rpc.Next = inline;
          inline.Previous = rpc;
        }
        rpc = inline;
      }
    }

    /// <summary>
    /// Zeroes the height and marks every inline unformatted so the next formatting pass recomputes
    /// them; on an empty list even the height is kept.
    /// </summary>
    private void InvalidateInlines()
    {
      if (Inlines.Count == 0)
        return;
      BoundingBox.I = 0.0;
      foreach (RPC inline in Inlines)
        inline.IsFormatted = false;
    }

    /// <summary>
    /// Moves every ESC with WrappingStyle D to the end, keeping their relative order; index-- after
    /// WH stops the item that shifted down from being skipped.
    /// </summary>
    private void MoveAnchoredInlinesToEnd()
    {
      List<RPC> rpcList = (List<RPC>) null;
      for (int index = 0; index < Inlines.Count; ++index)
      {
        ESC esc = Inlines[index] as ESC;
        if (esc != null && esc.WrappingStyle == ShapeWrapping.D)
        {
          if (rpcList == null)
            rpcList = new List<RPC>();
          rpcList.Add((RPC) esc);
          WH(index--);
        }
      }
      if (rpcList == null)
        return;
      foreach (RPC A in rpcList)
        QG(A);
    }

    /// <summary>
    /// Copies the inlines from index A onward into C; when B is true they are also removed here,
    /// which splits the paragraph.
    /// </summary>
    private void CopyContent(int A, bool B, GWC C)
    {
      for (int index = A; index < Inlines.Count; ++index)
      {
        bool flag = false;
        RPC inline = Inlines[index];
        // For an inline nested under another node, both paragraphs temporarily substitute their
        // binding elements. C gets a shallow import of this paragraph's node (without children) so
        // that the copy lands under a matching wrapper, and both substitutions are cleared after
        // that inline.
        if (inline.BindingElement != null && inline.BindingElement.ParentNode != BindingElement)
        {
          flag = true;
          BindingElementSubstitution = inline.BindingElement.ParentNode as JSD;
          JSD newChild = C.BindingElement.SP.ImportNode((System.Xml.XmlNode) BindingElement, false) as JSD;
          C.BindingElement.AppendChild((System.Xml.XmlNode) newChild);
          C.BindingElementSubstitution = newChild;
        }
        // Cuts the forward link into the copied range on the source side.
        if (inline.Previous != null)
          inline.Previous.Next = (RPC) null;
        if (B)
          WH(index--);
        inline = inline.XD(C.BindingElement.SP) as RPC;
        C.QG(inline);
        if (inline.BindingElement != null)
          inline.AE((System.Xml.XmlNode) inline.BindingElement.ParentNode, inline.BindingElement);
        if (flag)
          BindingElementSubstitution = C.BindingElementSubstitution = (JSD) null;
      }
      C.XE = XE;
      C.LastLineHeight = LastLineHeight;
      if (Style != null)
      {
        C.Style = Style.O();
        // When copying from a nonzero index, the Bottom side is removed from this style's border
        // and the Top side from C's border.
        if (A != 0)
        {
          MsoBorder result = (MsoBorder) null;
          if (Style.V<MsoBorder>(GWC.HB, ref result))
            result.Bottom = null;
          if (C.Style.V<MsoBorder>(GWC.HB, ref result))
            result.Top = null;
        }
      }
      for (int index = 0; index < OwnContent.Count; ++index)
      {
        OPC opc = OwnContent[index];
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        // Items named WLD.B(8532) are copied only from index 0, appended to C, and removed here
        // when B is true. Background OTCs and FSC items are always copied and prepended to C.
        if (opc.XE == WLD.B(8532))
        {
          if (A == 0)
          {
            flag1 = true;
            flag3 = B;
          }
        }
        else if (opc.XE == WLD.B(19418) || opc is FSC)
        {
          flag1 = flag2 = true;
        }
        if (flag1)
        {
          C.KE(opc.XD(C.BindingElement.SP), !flag2);
          if (flag3)
          {
            OwnContent.RemoveAt(index--);
            BindingElement.RemoveChild((System.Xml.XmlNode) opc.BindingElement);
          }
        }
      }
    }
  }
}
