using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;
namespace A
{
    // SXC - chart category axis data source
    internal class SXC : RSC
    {
        public SXC(DocumentFormat.OpenXml.Drawing.Charts.AxisDataSourceType source)
        {
            if (source.NumberReference != null)
            {
                SetValue(source.NumberReference);
                return;
            }

            L(source.StringReference);
        }

        public override int ValuesCount
        {
            get
            {
                if (StringValues == null)
                {
                    return base.ValuesCount;
                }

                return StringValues.Length;
            }
        }

        public string[] StringValues { get; private set; }

        public int O
        {
            get
            {
                if (StringValues == null)
                {
                    return 0;
                }

                return StringValues.Length;
            }
        }

        public static string[] P(DocumentFormat.OpenXml.Drawing.Charts.StringCache cache)
        {
            if (cache == null || cache.PointCount == null)
            {
                return null;
            }

            string[] result = new string[(uint)cache.PointCount.Val];
            foreach (var item in cache.Elements())
            {
                DocumentFormat.OpenXml.Drawing.Charts.StringPoint point = item as DocumentFormat.OpenXml.Drawing.Charts.StringPoint;
                if (point != null)
                {
                    uint index = point.Index ?? 0U;
                    if (index >= (uint)result.Length)
                    {
                        continue;
                    }

                    result[index] = point.NumericValue != null ? point.NumericValue.Text : string.Empty;
                }
            }

            return result;
        }

        public override double? GetValue(int index)
        {
            if (StringValues == null)
            {
                return base.GetValue(index);
            }

            if (index >= 0 && index < StringValues.Length)
            {
                return index + 1;
            }

            return null;
        }

        public override string GetText(int index)
        {
            if (StringValues == null)
            {
                return base.GetText(index);
            }

            if (index >= 0 && index < StringValues.Length)
            {
                return StringValues[index] ?? string.Empty;
            }

            return string.Empty;
        }

        protected void L(DocumentFormat.OpenXml.Drawing.Charts.StringReference reference)
        {
            if (reference != null)
            {
                StringValues = P(reference.StringCache);
            }

            UpdateRange();
        }

        private void UpdateRange()
        {
            MinPositiveValue = 1.0;
            MinValue = 1.0;
            MaxValue = System.Math.Max(1, O);
        }
    }
}
