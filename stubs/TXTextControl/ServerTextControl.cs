// Stand-in for TX Text Control (a paid word processing component that can't be had here): the
// members the ECL engine (078) calls to add a signature field at the end of an EHR document. It
// reads RTF and plain text, finds the document's fields ({\field{\*\fldinst TYPE PARAMS}...}),
// appends text and fields at the end, and writes RTF or plain text. Word formats are not read.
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
        PlainText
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

        public void Load(string path, StreamType streamType, LoadSettings settings)
        {
            _appended.Clear();
            ApplicationFields.Clear();
            _rtf = null;
            _plain = null;
            switch (streamType)
            {
                case StreamType.RichTextFormat:
                    _rtf = File.ReadAllText(path, Encoding.Default);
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
                    _plain = File.ReadAllText(path, Encoding.Default);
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
}
