using AnnotationConversion;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
// CGM (vector) images need the vector part, ImageGear.Vector; without it no CGM filter is
// registered and image marks hold raster pages only.
#if IMAGEGEAR_VECTOR
using ImageGear.Vector;
#endif

namespace ImageGear.ART
{
	public class ImGearARTImage : ImGearARTMark
	{
		private IImGearPageDisplay pageDisplay;

		private ImGearARTImageXML xmlImage = ArtPageConverter.CreateXmlImage();

		internal ImGearARTImage(ImGearARTImageXML xml)
			: base(ImGearARTMarkType.IMAGE)
		{
			xmlImage = xml;
			
			bool hasData = false;
			BinaryPageStream dataStream = null;
			try
			{
			
			if (xmlImage.Data != null)
			{
				dataStream = BinaryPageStream.FromBytes(xmlImage.Data);
				if (dataStream.Length > 0L)
				{
					hasData = true;
				}
			}
			
			if (hasData)
			{
#if IMAGEGEAR_VECTOR
				if (ImGearFileFormats.Filters.Contains(ImGearFormats.CGM))
				{
					FilterCodec filter = (FilterCodec)ImGearFileFormats.Filters.Get(ImGearFormats.CGM);
					ImGearControlParameter byName = filter.ControlParameters.GetByName(StringTable.GetString(1323));
					float aspectRatio = (float)xmlImage.AspectRatio;
					byName.Value = aspectRatio;
					Page = ImGearFileFormats.D(dataStream, 0);
					if (Page is ImGearVectorPage)
					{
						ImGearVectPage imGearVectPage = Page as ImGearVectPage;
						ImGearVectorData vectorData = imGearVectPage.VectorData;
						vectorData.GraphicsType = ImGearVectGraphics.RASTER;
						
						if (xmlImage.Mark.UserData != null)
						{
							string[] array = xmlImage.Mark.UserData.Split(new char[]
							{
								';'
							});
							
							for (int i = 0; i < array.Length; i++)
							{
								if (!(array[i] == ""))
								{
									AddView(vectorData, array[i], aspectRatio, i);
								}
							}
						}
						xmlImage.Mark.UserData = "";
					}
					xmlImage.AspectRatio = 1.0;
					byName.Value = (float)xmlImage.AspectRatio;
				}
				else
#endif
				{
					Page = ImGearFileFormats.LoadPage(dataStream, 0);
				}
			}
			else if (xmlImage.FileName != null)
			{
				FileName = xmlImage.FileName;
			}
			
			Orientation = (ImGearOrientationModes)xmlImage.Orientation;
			FitMode = (ImGearFitModes)xmlImage.FitMode;
			AlignmentH = (ImGearAlignmentHModes)xmlImage.AlignmentH;
			AlignmentV = (ImGearAlignmentVModes)xmlImage.AlignmentV;
			AspectRatio = xmlImage.AspectRatio;
			
			if (Page != null && xmlImage.TransparentColor != null)
			{
				Page.Transparency = new ImGearTransparency(xmlImage.TransparentColor.Red, xmlImage.TransparentColor.Green, xmlImage.TransparentColor.Blue);
			}
			
			}
			finally
			{
			if (dataStream != null)
			{
				dataStream.Dispose();
			}
			}
		}

