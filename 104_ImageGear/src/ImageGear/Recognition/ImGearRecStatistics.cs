namespace ImageGear.Recognition
{
    /// <summary>
    /// Holds the statistics of the last Recognize call on its page; all values stay 0 until then.
    /// </summary>
    public sealed class ImGearRecStatistics : ImGearRecSettingsCollectionObjectBase
    {
        private int charCount;
        private int decompTime;
        private int preProcTime;
        private int readTime;
        private int recognitionTime;
        private int rejectedCharCount;
        private int wordCount;

        internal ImGearRecStatistics(A.RAF settings) => this.VB = settings;

        internal void IC()
        {
            // Copies fields by name from the native record; the field letters do not follow the
            // order of the properties.
            var imgeaRecStatistics = new A.KAF();
            int num = A.QAF.CE(this.VB.B, ref imgeaRecStatistics);
            A.UZE.B(num);
            this.charCount = imgeaRecStatistics.A;
            this.decompTime = imgeaRecStatistics.I;
            this.preProcTime = imgeaRecStatistics.H;
            this.readTime = imgeaRecStatistics.F;
            this.recognitionTime = imgeaRecStatistics.E;
            this.rejectedCharCount = imgeaRecStatistics.C;
            this.wordCount = imgeaRecStatistics.B;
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
