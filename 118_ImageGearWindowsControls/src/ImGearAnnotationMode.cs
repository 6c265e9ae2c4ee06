namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Defines existing modes for annotations. This enumeration is used by <see cref="ImGearPageView.AnnotationMode">AnnotationMode</see> property.
    /// </summary>
    public enum ImGearAnnotationMode
    {
        /// <summary>
        /// Edit mode. In this mode the annotations can be not only displayed but modified as well (the value of <see cref="ImGearPageView.MouseTool">MouseTool</see> property is taken into account.
        /// </summary>
        Edit,
        /// <summary>
        /// Run mode. In this mode you can toggle the value of <see cref="ImGearRadioMark.IsChecked">IsChecked</see> property of a <c>RadioMark</c> and the <see cref="ImGearPushButtonMark.State">State</see> property of a <c>PushButtonMark</c>. Actions executed by a PushButtonMark are executed as well. No other modifications can be done in this mode.
        /// </summary>
        Run,
        /// <summary>
        /// View mode. This mode is similar to <c>Run</c> mode but at the same time no actions are executed. No modifications can be done in this mode.
        /// </summary>
        View
    }
}
