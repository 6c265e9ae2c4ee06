using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Fields;

namespace GalraNo.Engine.ImageProcessor
{
    /// <summary>
    /// Turns the fields of a document into the text they show: each field of the given type keeps
    /// its result runs, and its start, code, separator and end are removed.
    /// </summary>
    internal static class FieldsHelper
    {
        public static void ConvertFieldsToStaticText(Document doc, FieldType targetFieldType)
        {
            var remove = new List<Node>();
            foreach (FieldStart start in doc.GetChildNodes(NodeType.FieldStart, true))
            {
                if (start.FieldType != targetFieldType)
                {
                    continue;
                }
                bool inCode = true;
                for (Node node = start; node != null; node = node.NextSibling)
                {
                    if (node.NodeType == NodeType.FieldSeparator)
                    {
                        inCode = false;
                    }
                    if (inCode || node.NodeType == NodeType.FieldSeparator || node.NodeType == NodeType.FieldEnd)
                    {
                        remove.Add(node);
                    }
                    if (node.NodeType == NodeType.FieldEnd)
                    {
                        break;
                    }
                }
            }
            foreach (Node node in remove)
            {
                node.Remove();
            }
        }
    }
}