		internal ImGearARTImage(MarkData data)
			: base(ImGearARTMarkType.IMAGE)
		{
			xmlImage.Bounds = ArtPageConverter.XmlRectFromRectangle(data.Bounds);
			ImGearOrientationModes orientation = ImGearOrientationModes.TOP_LEFT;
			double aspectRatio = 1.0;
			ImGearFitModes fitMode = default(ImGearFitModes);
			ImGearAlignmentHModes alignmentH = default(ImGearAlignmentHModes);
			ImGearAlignmentVModes alignmentV = default(ImGearAlignmentVModes);
			
			foreach (NamedValue qb in data.Values)
			{
				if (qb.Value is OrientationData)
				{
					switch (((OrientationData)qb.Value).OrientationCode)
					{
						case 1:
							orientation = ImGearOrientationModes.TOP_LEFT;
							break;
						case 2:
							orientation = ImGearOrientationModes.RIGHT_TOP;
							break;
						case 3:
							orientation = ImGearOrientationModes.BOTTOM_RIGHT;
							break;
						case 4:
							orientation = ImGearOrientationModes.LEFT_BOTTOM;
							break;
						case 5:
							orientation = ImGearOrientationModes.TOP_RIGHT;
							break;
						case 6:
							orientation = ImGearOrientationModes.RIGHT_BOTTOM;
							break;
						case 7:
							orientation = ImGearOrientationModes.BOTTOM_LEFT;
							break;
						case 8:
							orientation = ImGearOrientationModes.LEFT_TOP;
							break;
					}
					
					if (((OrientationData)qb.Value).Parameters[2] > 0)
					{
						aspectRatio = (double)((OrientationData)qb.Value).Parameters[2] / 100000.0;
					}
					fitMode = (ImGearFitModes)((OrientationData)qb.Value).Parameters[0];
					alignmentV = (ImGearAlignmentVModes)(((OrientationData)qb.Value).Parameters[1] & 15);
					alignmentH = (ImGearAlignmentHModes)(((OrientationData)qb.Value).Parameters[1] & 240);
				}
				else if (qb.Value is PageData)
				{
					Page = ((PageData)qb.Value).Page;
				}
				else if (qb.Value is ByteBlockText)
				{
					xmlImage.FileName = ((ByteBlockText)qb.Value).Text;
				}
			}
			
			if (xmlImage.Data != null)
			{
				BinaryPageStream xZ = BinaryPageStream.FromBytes(xmlImage.Data);
				try
				{
					Page = ImGearFileFormats.LoadPage(xZ, 0);
				}
				finally
				{
					if (xZ != null)
					{
						((IDisposable)xZ).Dispose();
					}
				}
			}
			else if (xmlImage.FileName != null)
			{
				FileName = xmlImage.FileName;
			}
			
			Orientation = orientation;
			FitMode = fitMode;
			AlignmentH = alignmentH;
			AlignmentV = alignmentV;
			AspectRatio = aspectRatio;
		}

		public ImGearARTImage(IImGearRectangle rect)
			: base(ImGearARTMarkType.IMAGE)
		{
			xmlImage.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
		}

		public ImGearARTImage(IImGearRectangle rect, string fileName)
			: base(ImGearARTMarkType.IMAGE)
		{
			xmlImage.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
			FileName = fileName;
		}

		public ImGearARTImage(IImGearRectangle rect, ImGearPage page)
			: base(ImGearARTMarkType.IMAGE)
		{
			xmlImage.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
			Page = page;
		}

