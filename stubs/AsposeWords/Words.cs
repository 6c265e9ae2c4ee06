// Stand-in for Aspose.Words (a paid library that can't be had here): the members the mobile note
// engine (070) and the image processor (004) call. A document is read as text whose Word fields are written as field codes in
// braces, "{ MERGEFIELD Note }" or "{ DATE }", each field holding its code, a separator, its
// result runs and its end, as a Word document does; MailMerge fills the merge fields and Save
// writes the text back with the results in place of the fields. The licence is the maker's: no
// licence file is accepted, so SetLicense refuses. The stand-in writes text, not PDF.
namespace Aspose.Words
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using Aspose.Words.Fields;

    public class License
    {
        public void SetLicense(string licenseName)
        {
            if (!File.Exists(licenseName))
            {
                throw new FileNotFoundException("Cannot find license '" + licenseName + "'.", licenseName);
            }
            throw new InvalidOperationException("The license is not valid for this product.");
        }
    }

    public enum LoadFormat
    {
        Auto,
        Doc,
        Text
    }

    public enum SaveFormat
    {
        Doc,
        Text,
        Pdf
    }

    public enum NodeType
    {
        Document,
        Paragraph,
        Run,
        FieldStart,
        FieldSeparator,
        FieldEnd
    }

    public class LoadOptions
    {
        public LoadFormat LoadFormat { get; set; }
    }

    public abstract class Node
    {
        internal readonly List<Node> Children = new List<Node>();

        public Node ParentNode { get; internal set; }

        public abstract NodeType NodeType { get; }

        public Node NextSibling
        {
            get
            {
                if (ParentNode == null)
                {
                    return null;
                }
                int index = ParentNode.Children.IndexOf(this);
                return index + 1 < ParentNode.Children.Count ? ParentNode.Children[index + 1] : null;
            }
        }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            var nodes = new List<Node>();
            Collect(this, nodeType, isDeep, nodes);
            return new NodeCollection(nodes);
        }

        public void Remove()
        {
            ParentNode.Children.Remove(this);
            ParentNode = null;
        }

        internal void Append(Node node)
        {
            node.ParentNode = this;
            Children.Add(node);
        }

        private static void Collect(Node parent, NodeType nodeType, bool isDeep, List<Node> nodes)
        {
            foreach (Node child in parent.Children)
            {
                if (child.NodeType == nodeType)
                {
                    nodes.Add(child);
                }
                if (isDeep)
                {
                    Collect(child, nodeType, true, nodes);
                }
            }
        }
    }

    public class NodeCollection : IEnumerable
    {
        private readonly List<Node> _nodes;

        internal NodeCollection(List<Node> nodes)
        {
            _nodes = nodes;
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }
    }

    public class Paragraph : Node
    {
        public override NodeType NodeType
        {
            get { return NodeType.Paragraph; }
        }
    }

    public class Run : Node
    {
        public Run(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public override NodeType NodeType
        {
            get { return NodeType.Run; }
        }
    }

    public class MailMerge
    {
        private readonly Document _document;

        internal MailMerge(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Puts each value as the result of the merge fields of the same name.
        /// </summary>
        public void Execute(string[] fieldNames, object[] values)
        {
            foreach (FieldStart start in _document.GetChildNodes(NodeType.FieldStart, true))
            {
                if (start.FieldType != FieldType.FieldMergeField)
                {
                    continue;
                }
                int index = Array.FindIndex(fieldNames, n => string.Equals(n, start.Argument, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    continue;
                }
                Node node = start.NextSibling;
                while (node.NodeType != NodeType.FieldSeparator)
                {
                    node = node.NextSibling;
                }
                node = node.NextSibling;
                bool first = true;
                while (node.NodeType != NodeType.FieldEnd)
                {
                    ((Run)node).Text = first ? Convert.ToString(values[index]) : string.Empty;
                    first = false;
                    node = node.NextSibling;
                }
            }
        }
    }

    public class Document : Node
    {
        private static readonly Regex FieldPattern = new Regex(@"\{\s*(\w+)\s*([^}]*?)\s*\}");

        public Document(string fileName, LoadOptions loadOptions)
        {
            MailMerge = new MailMerge(this);
            foreach (string line in File.ReadAllText(fileName).Replace("\r\n", "\n").Split('\n'))
            {
                var paragraph = new Paragraph();
                Append(paragraph);
                int at = 0;
                foreach (Match field in FieldPattern.Matches(line))
                {
                    paragraph.Append(new Run(line.Substring(at, field.Index - at)));
                    paragraph.Append(new FieldStart(field.Groups[1].Value, field.Groups[2].Value));
                    paragraph.Append(new Run(field.Value));
                    paragraph.Append(new FieldSeparator());
                    paragraph.Append(new Run(string.Empty));
                    paragraph.Append(new FieldEnd());
                    at = field.Index + field.Length;
                }
                paragraph.Append(new Run(line.Substring(at)));
            }
        }

        public MailMerge MailMerge { get; private set; }

        /// <summary>The stand-in lays the whole text out as one section on one page.</summary>
        public List<Section> Sections { get; } = new List<Section> { new Section() };

        public int PageCount
        {
            get { return 1; }
        }

        public override NodeType NodeType
        {
            get { return NodeType.Document; }
        }

        /// <summary>
        /// Writes the text of the document: its runs, with each field's result in place of the field.
        /// </summary>
        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Pdf)
            {
                throw new NotSupportedException("The stand-in writes text only, not PDF.");
            }
            var text = new StringBuilder();
            foreach (Node paragraph in Children)
            {
                bool inCode = false;
                foreach (Node node in paragraph.Children)
                {
                    if (node.NodeType == NodeType.FieldStart)
                    {
                        inCode = true;
                    }
                    else if (node.NodeType == NodeType.FieldSeparator)
                    {
                        inCode = false;
                    }
                    else if (node.NodeType == NodeType.Run && !inCode)
                    {
                        text.Append(((Run)node).Text);
                    }
                }
                text.Append("\r\n");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace Aspose.Words
{
    public class Section
    {
        public PageSetup PageSetup { get; } = new PageSetup();
    }

    /// <summary>A section's page, in points: US Letter with one-inch margins.</summary>
    public class PageSetup
    {
        public double TopMargin { get; set; } = 72;

        public double BottomMargin { get; set; } = 72;

        public double LeftMargin { get; set; } = 72;

        public double RightMargin { get; set; } = 72;

        public double PageWidth { get; set; } = 612;

        public double PageHeight { get; set; } = 792;
    }
}

namespace Aspose.Words.Fields
{
    public enum FieldType
    {
        FieldNone,
        FieldMergeField,
        FieldDate,
        FieldTime,
        FieldRef
    }

    public class FieldStart : Node
    {
        internal FieldStart(string code, string argument)
        {
            Argument = argument;
            switch (code.ToUpperInvariant())
            {
                case "MERGEFIELD":
                    FieldType = FieldType.FieldMergeField;
                    break;
                case "DATE":
                    FieldType = FieldType.FieldDate;
                    break;
                case "TIME":
                    FieldType = FieldType.FieldTime;
                    break;
                case "REF":
                    FieldType = FieldType.FieldRef;
                    break;
            }
        }

        internal string Argument { get; private set; }

        public FieldType FieldType { get; private set; }

        public override NodeType NodeType
        {
            get { return NodeType.FieldStart; }
        }
    }

    public class FieldSeparator : Node
    {
        public override NodeType NodeType
        {
            get { return NodeType.FieldSeparator; }
        }
    }

    public class FieldEnd : Node
    {
        public override NodeType NodeType
        {
            get { return NodeType.FieldEnd; }
        }
    }
}
