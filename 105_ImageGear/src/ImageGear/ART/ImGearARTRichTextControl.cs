/*
 * A RichTextBox that keeps an XML rich-text record in step with its content and can render that
 * content into a Graphics. Every TextChanged event copies the control's RTF as ASCII bytes into
 * RtfXml. PrintToDevice converts pixel rectangles to twips, marshals a FormatRange block and sends
 * EM_FORMATRANGE through SendMessage to draw or measure a character range on the graphics' device
 * context.
 */
using ImageGear.ART.XML;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace ImageGear.ART
{
    /// <summary>
    /// Represents the extended RichTextBox control.
    /// </summary>
    [Obsolete("This class depends on System.Windows.Forms and will be removed from the public API in a future release.")]
    public class ImGearARTRichTextControl : RichTextBox
    {
        internal ImGearARTRichTextXML RtfXml;

        /// <summary>
        /// Sets a white background, no border and an 11-point font whose family name comes from the
        /// string table; hooking TextChanged here keeps RtfXml current from the first edit on.
        /// </summary>
        internal ImGearARTRichTextControl()
        {
            RtfXml = AnnotationConversion.ArtPageConverter.CreateXmlRichText();
            TextChanged += new EventHandler(StoreRtf);
            this.BackColor = Color.White;
            this.Font = new Font(AnnotationConversion.StringTable.GetString(1425),11);
            this.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Field order matters: these structs use the default sequential layout, and
        /// Marshal.StructureToPtr copies their fields in that order into the block EM_FORMATRANGE
        /// reads, with rectangles in twips.
        /// </summary>
        private struct TwipRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        };
        private struct CharRange
        {
            public int Start;
            public int End;
        };
        private struct FormatRange
        {
            public IntPtr Hdc;
            public IntPtr HdcTarget;
            public TwipRect Area;
            public TwipRect PageArea;
            public CharRange CharRange;
        };

        private struct CharFormat
        {
            public int CbSize;
            public uint Mask;
            public uint Effects;
            public int Height;
            public int Offset;
            public int TextColor;
            public byte CharSet;
            public byte PitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
            public char[] FaceName;
        };

        #region DLL imports
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd,
                     int msg,
                     int wParam,
                     IntPtr lParam);
        #endregion

        private const int WM_USER = 0x400;
        private const int EM_FORMATRANGE = 0x439;
        private const int EM_DISPLAYBAND = 0x43a;
        private const int EM_SETCHARFORMAT = 0x440 + 4;

        private const int SCF_SELECTION = 1;
        private const int SCF_WORD = 2;
        private const int SCF_ALL = 4;

        private const uint CFE_BOLD = 0x00000001;
        private const uint CFE_ITALIC = 0x00000002;
        private const uint CFE_UNDERLINE = 0x00000004;
        private const uint CFE_STRIKEOUT = 0x00000008;
        private const uint CFE_PROTECTED = 0x00000010;
        private const uint CFE_LINK = 0x00000020;

        private const uint CFM_SIZE = 0x80000000;
        private const uint CFM_COLOR = 0x40000000;
        private const uint CFM_FACE = 0x20000000;
        private const uint CFM_OFFSET = 0x10000000;
        private const uint CFM_CHARSET = 0x08000000;

        private const uint CFM_BOLD = 0x00000001;
        private const uint CFM_ITALIC = 0x00000002;
        private const uint CFM_UNDERLINE = 0x00000004;
        private const uint CFM_STRIKEOUT = 0x00000008;
        private const uint CFM_PROTECTED = 0x00000010;
        private const uint CFM_LINK = 0x00000020;
        private const uint CFE_AUTOCOLOR = 0x40000000;

        /// <summary>
        /// Renders the whole text into area, using the visible clip bounds as the page area;
        /// charFrom 0 with charTo -1 selects every character.
        /// </summary>
        internal int PrintToDevice(Graphics graphics, Rectangle area)
        {
            return this.PrintToDevice(graphics, graphics.VisibleClipBounds, area, 0, -1, false);
        }

        internal int PrintToDevice(Graphics graphics,
             RectangleF pageArea,
             Rectangle area,
             int charFrom,
             int charTo,
             bool measureOnly)
        {
            IntPtr r;

            CharRange uc;
            uc.Start = charFrom;
            uc.End = charTo;

            TwipRect b;       // We need a RECT for the rendering area.

            // Twips are pixels times 15, the ratio at 96 DPI: an area Left of 10 becomes 150.
            b.Top = this.ToTwips(area.Top);
            b.Bottom = this.ToTwips(area.Bottom);
            b.Left = this.ToTwips(area.Left);
            b.Right = this.ToTwips(area.Right);

            TwipRect t;       // We need a RECT for the whole we want to print.

            t.Top = this.ToTwips(pageArea.Top);
            t.Bottom = this.ToTwips(pageArea.Bottom);
            t.Left = this.ToTwips(pageArea.Left);
            t.Right = this.ToTwips(pageArea.Right);

            // The same device context serves as both render and measuring target; the Graphics
            // cannot be drawn on until ReleaseHdc below.
            r = graphics.GetHdc();

            FormatRange v;
            v.CharRange = uc;
            v.Hdc       = r;
            v.HdcTarget = r;
            v.Area      = b;
            v.PageArea  = t;

            // wParam 0 only measures the range, 1 also draws it.
            int p     = (measureOnly ? 0 : 1);

            // The struct is copied to unmanaged memory because the message takes a pointer; it is
            // freed right after the synchronous SendMessage returns.
            IntPtr q = Marshal.AllocCoTaskMem(Marshal.SizeOf(v)); // Memory for rendering

            Marshal.StructureToPtr(v, q, false);

            // The result is the index of the first character that did not fit, which callers can
            // use to continue a range.
            int o = SendMessage(Handle, EM_FORMATRANGE,
                     p,
                     q);

            Marshal.FreeCoTaskMem(q);

            graphics.ReleaseHdc(r);
            q    = new IntPtr(0);

            // A null FormatRange pointer tells the control to free its cached formatting
            // information; this return value is discarded.
            int n = SendMessage(this.Handle, EM_FORMATRANGE,
                     0,
                     q);
            return o;
       }

        private int ToTwips(float A)
        {
            // The cast truncates toward zero, so 10.9 pixels gives 163 twips.
            return (int)(A * 15);
        }

        private int ToTwips(int A)
        {
            return A * 15;
        }

        private void StoreRtf(object A, EventArgs B)
        {
            // Encoding.ASCII turns any character above 127 into '?', so the stored bytes hold only
            // ASCII.
            RtfXml.RTF = System.Text.Encoding.ASCII.GetBytes(Rtf);
        }
    };
}
