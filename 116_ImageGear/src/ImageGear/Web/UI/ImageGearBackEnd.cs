namespace ImageGear.Web.UI {

    using System;
	using System.Web.UI;
    using System.Drawing;

    /// <summary>
    /// The icon is looked up by this resource name inside the assembly that holds
    /// AccImageComponent.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(AccImageComponent), "ImageGear.Web.ImageGearBackEnd.ico")]
    [ToolboxData("<{0}:ImageGearBackEnd runat=server></{0}:ImageGearBackEnd>")]
    /// 
    /// <summary>
    ///   Provides a server-side mechanism for a client draws images for
    ///   conversion and display.
    /// </summary>
    /// 
    /// <remarks>
    ///   It is primarily intended for use together with the visual component 
    ///   <see cref="ImageGear.Web.UI.AccImageComponent"/>.  It is also possible 
    ///   for a client to programmatically instantiate an 
    ///   ImageGearBackEnd control.
    /// </remarks>
    /// 
    /// <example>
    /// 
    /// <code lang="vb">
    ///   Sub Page_Init(sender As [Object], e As EventArgs)
    ///       Dim igBackEnd As New ImageGearBackEnd()
    ///       igBackEnd.ID = "ImageGearBackEnd1"
    ///       MyBase.Controls.Add(igBackEnd)
    ///   End Sub
    /// </code>
    /// 
    /// </example>
    /// 
    public class ImageGearBackEnd : Control {

        /// <summary>Default constructor for the class <see cref="ImageGearBackEnd"/></summary>
		public ImageGearBackEnd()
		{}

    }
}
