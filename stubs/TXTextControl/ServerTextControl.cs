// Stand-in for TX Text Control (a paid word processing component that can't be had here): the
// members the ECL engine (078) calls to add a signature field at the end of an EHR document. It
// reads RTF and plain text, finds the document's fields ({\field{\*\fldinst TYPE PARAMS}...}),
// appends text and fields at the end, and writes RTF or plain text. Word formats are not read.
// For the image processor (004) it lays the text out on pages and draws a page as an image.
namespace TXTextControl
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    public enum StreamType
    {
        All,
        RichTextFormat,
        MSWord,
        WordprocessingML,
        PlainText,
        InternalUnicodeFormat
    }

    public enum ApplicationFieldFormat
    {
        MSWord,
        FormatXML
    }

    public class LoadSettings
    {
        public ApplicationFieldFormat ApplicationFieldFormat { get; set; }
    }

    public class TextField
    {
        public string Name { get; set; }

        public string Text { get; set; }
    }

    public class ApplicationField : TextField
    {
        public ApplicationField(ApplicationFieldFormat format, string typeName, string text, string[] parameters)
        {
            TypeName = typeName;
            Text = text;
            Parameters = parameters;
        }

        public string TypeName { get; private set; }

        public string[] Parameters { get; private set; }
    }

    public class ApplicationFieldCollection : IEnumerable
    {
        private readonly ServerTextControl _owner;
        private readonly List<ApplicationField> _fields = new List<ApplicationField>();

        internal ApplicationFieldCollection(ServerTextControl owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Puts the field at the end of the document.
        /// </summary>
        public void Add(ApplicationField field)
        {
            _fields.Add(field);
            _owner.Append(field);
        }

        internal void Found(ApplicationField field)
        {
            _fields.Add(field);
        }

        internal void Clear()
        {
            _fields.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _fields.GetEnumerator();
        }
    }

    public class TextCharCollection
    {
        private readonly ServerTextControl _owner;

        internal TextCharCollection(ServerTextControl owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _owner.TextLength; }
        }
    }

    public class Selection
    {
        private readonly ServerTextControl _owner;

        internal Selection(ServerTextControl owner)
        {
            _owner = owner;
        }

        internal int Start { get; set; }

        /// <summary>
        /// Inserts the text at the selection, which must be the end of the document.
        /// </summary>
        public string Text
        {
            get { return string.Empty; }
            set
            {
                if (Start != _owner.TextLength)
                {
                    throw new NotSupportedException("The stand-in inserts text at the end of the document only.");
                }
                _owner.Append(value);
            }
        }
    }

    public class ServerTextControl : IDisposable
    {
        private static readonly Regex FieldPattern = new Regex(@"\{\\field\s*\{\\\*\\fldinst\s*(?<inst>[^}]*)\}");
        private static readonly Regex Token = new Regex("\"[^\"]*\"|\\S+");

        private readonly List<object> _appended = new List<object>();
        private string _rtf;
        private string _plain;

        public ServerTextControl()
        {
            ApplicationFields = new ApplicationFieldCollection(this);
            TextChars = new TextCharCollection(this);
            Selection = new Selection(this);
        }

        public ApplicationFieldCollection ApplicationFields { get; private set; }

        public TextCharCollection TextChars { get; private set; }

        public Selection Selection { get; private set; }

        /// <summary>The page margins, in hundredths of an inch.</summary>
        public PageMargins PageMargins { get; } = new PageMargins();

        /// <summary>The page size, in hundredths of an inch: US Letter unless set.</summary>
        public PageSize PageSize { get; } = new PageSize();

        internal int TextLength
        {
            get
            {
                string text = _plain ?? Regex.Replace(_rtf ?? string.Empty, @"\\[a-z]+-?\d* ?|[{}]|\r|\n", string.Empty);
                int length = text.Length;
                foreach (object part in _appended)
                {
                    length += part is string ? ((string)part).Length : ((TextField)part).Text.Length;
                }
                return length;
            }
        }

        public void Create()
        {
        }

        public void Load(Stream stream, StreamType streamType)
        {
            LoadText(new StreamReader(stream, Encoding.Default).ReadToEnd(), streamType, new LoadSettings());
        }

        public void Load(string path, StreamType streamType, LoadSettings settings)
        {
            LoadText(streamType == StreamType.RichTextFormat || streamType == StreamType.PlainText ? File.ReadAllText(path, Encoding.Default) : null, streamType, settings);
        }

        /// <summary>
        /// The text laid out on pages of PageSize within PageMargins, at 10 lines an inch and
        /// 20 characters an inch; a line too long for the page goes on in the next.
        /// </summary>
        public PageCollection GetPages()
        {
            string text = _plain ?? Regex.Replace(Regex.Replace(Regex.Replace(_rtf ?? string.Empty, @"\{\\(fonttbl|colortbl|stylesheet|\*)([^{}]|\{[^{}]*\})*\}", string.Empty), @"\\par(?![a-z]) ?", "\n"), @"\\[a-z]+-?\d* ?|[{}]|\r", string.Empty);
            int perLine = Math.Max(1, (PageSize.Width - PageMargins.Left - PageMargins.Right) * 20 / 100);
            int perPage = Math.Max(1, (PageSize.Height - PageMargins.Top - PageMargins.Bottom) / 10);
            var lines = new List<string>();
            foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
            {
                for (int at = 0; at == 0 || at < line.Length; at += perLine)
                {
                    lines.Add(line.Substring(at, Math.Min(perLine, line.Length - at)));
                }
            }
            var pages = new PageCollection();
            for (int first = 0; first < lines.Count; first += perPage)
            {
                pages.Add(new Page(this, lines.GetRange(first, Math.Min(perPage, lines.Count - first))));
            }
            return pages;
        }

        private void LoadText(string text, StreamType streamType, LoadSettings settings)
        {
            _appended.Clear();
            ApplicationFields.Clear();
            _rtf = null;
            _plain = null;
            switch (streamType)
            {
                case StreamType.RichTextFormat:
                    _rtf = text;
                    foreach (Match field in FieldPattern.Matches(_rtf))
                    {
                        var tokens = new List<string>();
                        foreach (Match token in Token.Matches(field.Groups["inst"].Value))
                        {
                            tokens.Add(token.Value);
                        }
                        if (tokens.Count > 0)
                        {
                            ApplicationFields.Found(new ApplicationField(settings.ApplicationFieldFormat, tokens[0], string.Empty, tokens.GetRange(1, tokens.Count - 1).ToArray()));
                        }
                    }
                    break;
                case StreamType.PlainText:
                    _plain = text;
                    break;
                default:
                    throw new NotSupportedException("The stand-in reads RTF and plain text only, not " + streamType + ".");
            }
        }

        public void Select(int start, int length)
        {
            Selection.Start = start;
        }

        public void Save(string path, StreamType streamType)
        {
            var output = new StringBuilder();
            if (streamType == StreamType.PlainText)
            {
                output.Append(_plain ?? string.Empty);
                foreach (object part in _appended)
                {
                    output.Append(part is string ? (string)part : ((TextField)part).Text);
                }
            }
            else if (streamType == StreamType.RichTextFormat)
            {
                string body = _rtf != null ? _rtf.TrimEnd() : "{\\rtf1\\ansi " + Escape(_plain ?? string.Empty) + "}";
                output.Append(body.Substring(0, body.LastIndexOf('}')));
                foreach (object part in _appended)
                {
                    var field = part as ApplicationField;
                    output.Append(field == null
                        ? Escape((string)part)
                        : "{\\field{\\*\\fldinst " + field.TypeName + " " + string.Join(" ", field.Parameters) + "}{\\fldrslt " + Escape(field.Text) + "}}");
                }
                output.Append("}");
            }
            else
            {
                throw new NotSupportedException("The stand-in writes RTF and plain text only, not " + streamType + ".");
            }
            File.WriteAllText(path, output.ToString(), Encoding.Default);
        }

        public void Dispose()
        {
        }

        internal void Append(object part)
        {
            _appended.Add(part);
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}").Replace("\r\n", "\\par ").Replace("\n", "\\par ");
        }
    }

    public class PageMargins
    {
        public int Top { get; set; } = 100;

        public int Bottom { get; set; } = 100;

        public int Left { get; set; } = 100;

        public int Right { get; set; } = 100;
    }

    public class PageSize
    {
        public int Width { get; set; } = 850;

        public int Height { get; set; } = 1100;
    }

    /// <summary>The pages of a document, numbered from 1.</summary>
    public class PageCollection
    {
        private readonly List<Page> _pages = new List<Page>();

        public int Count
        {
            get { return _pages.Count; }
        }

        public Page this[int number]
        {
            get { return _pages[number - 1]; }
        }

        internal void Add(Page page)
        {
            _pages.Add(page);
        }
    }

    public class Page
    {
        public enum PageContent
        {
            All
        }

        private readonly ServerTextControl _owner;
        private readonly List<string> _lines;

        internal Page(ServerTextControl owner, List<string> lines)
        {
            _owner = owner;
            _lines = lines;
        }

        /// <summary>The page drawn at 96 dots an inch times scale percent: its text in black on white.</summary>
        public System.Drawing.Image GetImage(int scale, PageContent content)
        {
            float dots = 0.96f * scale / 100;
            var image = new System.Drawing.Bitmap((int)(_owner.PageSize.Width * dots), (int)(_owner.PageSize.Height * dots));
            using (var graphics = System.Drawing.Graphics.FromImage(image))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8 * dots, System.Drawing.GraphicsUnit.Pixel))
            {
                graphics.Clear(System.Drawing.Color.White);
                for (int i = 0; i < _lines.Count; i++)
                {
                    graphics.DrawString(_lines[i], font, System.Drawing.Brushes.Black, _owner.PageMargins.Left * dots, (_owner.PageMargins.Top + i * 10) * dots);
                }
            }
            return image;
        }
    }
}
