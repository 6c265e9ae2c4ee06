
namespace ImageGear.ART.Forms
{
    /// <summary>What a mark controller is handed when it creates a mark: the mouse event, the annotator and the controller's own data.</summary>
    public class ImGearARTFormsCreateMarkData
    {
        private ImGearARTFormsMouseEventArgs mouseArgs;
        private ImGearARTForms annotator;
        private object customData;

        internal ImGearARTFormsCreateMarkData(ImGearARTFormsMouseEventArgs mouseArgs, ImGearARTForms annotator, object customData)
        {
            this.mouseArgs = mouseArgs;
            this.annotator = annotator;
            this.customData = customData;
        }

        public ImGearARTFormsMouseEventArgs MouseArgs
        {
            get { return mouseArgs; }
        }

        public ImGearARTForms Annotator
        {
            get { return annotator; }
        }

        /// <summary>Set by the controller to keep data until its next mark.</summary>
        public object CustomData
        {
            get { return customData; }
            set { customData = value; }
        }
    }
}
