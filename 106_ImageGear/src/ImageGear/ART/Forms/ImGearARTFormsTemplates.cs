namespace ImageGear.ART.Forms
{
    /// <summary>The marks the annotator copies when it creates a mark of each kind.</summary>
    public class ImGearARTFormsTemplates
    {
        public ImGearARTArrow Arrow { get; set; }
        public ImGearARTAudio Audio { get; set; }
        public ImGearARTButton Button { get; set; }
        public ImGearARTCurve Curve { get; set; }
        public ImGearARTEncryption Encryption { get; set; }
        public ImGearARTFilledPolygon FilledPolygon { get; set; }
        public ImGearARTFilledRectangle FilledRectangle { get; set; }
        public ImGearARTPolyline Freehand { get; set; }
        public ImGearARTHollowEllipse HollowEllipse { get; set; }
        public ImGearARTHollowPolygon HollowPolygon { get; set; }
        public ImGearARTHollowRectangle HollowRectangle { get; set; }
        public ImGearARTHotSpot HotSpot { get; set; }
        public ImGearARTImage Image { get; set; }
        public ImGearARTLine Line { get; set; }
        public ImGearARTNote Note { get; set; }
        public ImGearARTPinUpText PinUp { get; set; }
        public ImGearARTPoint Point { get; set; }
        public ImGearARTPolyRuler PolyRuler { get; set; }
        public ImGearARTPolygon Polygon { get; set; }
        public ImGearARTPolyline Polyline { get; set; }
        public ImGearARTPopupText PopupText { get; set; }
        public ImGearARTProtractor Protractor { get; set; }
        public ImGearARTRectangle Rectangle { get; set; }
        public ImGearARTRichText RichText { get; set; }
        public ImGearARTRuler Ruler { get; set; }
        public ImGearARTTextStamp Stamp { get; set; }
        public ImGearARTText Text { get; set; }
        public ImGearARTTextFromFile TextFromFile { get; set; }
        public ImGearARTTypedText TypedText { get; set; }
    }
}