		public override ImGearARTSelectionType SelectionType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTSelectionType.Rectangle;
			}
		}

		public int X
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.Bounds.X;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Move);
				
				if (xmlImage.Bounds.X != value)
				{
					int x = X;
					xmlImage.Bounds.X = value;
					OnPropertyChanged(StringTable.GetString(611), x, value);
				}
			}
		}

		public int Y
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.Bounds.Y;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Move);
				
				if (xmlImage.Bounds.Y != value)
				{
					int y = Y;
					xmlImage.Bounds.Y = value;
					OnPropertyChanged(StringTable.GetString(614), y, value);
				}
			}
		}

		public int Width
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.Bounds.Width;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				
				if (xmlImage.Bounds.Width != value)
				{
					int width = Width;
					xmlImage.Bounds.Width = value;
					OnPropertyChanged(StringTable.GetString(197), width, value);
				}
			}
		}

		public int Height
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.Bounds.Height;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				
				if (xmlImage.Bounds.Height != value)
				{
					int height = Height;
					xmlImage.Bounds.Height = value;
					OnPropertyChanged(StringTable.GetString(617), height, value);
				}
			}
		}

		public override bool Visible
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.Mark.Visible;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				
				if (xmlImage.Mark.Visible != value)
				{
					bool visible = Visible;
					xmlImage.Mark.Visible = value;
					OnPropertyChanged(StringTable.GetString(114), visible, value);
				}
			}
		}

		public override ImGearARTMarkType Type
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTMarkType)xmlImage.Mark.Type;
			}
		}

		public override ImGearRectangle Bounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return new ImGearRectangle(X, Y, Width, Height);
			}
		}

		public ImGearPage Page
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				if (pageDisplay == null)
				{
					return null;
				}
				return pageDisplay.Page;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (value == null)
				{
					return;
				}
				if (pageDisplay == null)
				{
					pageDisplay = new ImGearPageDisplay(value, ImGearPageDisplay.HB());
					ApplyDisplaySettings();
					OnPropertyChanged(StringTable.GetString(1217));
				}
				else if (pageDisplay.Page != value)
				{
					pageDisplay.Page = value;
					ApplyDisplaySettings();
					OnPropertyChanged(StringTable.GetString(1217));
				}
			}
		}

		private void ApplyDisplaySettings()
		{
			pageDisplay.Orientation.Value = Orientation;
			pageDisplay.Layout.FitMode = FitMode;
			pageDisplay.Layout.Alignment.Horizontal = AlignmentH;
			pageDisplay.Layout.Alignment.Vertical = AlignmentV;
			pageDisplay.Layout.AspectRatio.Value = AspectRatio;
		}

		public string FileName
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.FileName;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (value == null)
				{
					if (xmlImage.FileName != null)
					{
						string oldPropertyValue = FileName;
						xmlImage.FileName = null;
						OnPropertyChanged(StringTable.GetString(1226), oldPropertyValue, value);
						return;
					}
				}
				else
				{
					string fileName = FileName;
					bool fileNameChanged = fileName != value;
					xmlImage.Data = null;
					xmlImage.FileName = value;
					
					if (value != string.Empty)
					{
						if (fileNameChanged || Page == null)
						{
							try
							{
								using (FileStream fileStream = new FileStream(value, FileMode.Open, FileAccess.Read, FileShare.Read))
								{
									if (fileStream.Length > 0L)
									{
										Page = ImGearFileFormats.LoadPage(fileStream, 0);
									}
								}
							}
							catch (Exception)
							{
							}
						}
					}
					
					if (fileNameChanged)
					{
						OnPropertyChanged(StringTable.GetString(1226), fileName, value);
					}
				}
			}
		}

		public ImGearOrientationModes Orientation
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearOrientationModes)xmlImage.Orientation;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlImage.Orientation != (int)value)
				{
					ImGearOrientationModes orientation = Orientation;
					xmlImage.Orientation = (int)value;
					OnPropertyChanged(StringTable.GetString(1243), orientation, value);
					if (pageDisplay == null)
					{
						return;
					}
					pageDisplay.Orientation.Value = value;
				}
			}
		}

		public ImGearFitModes FitMode
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearFitModes)xmlImage.FitMode;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlImage.FitMode != (int)value)
				{
					ImGearFitModes fitMode = FitMode;
					xmlImage.FitMode = (int)value;
					OnPropertyChanged(StringTable.GetString(1266), fitMode, value);
					if (pageDisplay == null)
					{
						return;
					}
					pageDisplay.Layout.FitMode = value;
				}
			}
		}

		public ImGearAlignmentHModes AlignmentH
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearAlignmentHModes)xmlImage.AlignmentH;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlImage.AlignmentH != (int)value)
				{
					ImGearAlignmentHModes alignmentH = AlignmentH;
					xmlImage.AlignmentH = (int)value;
					OnPropertyChanged(StringTable.GetString(1281), alignmentH, value);
					if (pageDisplay == null)
					{
						return;
					}
					pageDisplay.Layout.Alignment.Horizontal = value;
				}
			}
		}

		public ImGearAlignmentVModes AlignmentV
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearAlignmentVModes)xmlImage.AlignmentV;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlImage.AlignmentV != (int)value)
				{
					ImGearAlignmentVModes alignmentV = AlignmentV;
					xmlImage.AlignmentV = (int)value;
					OnPropertyChanged(StringTable.GetString(1302), alignmentV, value);
					if (pageDisplay == null)
					{
						return;
					}
					pageDisplay.Layout.Alignment.Vertical = value;
				}
			}
		}

		public double AspectRatio
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlImage.AspectRatio;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlImage.AspectRatio != value)
				{
					double aspectRatio = AspectRatio;
					xmlImage.AspectRatio = value;
					OnPropertyChanged(StringTable.GetString(1323), aspectRatio, value);
					if (pageDisplay == null)
					{
						return;
					}
					pageDisplay.Layout.AspectRatio.Value = value;
				}
			}
		}

		public ImGearARTBorder Border
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				ImGearARTBorder imGearARTBorder = ArtPageConverter.BorderFromXml(xmlImage.Border);
				if (imGearARTBorder != null)
				{
					imGearARTBorder.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnBorderPropertyChanged);
					imGearARTBorder.ARTPropertyChanged += new ARTPropertyChangedEventHandler(OnBorderArtPropertyChanged);
				}
				return imGearARTBorder;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (value != null)
				{
					if (xmlImage.Border != value.XmlLine)
					{
						ImGearARTBorder border = Border;
						xmlImage.Border = value.XmlLine;
						OnPropertyChanged(StringTable.GetString(1346), border, value);
					}
				}
				else if (xmlImage.Border != null)
				{
					ImGearARTBorder border2 = Border;
					xmlImage.Border = null;
					OnPropertyChanged(StringTable.GetString(1346), border2, value);
				}
			}
		}

		private void OnBorderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (((ImGearARTBorder)sender).XmlLine == xmlImage.Border)
			{
				OnPropertyChanged(StringTable.GetString(1346));
			}
		}

		private void OnBorderArtPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
		{
			if (((ImGearARTBorder)sender).XmlLine == xmlImage.Border)
			{
				OnPropertyChanged(StringTable.GetString(1359) + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
			}
		}

#if IMAGEGEAR_VECTOR
		private bool HasView(ImGearVectorData vectorData, string name)
		{
			for (int i = 0; i < vectorData.ViewCount; i++)
			{
				ImGearVectorView view = vectorData.GetView(i);
				if (name == view.GetName())
				{
					return true;
				}
			}
			return false;
		}

		private void AddView(ImGearVectorData vectorData, string viewText, float aspectRatio, int viewIndex)
		{
			string[] array = viewText.Split(new char[]
			{
				','
			});
			
			if (HasView(vectorData, array[0]))
			{
				ImGearVectorColor imGearVectorColor = default(ImGearVectorColor);
				imGearVectorColor.m_r = byte.Parse(array[17]);
				imGearVectorColor.m_g = byte.Parse(array[18]);
				imGearVectorColor.m_b = byte.Parse(array[19]);
				imGearVectorColor.m_a = byte.Parse(array[20]);
				vectorData.GetView(viewIndex).SetBkGnd(imGearVectorColor);
			}
			else if (vectorData.ViewCount != 0)
			{
				ImGearVectorView view = vectorData.GetView(0);
				ImGearVectorView imGearVectorView = vectorData.CreateView();
				imGearVectorView.SetName(array[0]);
				imGearVectorView.Content = view.Content;
				imGearVectorView.SetLookPoint(view.GetLookPoint());
				imGearVectorView.LightingEnabled = view.LightingEnabled;
				
				for (int i = 0; i < 8; i++)
				{
					ImGearVectorLightSource lightSource = view.GetLightSource(i);
					ImGearVectorLightSource lightSource2 = imGearVectorView.GetLightSource(i);
					lightSource2.AmbientColor = lightSource.AmbientColor;
					lightSource2.CutoffAngle = lightSource.CutoffAngle;
					lightSource2.DiffuseColor = lightSource.DiffuseColor;
					lightSource2.Direction = lightSource.Direction;
					lightSource2.Enabled = lightSource.Enabled;
					lightSource2.Exponent = lightSource.Exponent;
					lightSource2.Position = lightSource.Position;
					lightSource2.SpecularColor = lightSource.SpecularColor;
					float num = 0f;
					float num2 = 0f;
					float num3 = 0f;
					lightSource.GetAttenuation(ref num, ref num2, ref num3);
					lightSource2.SetAttenuation(num, num2, num3);
				}
				
				float[] array2 = new float[16];
				
				for (int j = 0; j < 16; j++)
				{
					array2[j] = float.Parse(array[j + 1]);
				}
				
				float num4 = view.GetMinMax().m_zmin * 0.8f;
				
				if (IsAxisAlignedMatrix(array2))
				{
					num4 *= 10f;
					array2[14] *= 10f;
				}
				
				imGearVectorView.SetMinMax(view.GetMinMax());
				imGearVectorView.Focus = num4;
				imGearVectorView.SetMatrix(array2);
				ImGearVectorColor imGearVectorColor2 = default(ImGearVectorColor);
				imGearVectorColor2.m_r = byte.Parse(array[17]);
				imGearVectorColor2.m_g = byte.Parse(array[18]);
				imGearVectorColor2.m_b = byte.Parse(array[19]);
				imGearVectorColor2.m_a = byte.Parse(array[20]);
				imGearVectorView.SetBkGnd(imGearVectorColor2);
				view.SetBkGnd(imGearVectorColor2);
			}
		}
#endif

		public int GetViewBkColor()
		{
			CheckAccess(ImGearARTAccessRights.View);
			int result = 0;
			
#if IMAGEGEAR_VECTOR
			if (Page is ImGearVectorPage)
			{
				ImGearVectPage imGearVectPage = Page as ImGearVectPage;
				ImGearVectorData vectorData = imGearVectPage.VectorData;
				ImGearVectorView view = vectorData.GetView(vectorData.ActiveViewIndex);
				ImGearVectorColor bkGnd = view.GetBkGnd();
				result = (int)((uint)((int)bkGnd.m_r << 24) + ((uint)bkGnd.m_g << 16) + ((uint)bkGnd.m_b << 8) + (uint)bkGnd.m_a);
			}
#endif
			
			return result;
		}

		internal override void SaveData(MarkData data)
		{
			data.Bounds = ArtPageConverter.RectangleFromXml(xmlImage.Bounds);
			OrientationData bC = new OrientationData();
			
			switch (Orientation)
			{
				case ImGearOrientationModes.TOP_LEFT:
					bC.OrientationCode = 1;
					break;
				case ImGearOrientationModes.RIGHT_TOP:
					bC.OrientationCode = 2;
					break;
				case ImGearOrientationModes.BOTTOM_RIGHT:
					bC.OrientationCode = 3;
					break;
				case ImGearOrientationModes.LEFT_BOTTOM:
					bC.OrientationCode = 4;
					break;
				case ImGearOrientationModes.TOP_RIGHT:
					bC.OrientationCode = 5;
					break;
				case ImGearOrientationModes.RIGHT_BOTTOM:
					bC.OrientationCode = 6;
					break;
				case ImGearOrientationModes.BOTTOM_LEFT:
					bC.OrientationCode = 7;
					break;
				case ImGearOrientationModes.LEFT_TOP:
					bC.OrientationCode = 8;
					break;
			}
			
			if (AspectRatio != 1.0)
			{
				bC.Parameters[2] = (int)(AspectRatio * 100000.0);
			}
			
			bC.Parameters[0] = (int)FitMode;
			bC.Parameters[1] = (int)(AlignmentH + (int)AlignmentV);
			data.AddValue(StringTable.GetString(565), bC);
			
			if (FileName != null)
			{
				if (FileName.Length > 0)
				{
					ByteBlockText uB = new ByteBlockText();
					uB.Text = FileName;
					data.AddValue(StringTable.GetString(1374), uB);
					return;
				}
			}
			
			PageData dC = new PageData();
			dC.Page = Page;
			data.AddValue(StringTable.GetString(1391), dC);
		}

		internal ImGearARTImageXML GetXmlImage()
		{
			return xmlImage;
		}

		internal override object GetStorageValue()
		{
			return GetXmlImage();
		}

		private void StoreImageData()
		{
			if (Page != null)
			{
				using (BinaryPageStream xZ = BinaryPageStream.Create())
				{
					if (Page is ImGearVectorPage)
					{
#if IMAGEGEAR_VECTOR
						if (ImGearFileFormats.Filters.Contains(ImGearFormats.CGM))
						{
							ImGearFileFormats.SavePage(Page, xZ, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.CGM_GEVLC);
						}
#endif
					}
					else
					{
						ImGearFileFormats.SavePage(Page, xZ, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW);
					}
					
					if (Page.Transparency != null)
					{
						xmlImage.TransparentColor = ArtPageConverter.XmlRgbFromQuad(Page.Transparency.DisplayColor);
					}
					
					xmlImage.Data = new byte[xZ.Length];
					xZ.Position = 0L;
					xZ.Read(xmlImage.Data, 0, (int)xZ.Length);
				}
			}
		}

		public override object Clone()
		{
			CheckAccess(ImGearARTAccessRights.View);
			ImGearARTImage imGearARTImage = (ImGearARTImage)base.Clone();
			if (Page != null)
			{
				if (Page.Transparency != null)
				{
					if (imGearARTImage.Page != null)
					{
						if (imGearARTImage.Page.Transparency == null)
						{
							imGearARTImage.Page.Transparency = new ImGearTransparency(Page.Transparency.DisplayColor.Red, Page.Transparency.DisplayColor.Green, Page.Transparency.DisplayColor.Blue);
						}
					}
				}
			}
			return imGearARTImage;
		}

		internal override void Draw(ViewState state, Graphics graphics)
		{
			Rectangle rectangle = state.Owner.ToScreenRectangle(Bounds);
			
			if (Page != null)
			{
				int num = state.Handle;
				Rectangle deviceRect = rectangle;
				
				if (state.Handle != -1)
				{
					if (state.Bounds != null)
					{
						Rectangle rectangle2 = new Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height);
						
						if (!rectangle.IntersectsWith(rectangle2))
						{
							return;
						}
					}
					else if (!graphics.IsClipEmpty)
					{
						if (graphics.Clip != null)
						{
							using (Region region = graphics.Clip.Clone())
							{
								region.Intersect(deviceRect);
								RectangleF bounds = region.GetBounds(graphics);
								deviceRect.X = (int)bounds.X;
								deviceRect.Y = (int)bounds.Y;
								deviceRect.Width = (int)bounds.Width;
								deviceRect.Height = (int)bounds.Height;
							}
						}
					}
					num = -1;
				}
				
				pageDisplay.Layout.DeviceRect.Left = rectangle.Left;
				pageDisplay.Layout.DeviceRect.Top = rectangle.Top;
				pageDisplay.Layout.DeviceRect.Right = rectangle.Right;
				pageDisplay.Layout.DeviceRect.Bottom = rectangle.Bottom;
				pageDisplay.Layout.ClipRect.Left = deviceRect.Left;
				pageDisplay.Layout.ClipRect.Top = deviceRect.Top;
				pageDisplay.Layout.ClipRect.Right = deviceRect.Right;
				pageDisplay.Layout.ClipRect.Bottom = deviceRect.Bottom;
				pageDisplay.Background.Mode = default(ImGearBackgroundModes);
				ImGearOrientationModes value = pageDisplay.Orientation.Value;
				pageDisplay.Orientation.Value = ImGearOrientation.Combine(new ImGearOrientation(state.Owner.Orientation), new ImGearOrientation(value)).Value;
				AlignmentSettings mB = new AlignmentSettings();
				mB.ApplyOrientation(state.Owner.Orientation, (ImGearFitModes)xmlImage.FitMode, (ImGearAlignmentHModes)xmlImage.AlignmentH, (ImGearAlignmentVModes)xmlImage.AlignmentV);
				pageDisplay.Layout.Alignment.Horizontal = mB.HorizontalAlignment;
				pageDisplay.Layout.Alignment.Vertical = mB.VerticalAlignment;
				pageDisplay.Layout.FitMode = mB.FitMode;
				
				if (pageDisplay.InternalUseOnly() is ImGearPageDisplay)
				{
					ImGearPageDisplay imGearPageDisplay = (ImGearPageDisplay)pageDisplay.InternalUseOnly();
					imGearPageDisplay.YC(state.View, graphics, state.IsHighlighted, false, num);
				}
				
				pageDisplay.Orientation.Value = value;
			}
			else
			{
				HatchBrush brush = new HatchBrush(HatchStyle.DiagonalCross, Color.Red, Color.Transparent);
				graphics.FillRectangle(brush, rectangle);
				brush.Dispose();
				ImGearOrientation imGearOrientation = ImGearOrientation.L(state.Owner.Orientation, Orientation);
				StringFormat stringFormat = new StringFormat();
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;
				float width;
				float height;
				if (ImGearPageDisplay.ZB(imGearOrientation.Value))
				{
					width = (float)rectangle.Height;
					height = (float)rectangle.Width;
				}
				else
				{
					width = (float)rectangle.Width;
					height = (float)rectangle.Height;
				}
				
				Color transparencyColor = state.ResolveColor(255, 255, 255);
				Color color = Color.Black;
				
				if (color.ToArgb() == transparencyColor.ToArgb())
				{
					color = Color.Red;
				}
				
				SolidBrush brush2 = new SolidBrush(color);
				Bitmap bitmap = new Bitmap((int)width, (int)height, graphics);
				Graphics bitmapGraphics = Graphics.FromImage(bitmap);
				bitmapGraphics.FillRectangle(brush2, 0f, 0f, width, height);
				RectangleF layoutRectangle = new RectangleF(0f, 0f, width, height);
				Font font = new Font(StringTable.GetString(1425), 16f);
				SolidBrush textBrush = new SolidBrush(Color.White);
				bitmapGraphics.DrawString(StringTable.GetString(1408), font, textBrush, layoutRectangle, stringFormat);
				textBrush.Dispose();
				font.Dispose();
				stringFormat.Dispose();
				brush2.Dispose();
				RotateFlipType rotateFlipType = ImGearPageDisplay.AC(imGearOrientation.Value);
				bitmap.RotateFlip(rotateFlipType);
				bitmap.MakeTransparent(color);
				graphics.DrawImage(bitmap, rectangle.Left, rectangle.Top);
				bitmapGraphics.Dispose();
				bitmap.Dispose();
			}
			
			if (Border != null)
			{
				if (Border.Color != null)
				{
					float penWidth = state.Owner.ToPixelLength(Border.Width);
					Color color2 = state.ResolveColor(255, (int)Border.Color.Red, (int)Border.Color.Green, (int)Border.Color.Blue);
					Pen pen = new Pen(color2, penWidth);
					ImGearARTBorder.ApplyDashStyle(pen, Border.Style);
					graphics.DrawRectangle(pen, rectangle);
					pen.Dispose();
				}
			}
		}

		internal override void Draw(MarkVisitor visitor, MarkBase markBase, UnitConverter converter)
		{
			if (visitor != null)
			{
				visitor.Visit(this, markBase, converter, ref pageDisplay);
			}
		}

		internal override ImGearARTMarkHitTest HitTestByRendering(ImGearPoint point, ViewState state, bool flag)
		{
			ImGearPoint pt = state.Owner.ToPagePoint(point);
			if (Bounds.Contains(pt))
			{
				return ImGearARTMarkHitTest.ONMARK;
			}
			return ImGearARTMarkHitTest.OUTSIDE;
		}

		internal override void InitializeType(ImGearARTMarkType markType)
		{
			xmlImage.Mark.Type = (int)markType;
		}

		private bool IsAxisAlignedMatrix(float[] matrix)
		{
			int num = 0;
			
			for (int i = 0; i < 12; i++)
			{
				float f = Math.Abs(matrix[i]);
				
				if (!(f < 0.0001f))
				{
					if (Math.Abs(1f - f) < 0.0001f)
					{
						num++;
					}
					else
					{
						return false;
					}
				}
			}
			
			return num == 3;
		}

		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess(ImGearARTAccessRights.Move);
			CanUndo();
			X += offsetX;
			Y += offsetY;
			CanRedo();
			OnMarkMoved(offsetX, offsetY);
		}

		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
		{
			ImGearRectangle imGearRectangle = ArtPageConverter.RectangleFromXml(xmlImage.Bounds);
			imGearRectangle = ImGearARTMark.RotateRectangle(center, imGearRectangle, rotationAngle);
			bool flag = CanUndo();
			X = imGearRectangle.Left;
			Y = imGearRectangle.Top;
			Width = imGearRectangle.Width;
			Height = imGearRectangle.Height;
			Orientation = ImGearARTMark.CombineOrientation((ImGearOrientationModes)xmlImage.Orientation, rotationAngle);
			bool flag2 = CanRedo();
			OnMarkRotated(center, rotationAngle);
		}

		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
		{
			ImGearRectangle imGearRectangle = ArtPageConverter.RectangleFromXml(xmlImage.Bounds);
			imGearRectangle = ImGearARTMark.FlipRectangle(center, imGearRectangle, flipMode);
			bool flag = CanUndo();
			X = imGearRectangle.Left;
			Y = imGearRectangle.Top;
			Width = imGearRectangle.Width;
			Height = imGearRectangle.Height;
			Orientation = ImGearARTMark.CombineOrientation((ImGearOrientationModes)xmlImage.Orientation, flipMode);
			CanRedo();
			OnMarkFlipped(center, flipMode);
		}

		public override void Scale(double scaleX, double scaleY)
		{
			bool renderEngineIsNULL = TryBeginGroupingHistory();
			ImGearRectangle imGearRectangle = ArtPageConverter.RectangleFromXml(xmlImage.Bounds);
			imGearRectangle = ImGearARTMark.ScaleRectangle(imGearRectangle, scaleX, scaleY);
			X = imGearRectangle.Left;
			Y = imGearRectangle.Top;
			Width = imGearRectangle.Width;
			Height = imGearRectangle.Height;
			
			if (xmlImage.Border != null)
			{
				Border.Width = ImGearARTMark.ScaleSizeCeiling(xmlImage.Border.Width, scaleX, scaleY);
			}
			
			if (renderEngineIsNULL)
			{
				TryEndGroupingHistory();
			}
			
			OnMarkScaled(scaleX, scaleY);
		}

		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
			AnnotationGeometry lB = new AnnotationGeometry(pageDisplay);
			int tmpVal = 0;
			if(Border!=null && Border.Color!=null)
				tmpVal = lB.ScaleToPageResolution(Border.Width) / 2 + 1;
			int num = tmpVal;
			lB.AddPoint(new ImGearPoint(X - num, Y - num));
			lB.AddPoint(new ImGearPoint(X + Width + num, Y + Height + num));
			lB.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
			return lB.GetBounds();
		}

		internal override void Refresh()
		{
			if (xmlImage != null)
			{
				if (FileName == null)
				{
					StoreImageData();
				}
				
				if (xmlImage.Mark != null)
				{
					xmlImage.Mark.UserData = SerializeUserData();
					SaveAttributes(xmlImage.Mark);
				}
			}
		}

		internal override void Attach(LoadEventsHolder events)
		{
			userDataValue = null;
			
			if (xmlImage != null)
			{
				if (xmlImage.Mark != null)
				{
					if (xmlImage.Mark.UserData != null)
					{
						if (xmlImage.Mark.UserData.Length > 0)
						{
							SetUserDataText(xmlImage.Mark.UserData);
						}
					}
					LoadAttributes(xmlImage.Mark);
				}
			}
		}
	}
}
