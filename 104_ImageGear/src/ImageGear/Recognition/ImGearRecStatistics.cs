/*
 * Holds a snapshot of recognition counts and timings, copied from the engine's statistics for the
 * settings handle when ImGearRecPage.Recognize calls IC; every value is zero until IC first runs.
 */
namespace ImageGear.Recognition
{
    public sealed class ImGearRecStatistics : ImGearRecSettingsCollectionObjectBase
    {
        private int charCount;
        private int decompTime;
        private int preProcTime;
        private int readTime;
        private int recognitionTime;
        private int rejectedCharCount;
        private int wordCount;

        internal ImGearRecStatistics(A.NativeHandle settings) => this.Handle = settings;

        /// <summary>
        /// Copies seven of the native fields, and Value3 and Value6 are not read. The mapping does
        /// not follow field order: decompTime takes Value8, preProcTime Value7 and readTime Value5.
        /// </summary>
        internal void IC()
        {
            var imgeaRecStatistics = new NativeStatistics();
            int num = A.NativeMethods.kRecGetStatistics(this.Handle.Value, ref imgeaRecStatistics);
            A.RecUtils.CheckError(num);
            this.charCount = imgeaRecStatistics.Value0;
            this.decompTime = imgeaRecStatistics.Value8;
            this.preProcTime = imgeaRecStatistics.Value7;
            this.readTime = imgeaRecStatistics.Value5;
            this.recognitionTime = imgeaRecStatistics.Value4;
            this.rejectedCharCount = imgeaRecStatistics.Value2;
            this.wordCount = imgeaRecStatistics.Value1;
        }

        public int CharCount => this.charCount;

        public int DecompTime => this.decompTime;

        public int PreProcTime => this.preProcTime;

        public int ReadTime => this.readTime;

        public int RecognitionTime => this.recognitionTime;

        public int RejectedCharCount => this.rejectedCharCount;

        public int WordCount => this.wordCount;
    }
}
