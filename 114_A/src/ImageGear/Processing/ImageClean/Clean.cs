using System;
using ImageGear.Core;
using ImageGear.Processing;
using GImgDIB = A.WY;

namespace ImageGear.Processing.ImageClean
{


	internal sealed class Clean
	{
		
		private Clean()
		{
		}
		
#if IC_ORIENTATION_DETECT
		public static int DetectOrientation(ImGearRasterPage Page, int Resolution)
		{
			return FindOrientation(Page.DIB, Resolution);
		}
#endif


		/// <summary>Removes border lines along the page edges</summary>
		public static void RemoveBordersMaxScan(ImGearRasterPage Page, ImGearICBorderOptions Options)
		{
			BordersMaxScan(Page, Options);
		}
		
		/// <summary>Restores inverted (white on black) text areas</summary>
		public static void CorrectInverseText(ImGearRasterPage Page, int MinWidth, int MinHeight, int Epsilon, int MinCharSize, int MaxCharSize, int Margin)
		{
			InverseText(Page, MinWidth, MinHeight, Epsilon, MinCharSize, MaxCharSize, Margin);
		}
		
		public static void CorrectInverseText(ImGearRasterPage Page, int MinWidth, int MinHeight, int Epsilon)
		{
			// This overload uses character sizes from 10 to 100 pixels and a margin of 10 pixels.
			InverseText(Page, MinWidth, MinHeight, Epsilon, 10, 100, 10);
		}
		
		/// <summary>This function checks the document type and turns the page if it is upside down
		/// </summary>
		public static void DefineDocumentType(ImGearPage Page, ImGearICDocumentType DocType)
		{
			QuickFormCleanDocType(Page, DocType);
		}
		
		/// <summary>Inverts the page when the share of black pixels is above the given percentage
		/// </summary>
		public static void CorrectNegativeImage(ImGearPage Page, int Percentage)
		{
			NegativeCorrection(Page, Percentage);
		}
		
		public static void AutoCrop(ImGearPage Page)
		{
			CropToContent(Page);
		}
		
		/// <summary>This function removes punch holes 
		/// </summary>
		public static void RemovePunchHoles(ImGearPage Page, ImGearICPunchHoleOptions Options)
		{
			RemovePunchHolesFromPage(Page, Options);
		}
		
		/// <summary>This function removes dotted/dash lines.
		/// </summary>
		public static void RemoveDotLines(ImGearPage Page, ImGearICDotLineOptions Options)
		{
			RemoveDotLinesFromPage(Page, Options);
		}
		
		public static void RemoveLines(ImGearPage Page, ImGearICLineOptions Options)
		{
			RemoveLinesFromPage(Page, Options);
		}
		
		
		public static ImGearICLineOptions CreateImGearICLineOptions()
		{
			ImGearICLineOptions options = new ImGearICLineOptions();
			return options;
		}
		
		
		public static ImGearICPunchHoleOptions CreateImGearICPunchHoleOptions()
		{
			ImGearICPunchHoleOptions options = new ImGearICPunchHoleOptions();
			return options;
		}
		
		
		public static ImGearICDotLineOptions CreateImGearICDotLineOptions()
		{
			
			ImGearICDotLineOptions options;
			options = new ImGearICDotLineOptions();
			
			return options;
			
		}
		
		
		public static void RemovePunchHolesFromPage(ImGearPage Page, ImGearICPunchHoleOptions Options)
		{
			
			ImGearDIB theDIB;
			ImGearICPunchHoleOptions newOptions;
			
			theDIB = Page.DIB;
			
			if (Options != null)
				newOptions = Options;
			else
				newOptions = CreateImGearICPunchHoleOptions();
			
			if((theDIB is GImgDIB))
			{
                GImgDIB gImgDIB = (GImgDIB)theDIB;
				PunchHoles(gImgDIB, newOptions);
			}
			
		}
		
		public static void RemoveDotLinesFromPage(ImGearPage Page, ImGearICDotLineOptions Options)
		{
			
			ImGearDIB theDIB;
			ImGearICDotLineOptions newOptions;
			
			theDIB = Page.DIB;
			
			if (Options != null)
				newOptions = Options;
			else
				newOptions = CreateImGearICDotLineOptions();
			
			if((theDIB is GImgDIB))
			{
                GImgDIB gImgDIB = (GImgDIB)theDIB;
				DotLines(gImgDIB, newOptions);
            }
			
		} // end of RemoveDotLinesFromPage
		
		public static void RemoveLinesFromPage(ImGearPage Page, ImGearICLineOptions Options)
		{
			ImGearDIB theDIB;
			ImGearICLineOptions newOptions;
			
			theDIB = Page.DIB;
			
			if (Options != null)
				newOptions = Options;
			else
				newOptions = CreateImGearICLineOptions();
			
			if((theDIB is GImgDIB))
			{
                GImgDIB gImgDIB = (GImgDIB)theDIB;
				Lines(gImgDIB, newOptions);
            }
			
		} // end of RemoveLinesFromPage
		
		/// <summary>This function remove some kind of lines on the DIB 
		/// </summary>
		/*--------------------------- Lines ------------------------------------
		Program Intent:  This function remove some kind of lines on the DIB
		---------------------------------------------------------------------*/
		public static void Lines(GImgDIB pMasterDIB, ImGearICLineOptions pLineOptions)
		{
			
			ConCompList pConCompList = new ConCompList();
			
			bool allocFlag = VectorFuncs.CreateConCompList(pConCompList);
			
			if (ModelFind.FindList(pMasterDIB, pConCompList))
			{
				AnalyzeSegs(ref pConCompList, pMasterDIB, pLineOptions);
				RemoveLinesFromDIB(ref pConCompList, pMasterDIB, pLineOptions);
			}
		} // end of Lines
		
		
		/*--------------------------- removeLinesFromDIB ------------------------------------
		Program Intent:  Clears the pixels of all spots marked as lines
		---------------------------------------------------------------------*/
		private static void RemoveLinesFromDIB(ref ConCompList pConCompList, GImgDIB pMasterDIB, ImGearICLineOptions pLineOptions)
		{
			MilVector rowBuffers = default(MilVector);
			byte[] rowPixels = null;

			if (!VectorFuncs.CreateVector(ref rowBuffers))
				return;

			int width = pMasterDIB.Width;
			int height = pMasterDIB.Height;

			// One byte-per-pixel buffer is kept per image row and reused for every component, so
			// no buffer is allocated inside the loop.
			bool reserved = VectorFuncs.Reserve(ref rowBuffers, height);
			for (int row = 0; row < height; row++)
			{
				rowPixels = new byte[width];
				int pushed = VectorFuncs.PushBack(ref rowBuffers, rowPixels);
			}

			for (int iList = 0; iList < pConCompList.Comps.Size; iList++)
			{
				// Packed row: one bit per pixel, pixel 0 in the high bit of byte 0. Example: a
				// width of 13 needs 2 bytes.
				byte[] bits = new byte[(pMasterDIB.Width + 7) / 8];
				int[] emptyRow = RunLengthFuncs.EmptyRow(pMasterDIB.Width);
				ConComp theConComp = (ConComp) VectorFuncs.At(pConCompList.Comps, iList);
				// Only components of type 1 are cleared; every other type is left in the image.
				if (theConComp.Type == 1) //FORM_TYPE_HORIZ_LINE
				{
					// Buffer lineRow belongs to image row Rect.Top + lineRow. The row is expanded
					// to bytes, the component rectangle is set to 1, and the row is packed back to
					// runs.
					for (int lineRow = 0; lineRow < theConComp.Rect.Height; lineRow++)
					{
						int[] runs = pMasterDIB.Rows[lineRow + theConComp.Rect.Top];
						// An empty row is replaced by a run list of the full width, so ToBits
						// always gets a valid row.
						if (RunLengthFuncs.IsEmpty(runs))
							runs = emptyRow;
						RunLengthFuncs.ToBits(runs, bits, 0, -1);

						rowPixels = (byte[]) VectorFuncs.At(rowBuffers, lineRow);
						for (int x = 0; x < rowPixels.Length; x++)
						{
							if ((bits[x / 8] & (1 << (7 - x % 8))) != 0)
								rowPixels[x] = 1;
							else
								rowPixels[x] = 0;
						}

						for (int x = 0; x < theConComp.Rect.Width; x++)
						{
							// Value 1 is written here; a 1 in the packed row is what this code
							// treats as background, the same value that FillRect with 1 and the
							// border clearing use.
							rowPixels[x + theConComp.Rect.Left] = 1;
						}

						for (int x = 0; x < rowPixels.Length; x++)
						{
							int byteIndex = x / 8;
							int bitIndex = x % 8;
							if (rowPixels[x] != 0)
								bits[byteIndex] = (byte)(bits[byteIndex] | (1 << (7 - bitIndex)));
							else
								bits[byteIndex] = (byte)(bits[byteIndex] & ~(1 << (7 - bitIndex)));
						}

						int[] newRuns = RunLengthFuncs.CreateRow(pMasterDIB.Width);
						RunLengthFuncs.FromBits(bits, 0, newRuns, pMasterDIB.Width);
						// The row is stored in compacted form so that it takes no more space than
						// its runs need.
						pMasterDIB.Rows[lineRow + theConComp.Rect.Top] = RunLengthFuncs.Compact(newRuns);
					}
				}
			}
		} // end of removeLinesFromDIB
		
		
		/*--------------------------- AnalyzeSegs ------------------------------------
		Program Intent: Function analyzes the structure of lists and makes 
		a decision about horizontal and vertical straight lines.
		---------------------------------------------------------------------*/
		private static void AnalyzeSegs(ref ConCompList pConCompList, GImgDIB pMasterDIB, ImGearICLineOptions pLineOptions)
		{
			
			int dwMaxSpotHeight_pix = 0;
			int dwMinSpotLength_pix = 0;
			double dblMaxBreakLength_pix = 0;
			
			ImGearResolution resolution = pMasterDIB.ImageResolution;
			resolution.ConvertUnits(ImGearResolutionUnits.METERS);
			int hres = resolution.XNumerator / resolution.XDenominator;
			int vres = resolution.YNumerator / resolution.YDenominator;
			if (hres == 0) // default
				hres = 11811;
			if (vres == 0) // default
				vres = 11811;
			
			if (pLineOptions.Unit != ImGearICUnits.PIXEL)
			{
				// The millimetre value is scaled by pixels per metre / 1000. Example: MaxWidth 2
				// mm at 11811 px/m gives (int)23.6 = 23 pixels. Horizontal resolution is used for
				// every threshold here, including heights.
				dwMaxSpotHeight_pix = (int) (UnitsInMM(pLineOptions.Unit, pLineOptions.MaxWidth) * hres / 1000d);
				dwMinSpotLength_pix = (int) (UnitsInMM(pLineOptions.Unit, pLineOptions.MinLength) * hres / 1000d);
				dblMaxBreakLength_pix = UnitsInMM(pLineOptions.Unit, pLineOptions.MaxBreak) * hres / 1000d;
			}
			else
			{
				dwMaxSpotHeight_pix = (int) pLineOptions.MaxWidth;
				dwMinSpotLength_pix = (int) pLineOptions.MinLength;
				dblMaxBreakLength_pix = pLineOptions.MaxBreak;
			}

			// Sin(0) is 0, so the divisor here is always 1 and the minimum length stays unchanged.
			dwMinSpotLength_pix /= (int) System.Math.Max(1d, dwMinSpotLength_pix * System.Math.Sin(0d));
			
			for (int formCounter = 0; formCounter < pConCompList.Forms.Size; formCounter++)
			{
				Form pForm = (Form) VectorFuncs.At(pConCompList.Forms, formCounter);

				// Every form starts as an empty mark. It becomes type 1 only if one of its spots
				// passes the size test of a selected direction.
				pForm.Type = 5;				//FORM_TYPE_EMPTY_MARK;

                if (pForm != null)
				{
					MilVector pFormConCompList = pForm.CompsArray;
                    // The rectangle is reset so that the first spot below replaces it instead of
                    // widening a rectangle left over from an earlier pass.
                    pForm.Rectangle = new ImGearRectangle(0, 0);

					// find bounding rectangle
					for (int spotCounter = 0; spotCounter < pFormConCompList.Size; spotCounter++)
					{
						int spotIndex = (int) VectorFuncs.At(pFormConCompList, spotCounter);
						ConComp pSpot = (ConComp) VectorFuncs.At(pConCompList.Comps, spotIndex);
						if (spotCounter == 0)
						{
							pForm.Rectangle = (ImGearRectangle)pSpot.Rect.Clone();
						}
						else
						{
							pForm.Rectangle.Left = System.Math.Min(pForm.Rectangle.Left, pSpot.Rect.Left);
							pForm.Rectangle.Top = System.Math.Min(pForm.Rectangle.Top, pSpot.Rect.Top);
							pForm.Rectangle.Right = System.Math.Max(pForm.Rectangle.Right, pSpot.Rect.Right);
							pForm.Rectangle.Bottom = System.Math.Max(pForm.Rectangle.Bottom, pSpot.Rect.Bottom);
						}

						if ((pLineOptions.Direction & ImGearICDirection.HORIZONTAL) != 0)
						{
							if (pSpot.Rect.Width > dwMinSpotLength_pix)
							{
								if (pSpot.Rect.Height < dwMaxSpotHeight_pix)
								{
									/*The node is a candidate for straight line*/
									pForm.Type = 1;	//FORM_TYPE_HORIZ_LINE;
								}
							}
						}
						if ((pLineOptions.Direction & ImGearICDirection.VERTICAL) != 0)
						{
							if (pSpot.Rect.Height > dwMinSpotLength_pix)
							{
								if (pSpot.Rect.Width < dwMaxSpotHeight_pix)
								{
									/*The node is a candidate for straight line*/
									pForm.Type = 1;
								}
							}
						} // end of if

						// One line-like spot is enough to mark the whole form as a line candidate,
						// so the scan stops early. The bounding rectangle then covers only the
						// spots seen so far.
						if (pForm.Type == 1) //FORM_TYPE_HORIZ_LINE
						{
							break;
						}
					} // after checking possible line nodes
					// if possible line form, then
					if (pForm.Type == 1) //FORM_TYPE_HORIZ_LINE
					{
						for (int spotCounter = 0; spotCounter < pFormConCompList.Size; spotCounter++)
						{
							int iSpotIndex = (int)VectorFuncs.At(pFormConCompList, spotCounter);
							ConComp pSpot = (ConComp)VectorFuncs.At(pConCompList.Comps, iSpotIndex);

							// A spot fails when it is shorter than the minimum length or thicker
							// than the maximum width; when both directions are selected it must
							// pass both tests.
							if ((pLineOptions.Direction & ImGearICDirection.HORIZONTAL) != 0)
							{
								if (pSpot.Rect.Width < dwMinSpotLength_pix)
								{
									continue;
								}
								if (pSpot.Rect.Height > dwMaxSpotHeight_pix)
								{
									continue;
								}
							}
							if ((pLineOptions.Direction & ImGearICDirection.VERTICAL) != 0)
							{
								if ((pSpot.Rect.Height < dwMinSpotLength_pix) || (pSpot.Rect.Width > dwMaxSpotHeight_pix))
								{
									continue;
								}
							}
							int weCalledOff = 0;
							for (int nodeCounter = 0; nodeCounter < pSpot.Branches.Size; nodeCounter++)
							{
								int dwBranchIndex = (int) VectorFuncs.At(pSpot.Branches, nodeCounter);

								ConComp pBranch = (ConComp) VectorFuncs.At(pConCompList.Comps, dwBranchIndex);

								int nodeLabel = 5; //FORM_TYPE_EMPTY_MARK;
								if ((pLineOptions.Direction & ImGearICDirection.HORIZONTAL) != 0)
								{
									if (pBranch.Rect.Width > dwMinSpotLength_pix)
									{
										if (pBranch.Rect.Height < dwMaxSpotHeight_pix)
										{
											/*The node is line*/
											nodeLabel = 1;	//FORM_TYPE_HORIZ_LINE;
										}
										else
										{
											/*The node is black form*/
											nodeLabel = 4;	//FORM_TYPE_BLACK_FORM;
										}
									}
									else if (pBranch.Rect.Height < dwMaxSpotHeight_pix)
									{
										/*Too small node*/
										nodeLabel = 5; //FORM_TYPE_EMPTY_MARK;
									}
									else
									{
										/*Vertical line*/
										nodeLabel = 3; //FORM_TYPE_VERT_LINE;
									}
								}
								if ((pLineOptions.Direction & ImGearICDirection.VERTICAL) != 0)
								{
									if (pBranch.Rect.Height > dwMinSpotLength_pix)
									{
										if (pBranch.Rect.Width < dwMaxSpotHeight_pix)
											/*The node is line*/
											nodeLabel = 1;	//FORM_TYPE_HORIZ_LINE;
										else
										{
											/*The node is black form*/
											nodeLabel = 4;	//FORM_TYPE_BLACK_FORM;
										}
									}
									else if (pBranch.Rect.Width < dwMaxSpotHeight_pix)
									{
										/*Too small node*/
										nodeLabel = 5; //FORM_TYPE_EMPTY_MARK;
									}
									else
									{
										/*Vertical line*/
										nodeLabel = 3; //FORM_TYPE_VERT_LINE;
									}
								} // end of if
								// A branch that is long but thick is treated as a black form. It
								// vetoes the spot as a line, and the spot is reset to type 0.
								if (nodeLabel == 4) //FORM_TYPE_BLACK_FORM)
								{
									/*The node is connected with the black form - it is not a line*/
									pSpot.Type = 0;
									weCalledOff = 1;
									break;
								}
								// Small branches hanging on a line are marked as line too, so they
								// are cleared together with it. Label 2 is never assigned here;
								// only 5 reaches this branch.
								if ((nodeLabel == 5) || (nodeLabel == 2)) //(FORM_TYPE_EMPTY_MARK) || (FORM_TYPE_CHAR_BOUND))
								{
									/*mark the node*/
									pBranch.Type = 1; //FORM_TYPE_HORIZ_LINE;
								}
							} // End of Branches (children) list loop

							// The spot is marked as a line only when none of its branches vetoed
							// it.
							if (weCalledOff == 0)
							{
								pSpot.Type = 1; //FORM_TYPE_HORIZ_LINE;
							}
						} // After checking children list
					} // end of form type check
				} // end of if pForm exists (not null)
			} // end of Forms loop
		} // end of AnalyzeSegs
		
		
		/*--------------------------- DotLines ------------------------------------
		Program Intent:  This function removes dotted/dash lines
		---------------------------------------------------------------------*/
		public static void DotLines(GImgDIB pMasterDIB, ImGearICDotLineOptions pOptions)
		{
			Dashes pDashesList = default(Dashes);
			
			int width = pMasterDIB.Width;
			int height = pMasterDIB.Height;
			
			if (!VectorFuncs.CreateDashes(ref pDashesList))
				return;
			
			if (!ModelFind.FindDashes(pMasterDIB, ref pDashesList, false, 0, 1))
				return;

			// Order matters here: the size filter marks noise as background, the line search marks
			// only dashes that remain, and AnalyzeDots clears only marked dashes.
			DotAspectRatio(ref pDashesList, pMasterDIB, pOptions);
			DotStraightLines(ref pDashesList, pMasterDIB, pOptions);
			AnalyzeDots(ref pDashesList, pMasterDIB, pOptions);
		} // end of DotLines
		
		
		/// <summary>This function removes punch holes  
		/// </summary>
		/*--------------------------- PunchHoles ------------------------------------
		Program Intent:  This function removes punch holes
		---------------------------------------------------------------------*/
		public static void PunchHoles(GImgDIB pMasterDIB, ImGearICPunchHoleOptions pOptions)
		{
			
			Dashes pFormsList = default(Dashes);
			
			int width = pMasterDIB.Width;
			int height = pMasterDIB.Height;
			
			if (!VectorFuncs.CreateDashes(ref pFormsList))
				return;
			
			if (!ModelFind.FindDashes(pMasterDIB, ref pFormsList, false, 0, 1))
				return;

			PunchHoleAspectRatio(pMasterDIB, ref pFormsList, width, height, pOptions);
			AnalyzeHoles(ref pFormsList, pMasterDIB, pOptions);
		} // end of PunchHoles
		
		
		private static double UnitsInMM(ImGearICUnits unit, double dblUnitValue)
		{
			double dblValue = dblUnitValue;
			
			switch (unit)
			{
				case ImGearICUnits.MM: 
					dblValue = dblUnitValue;
					break;
				
				case ImGearICUnits.INCH: 
					// Inches become millimetres at 25.4 mm each. Any other unit is returned
					// unchanged.
					dblValue = dblUnitValue * 25.4;
					break;
				}

			return dblValue;
		}
		
		
		/*--------------------------- dotStraightLines ------------------------------------
		Program Intent:  Finds dashes that lie on straight horizontal or vertical lines
		---------------------------------------------------------------------*/
		private static void DotStraightLines(ref Dashes pPolygonList, GImgDIB ImgComponent, ImGearICDotLineOptions pOptions)
		{
			if((pOptions.Direction & ImGearICDirection.HORIZONTAL) != 0)
			{
				// The horizontal search covers angles 80° to 100°, the normal of a horizontal row
				// being at 90°. The vertical search below covers -10° to 10°.
				double minLen = 80;
				double maxLen = 100;
				double angleInc = 0.5;
				MilVector BestAngles = default(MilVector);
				bool bAllocFlag = VectorFuncs.CreateVector(ref BestAngles);

				GetAngles(ref pPolygonList, ImgComponent, pOptions, minLen, maxLen, angleInc, ref BestAngles);
			}

			if((pOptions.Direction & ImGearICDirection.VERTICAL) != 0)
			{
				double minLenv = -10;
				double maxLenv = 10;
				double angleInc1 = 0.5;
				MilVector BestAngles1 = default(MilVector);
				bool bAllocFlag1 = VectorFuncs.CreateVector(ref BestAngles1);

				GetAngles(ref pPolygonList, ImgComponent, pOptions, minLenv, maxLenv, angleInc1, ref BestAngles1);
			}
		} // end of DotStraightLines

		private static void GetAngles(ref Dashes workList, GImgDIB MasterDIB, 
			ImGearICDotLineOptions pOptions, double minAngle, double maxAngle, double angleIncrement, 
			ref MilVector BestValList)
		{
			// Sines and cosines are stored as 16.16 fixed point: 65536 stands for 1.0, and the ">>
			// 16" shifts below turn a product back into whole pixels. For example, sin(90°) is
			// stored as 65536, and cos(90°) as about 0.
			double dblPower = 65536;

			// A candidate line needs at least MinNumber - 1 votes, but never fewer than 3. Members
			// are then counted again against MinNumber itself.
			int minNumLines = System.Math.Max(pOptions.MinNumber - 1, 3);

			int width = MasterDIB.Width;
			int height = MasterDIB.Height;

			// This is the number of angle steps. For 80..100 in steps of 0.5 it is 40; for -10..10
			// it is also 40.
			int vectorAcc = (int) (System.Math.Abs(maxAngle - minAngle) / angleIncrement);

			//find sin - cos coeffs for current angles
			int[] vectorSin = new int[vectorAcc];
			int[] vectorCos = new int[vectorAcc];
			for (int i = 0; i < vectorAcc; i++)
			{
				// 0.017453292519943295 is pi / 180, which converts degrees to radians.
				double dblTemp = (minAngle + i * angleIncrement) * 0.017453292519943295; //radians
				vectorSin[i] = (int)(System.Math.Sin(dblTemp) * dblPower);
				vectorCos[i] = (int)(System.Math.Cos(dblTemp) * dblPower);
			}

			// The largest possible rho is the page diagonal. Example: a 2480 x 3508 page gives
			// 4296, so 2148 rho bins.
			int maxRadius = (int)System.Math.Sqrt((double)(width * width + height * height));
			int maxRadius_2 = maxRadius / 2;

			int[] AnglesAcc = new int[maxRadius_2 * vectorAcc];
			for (int i = 0; i < maxRadius_2 * vectorAcc; i++)
				AnglesAcc[i] = 0;

			// every dash centre votes for all angles
			for (int iX = 0; iX < workList.Size; iX++)
			{
				Dash dash = workList.Items[iX];
				if (dash.Left != -1) //DASH_BACKGROUND
				{
					int xCenter = (dash.Right + dash.Left) / 2;
					int yCenter = (dash.Bottom + dash.Top) / 2;
					for (int nTheta = 0; nTheta < vectorAcc; nTheta++)
					{
						// Rho is the distance of the line through the dash centre at angle theta,
						// x·cos + y·sin, brought back to pixels. Example: centre (100, 400) at 90°
						// gives about 400.
						int mRho = (xCenter * vectorCos[nTheta] + yCenter * vectorSin[nTheta]) >> 16;
						// Rho is binned in steps of 2 pixels, so the accumulator needs only
						// maxRadius / 2 rows. A negative rho is folded onto the positive bin of
						// the same size.
						int rhoIndex = mRho / 2;
						if (rhoIndex < 0)
						{
							rhoIndex = System.Math.Abs(rhoIndex);
						}
						// The accumulator is laid out row by rho bin, column by angle. This index
						// is the same cell that the collection loop reads as rhoIndex * vectorAcc
						// + nTheta.
						AnglesAcc[nTheta + vectorAcc * rhoIndex]++;
					}
				}
			}

			// collect the lines with enough votes
			MilVector candidateLines = default(MilVector);
			VectorFuncs.CreateVector(ref candidateLines);
			for (int rhoIndex = 0; rhoIndex < maxRadius_2; rhoIndex++)
			{
				for (int nTheta = 0; nTheta < vectorAcc; nTheta++)
				{
					if (AnglesAcc[rhoIndex * vectorAcc + nTheta] >= minNumLines)
					{
						AngleLine line = new AngleLine();
						line.Angle = minAngle + nTheta * angleIncrement;
						line.Sin = vectorSin[nTheta];
						line.Cos = vectorCos[nTheta];
						line.Rho = rhoIndex * 2;
						line.Votes = AnglesAcc[rhoIndex * vectorAcc + nTheta];
						bool bAllocFlag = VectorFuncs.CreateVector(ref line.Members);
						VectorFuncs.PushBack(ref candidateLines, line);
					}
				}
			}

			// assign the dashes to the lines they lie on
			for (int iX = 0; iX < workList.Size; iX++)
			{
				Dash dash = workList.Items[iX];
				if (dash.Left != -1) //DASH_BACKGROUND
				{
					int xCenter = (dash.Right + dash.Left) / 2;
					int yCenter = (dash.Bottom + dash.Top) / 2;
					for (int lineIndex = 0; lineIndex < candidateLines.Size; lineIndex++)
					{
						AngleLine line = (AngleLine)VectorFuncs.At(candidateLines, lineIndex);
						if (line != null)
						{
							// This recomputes rho in full pixels and folds a negative rho to its
							// absolute value as the voting does, while line.Rho holds the bin start
							// (rhoIndex * 2). A dash joins a line when the two differ by less than 2
							// pixels.
							int rho = System.Math.Abs((xCenter * line.Cos + yCenter * line.Sin) >> 16);
							double distance = rho - line.Rho;
							if (System.Math.Abs(distance) < 2d)
							{
								VectorFuncs.PushBack(ref line.Members, (object)iX);
							}
						}
					}
				}
			}

			// drop lines with too few dashes
			for (int lineIndex = 0; lineIndex < candidateLines.Size; lineIndex++)
			{
				AngleLine line = (AngleLine)VectorFuncs.At(candidateLines, lineIndex);
				if (line != null && line.Members.Size < pOptions.MinNumber)
				{
					// A line that is set to null is skipped by the marking loop below. The list
					// keeps its size, so the indexes stay stable.
					VectorFuncs.SetAt(ref candidateLines, lineIndex, null);
				}
			}

			// mark the dashes of the remaining lines
			for (int lineIndex = 0; lineIndex < candidateLines.Size; lineIndex++)
			{
				AngleLine line = (AngleLine)VectorFuncs.At(candidateLines, lineIndex);
				if (line != null && line.Members.Size > 0)
				{
					for (int memberIndex = 0; memberIndex < line.Members.Size; memberIndex++)
					{
						int dashIndex = (int)VectorFuncs.At(line.Members, memberIndex);
						if (workList.Items[dashIndex].Left != -1) //DASH_BACKGROUND
						{
							// Mark -2 is the only mark AnalyzeDots clears; dashes that lie on no
							// surviving line keep their old mark and are left alone.
							workList.Items[dashIndex].Mark = -2;	//DASH_MARK_SOURCE;
						}
					}
				}
			}
		} // end of GetAngles

		/*--------------------------- dotAspectRatio ------------------------------------
	    Program Intent:  Throws out the dashes that are noise or are too big
	    ---------------------------------------------------------------------*/
	    private static void DotAspectRatio(ref Dashes pConCompList, GImgDIB pMasterDIB, ImGearICDotLineOptions pOptions)
		{
	        int maxSpotWidth_pix;
	        int minSpotWidth_pix;
	        int maxSpotHeight_pix;
	        int minSpotHeight_pix;
            int dotCounter;
            int dotsNumber = 0;
            int maxDotHeight = 0;

            ImGearResolution resolution = pMasterDIB.ImageResolution;
            resolution.ConvertUnits(ImGearResolutionUnits.METERS);
            int hres = resolution.XNumerator / resolution.XDenominator;
            int vres = resolution.YNumerator / resolution.YDenominator;
            if(hres == 0) // default
                hres = 11811;
            if(vres == 0) // default
                vres = 11811;

			if(pOptions.Unit != ImGearICUnits.PIXEL)
			{
                maxSpotWidth_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MaxDiameter) * hres / 1000d);
                minSpotWidth_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MinDiameter) * hres / 1000d);
                maxSpotHeight_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MaxDiameter) * vres / 1000d);
                minSpotHeight_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MinDiameter) * vres / 1000d);
            }
			else
			{
                maxSpotWidth_pix = (int)pOptions.MaxDiameter;
                minSpotWidth_pix = (int)pOptions.MinDiameter;
                maxSpotHeight_pix = (int)pOptions.MaxDiameter;
                minSpotHeight_pix = (int)pOptions.MinDiameter;
            }

            for (dotCounter = 0; dotCounter < pConCompList.Size; dotCounter++)
			{
                Dash pPolygon = pConCompList.Items[dotCounter];
                int spotLength_pix = System.Math.Abs(pPolygon.Right - pPolygon.Left) + 1;
                int spotWidth_pix = System.Math.Abs(pPolygon.Bottom - pPolygon.Top) + 1;

                if (pPolygon.Left != -1) //DASH_BACKGROUND
                {
                    if ((spotLength_pix > maxSpotWidth_pix) ||
                        (spotLength_pix < minSpotWidth_pix) ||
                        (spotWidth_pix > maxSpotHeight_pix) ||
                        (spotWidth_pix < minSpotHeight_pix))
                    {
                        pConCompList.Items[dotCounter].Left = -1;	//DASH_BACKGROUND; //ignore the form
                    }
                    else
                    {
                        maxDotHeight = System.Math.Max(maxDotHeight, spotWidth_pix);
                        dotsNumber++;
                    }
                }
            } // End of dotCounter loop

            pConCompList.FormsNumber = dotsNumber;
            pConCompList.FormBlockH = maxDotHeight;
		} // end of DotAspectRatio

		/*--------------------------- punchHoleAspectRatio ------------------------------------
	    Program Intent:  Throws out the spots that cannot be punch holes
	    ---------------------------------------------------------------------*/
		private static void PunchHoleAspectRatio(GImgDIB pMasterDIB, ref Dashes pConCompList, int width, int height, ImGearICPunchHoleOptions pOptions)
		{
			int maxSpotWidth_pix;
			int minSpotWidth_pix;
			int maxSpotHeight_pix;
			int minSpotHeight_pix;
			int holesNumber = 0;
			int maxHoleHeight = 0;

			ImGearResolution resolution = pMasterDIB.ImageResolution;
			resolution.ConvertUnits(ImGearResolutionUnits.METERS);
			int hres = resolution.XNumerator / resolution.XDenominator;
			int vres = resolution.YNumerator / resolution.YDenominator;
			if(hres == 0) // default
				hres = 11811;
			if(vres == 0) // default
				vres = 11811;

			if (pOptions.Unit != ImGearICUnits.PIXEL)
			{
				maxSpotWidth_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MaxDiameter) * hres / 1000d);
				minSpotWidth_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MinDiameter) * hres / 1000d);
				maxSpotHeight_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MaxDiameter) * vres / 1000d);
				minSpotHeight_pix = (int) (UnitsInMM(pOptions.Unit, pOptions.MinDiameter) * vres / 1000d);
			}
			else
			{
				maxSpotWidth_pix = (int) pOptions.MaxDiameter;
				minSpotWidth_pix = (int) pOptions.MinDiameter;
				maxSpotHeight_pix = (int) pOptions.MaxDiameter;
				minSpotHeight_pix = (int) pOptions.MinDiameter;
			}

			for (int holeCounter = 0; holeCounter < pConCompList.Size; holeCounter++)
			{
				Dash pSpot = pConCompList.Items[holeCounter];
				int spotLength_pix = System.Math.Abs(pSpot.Right - pSpot.Left) + 1;
				int spotWidth_pix = System.Math.Abs(pSpot.Bottom - pSpot.Top) + 1;
				// The aspect ratio is width over height. Example: 30 x 28 pixels gives about 1.07,
				// which must lie within MinAspect..MaxAspect.
				double fAspectRatio = (double)spotLength_pix / (double)spotWidth_pix;

				if (pSpot.Left != -1) //DASH_BACKGROUND
				{
					// Any spot outside the diameter range in either direction is marked as
					// background and is not counted.
					if ((spotLength_pix > maxSpotWidth_pix) ||
						(spotLength_pix < minSpotWidth_pix) ||
						(spotWidth_pix > maxSpotHeight_pix) ||
						(spotWidth_pix < minSpotHeight_pix))
					{
						pConCompList.Items[holeCounter].Left = -1;	//DASH_BACKGROUND; //ignore the form
					}
					else if (fAspectRatio > pOptions.MaxAspect || fAspectRatio < pOptions.MinAspect)
					{
						pConCompList.Items[holeCounter].Left = -1;	//DASH_BACKGROUND; //ignore the form
					}
					else
					{
						maxHoleHeight = System.Math.Max(maxHoleHeight, spotWidth_pix);
						holesNumber++;
					}
				}
			}

			// FormsNumber and FormBlockH are what AnalyzeHoles uses to size its row buffers.
			pConCompList.FormsNumber = holesNumber;
			pConCompList.FormBlockH = maxHoleHeight;
		} // end of PunchHoleAspectRatio

		/*--------------------------- analyseDots ------------------------------------
		Program Intent:  Clears the marked dashes that are round enough
		---------------------------------------------------------------------*/
		private static void AnalyzeDots(ref Dashes pConCompList, GImgDIB pMasterDIB, ImGearICDotLineOptions pOptions)
		{
			MilVector rowBuffers = default(MilVector);
			byte[] rowPixels = null;
			int[] blobLengths = null;

			if (!VectorFuncs.CreateVector(ref rowBuffers))
				return;

			// FormBlockH, set by DotAspectRatio, is the tallest kept dash, so there is one buffer
			// for each row a dash can cover.
			bool reserved = VectorFuncs.Reserve(ref rowBuffers, pConCompList.FormBlockH);
			int width = pMasterDIB.Width;

			for (int row = 0; row < pConCompList.FormBlockH; row++)
			{
				rowPixels = new byte[width];
				VectorFuncs.PushBack(ref rowBuffers, rowPixels);
			}

			blobLengths = new int[pConCompList.FormBlockH];

			for (int dwDashesCounter = 0; dwDashesCounter < pConCompList.Size; dwDashesCounter++)
			{
				Dash pDash = pConCompList.Items[dwDashesCounter];
				int dashWidth_pix = System.Math.Abs(pDash.Right - pDash.Left) + 1;
				int dashHeight_pix = System.Math.Abs(pDash.Bottom - pDash.Top) + 1;

				// Only dashes that survive the size filter and were marked by GetAngles are tested
				// for roundness.
				if (pDash.Left != -1 && pDash.Mark == -2) //not DASH_BACKGROUND and DASH_MARK_SOURCE
				{
					byte[] bits = new byte[(pMasterDIB.Width + 7) / 8];
					int[] emptyRow = RunLengthFuncs.EmptyRow(pMasterDIB.Width);

					for (int row = 0; row < dashHeight_pix; row++)
					{
						int[] runs = pMasterDIB.Rows[row + pDash.Top];
						if (RunLengthFuncs.IsEmpty(runs))
							runs = emptyRow;
						RunLengthFuncs.ToBits(runs, bits, 0, -1);

						rowPixels = (byte[])VectorFuncs.At(rowBuffers, row);
						for (int x = 0; x < rowPixels.Length; x++)
						{
							if ((bits[x / 8] & (1 << (7 - x % 8))) != 0)
								rowPixels[x] = 1;
							else
								rowPixels[x] = 0;
						}
						// Only the run through the centre of the span is measured on each row, not
						// every pixel of the span.
						blobLengths[row] = BlobLength(rowPixels, pDash.Left, pDash.Right);
					}

					int blackSum = 0;
					for (int row = 0; row < dashHeight_pix; row++)
					{
						blackSum += blobLengths[row];
					}

					// compare with the area of a circle
					blackSum = System.Math.Abs((int)(blackSum - 0.7853981633974483 * dashHeight_pix * dashHeight_pix));
					double maxDeviation = 2d;
					// The spot counts as round when the area differs by less than 2 pixels per
					// row. Example: for h = 20 the measured sum must lie within 40 of 314.
					if ((double)blackSum / (double)dashHeight_pix < maxDeviation)
					{
						for (int row = 0; row < dashHeight_pix; row++)
						{
							rowPixels = (byte[])VectorFuncs.At(rowBuffers, row);
							for (int x = 0; x < dashWidth_pix; x++)
							{
								// The whole bounding span of the round dash is set to 1 on every
								// one of its rows, not only its own pixels.
								rowPixels[x + pDash.Left] = 1;
							}

							for (int x = 0; x < rowPixels.Length; x++)
							{
								int byteIndex = x / 8;
								int bitIndex = x % 8;
								if (rowPixels[x] != 0)
									bits[byteIndex] = (byte)(bits[byteIndex] | (1 << (7 - bitIndex)));
								else
									bits[byteIndex] = (byte)(bits[byteIndex] & ~(1 << (7 - bitIndex)));
							}

							int[] newRuns = RunLengthFuncs.CreateRow(pMasterDIB.Width);
							RunLengthFuncs.FromBits(bits, 0, newRuns, pMasterDIB.Width);
							pMasterDIB.Rows[row + pDash.Top] = RunLengthFuncs.Compact(newRuns);
						}
					}
				}
			}
		} // end of AnalyzeDots

		/*--------------------------- FillRect ------------------------------------
		Program Intent:  Sets all pixels of the rectangle to the given value
		---------------------------------------------------------------------*/
		private static void FillRect(GImgDIB pDIB, ImGearRectangle rect, byte value)
		{
			int width = pDIB.Width;
			byte[] rowPixels = new byte[width];
			int rectWidth = rect.Width;
			int rectHeight = rect.Height;
			byte[] bits = new byte[(pDIB.Width + 7) / 8];

			for (int row = 0; row < rectHeight; row++)
			{
				int[] runs = pDIB.Rows[row + rect.Top];
				if (RunLengthFuncs.IsEmpty(runs))
				{
					for (int x = 0; x < rowPixels.Length; x++)
					{
						rowPixels[x] = 0;
					}
				}
				else
				{
					RunLengthFuncs.ToBits(runs, bits, 0, -1);
					for (int x = 0; x < rowPixels.Length; x++)
					{
						if ((bits[x / 8] & (1 << (7 - x % 8))) != 0)
							rowPixels[x] = 1;
						else
							rowPixels[x] = 0;
					}
				}

				for (int x = 0; x < rectWidth; x++)
				{
					rowPixels[x + rect.Left] = value;
				}

				for (int x = 0; x < rowPixels.Length; x++)
				{
					int byteIndex = x / 8;
					int bitIndex = x % 8;
					if (rowPixels[x] != 0)
						bits[byteIndex] = (byte)(bits[byteIndex] | (1 << (7 - bitIndex)));
					else
						bits[byteIndex] = (byte)(bits[byteIndex] & ~(1 << (7 - bitIndex)));
				}

				int[] newRuns = RunLengthFuncs.CreateRow(pDIB.Width);
				RunLengthFuncs.FromBits(bits, 0, newRuns, pDIB.Width);
				pDIB.Rows[row + rect.Top] = RunLengthFuncs.Compact(newRuns);
			}
		} // end of FillRect

		/// <summary>This function removes punch holes  
		/// </summary>
		/*--------------------------- analyzeHoles ------------------------------------
		Program Intent: Function clears the spots that are round enough to be punch holes
		---------------------------------------------------------------------*/
		private static void AnalyzeHoles(ref Dashes pConCompList, GImgDIB pDIB, ImGearICPunchHoleOptions pOptions)
		{
			MilVector rowBuffers = default(MilVector);
			byte[] rowPixels = null;
			int[] blobLengths = null;

			if (!VectorFuncs.CreateVector(ref rowBuffers))
				return;

			bool reserved = VectorFuncs.Reserve(ref rowBuffers, pConCompList.FormBlockH);
			int width = pDIB.Width;
			int height = pDIB.Height;

			for (int row = 0; row < pConCompList.FormBlockH; row++)
			{
				rowPixels = new byte[width];
				int pushed = VectorFuncs.PushBack(ref rowBuffers, rowPixels);
			}

			blobLengths = new int[pConCompList.FormBlockH];

			for (int dwFormCounter = 0; dwFormCounter < pConCompList.Size; dwFormCounter++)
			{
				Dash pForm = pConCompList.Items[dwFormCounter];
				int spotLength_pix = System.Math.Abs(pForm.Right - pForm.Left) + 1;
				int spotWidth_pix = System.Math.Abs(pForm.Bottom - pForm.Top) + 1;

				if (pForm.Left != -1) //DASH_BACKGROUND
				{
					byte[] bits = new byte[(pDIB.Width + 7) / 8];
					int[] emptyRow = RunLengthFuncs.EmptyRow(pDIB.Width);

					for (int row = 0; row < spotWidth_pix; row++)
					{
						int[] runs = pDIB.Rows[row + pForm.Top];
						if (RunLengthFuncs.IsEmpty(runs))
							runs = emptyRow;
						RunLengthFuncs.ToBits(runs, bits, 0, -1);

						rowPixels = (byte[])VectorFuncs.At(rowBuffers, row);
						for (int x = 0; x < rowPixels.Length; x++)
						{
							if ((bits[x / 8] & (1 << (7 - x % 8))) != 0)
								rowPixels[x] = 1;
							else
								rowPixels[x] = 0;
						}
						blobLengths[row] = BlobLength(rowPixels, pForm.Left, pForm.Right);
					}

					int blackSum = 0;
					for (int row = 0; row < spotWidth_pix; row++)
					{
						blackSum += blobLengths[row];
					}

					// compare with the area of a circle
					blackSum = System.Math.Abs((int)(blackSum - 0.7853981633974483 * spotWidth_pix * spotWidth_pix));
					double maxDeviation = 2d;
					if ((double)blackSum / (double)spotWidth_pix < maxDeviation)
					{
						for (int row = 0; row < spotWidth_pix; row++)
						{
							rowPixels = (byte[])VectorFuncs.At(rowBuffers, row);
							for (int x = 0; x < spotLength_pix; x++)
							{
								rowPixels[x + pForm.Left] = 1;
							}

							for (int x = 0; x < rowPixels.Length; x++)
							{
								int byteIndex = x / 8;
								int bitIndex = x % 8;
								if (rowPixels[x] != 0)
									bits[byteIndex] = (byte)(bits[byteIndex] | (1 << (7 - bitIndex)));
								else
									bits[byteIndex] = (byte)(bits[byteIndex] & ~(1 << (7 - bitIndex)));
							}

							int[] newRuns = RunLengthFuncs.CreateRow(pDIB.Width);
							RunLengthFuncs.FromBits(bits, 0, newRuns, pDIB.Width);
							pDIB.Rows[row + pForm.Top] = RunLengthFuncs.Compact(newRuns);
						}
					}
				}
			} // end of for loop
		} // end of AnalyzeHoles

	/// <summary>Counts the pixels of the run around the centre of the given span</summary>
	public static int BlobLength(byte[] inRow, int iLeft, int iRight)
	{
		int outResult;
		int center;
		int iCount;

		outResult = 0;

		//Find center of run to define length of segment
		center = (iLeft + iRight) / 2;

		//Count length in right direction
		for (iCount = center + 1; (iCount <= iRight) && (inRow[iCount] == 0); iCount++);
		outResult += iCount - center - 1;

		//Count length in left direction
		for (iCount = center; (iCount >= iLeft) && (inRow[iCount] == 0); iCount--);
		outResult += (center - iCount);

		return(outResult);
	}//end BlobLength()

	/*--------------------------- CropToContent ------------------------------------
    Program Intent:  Crops the page to the area holding black pixels
    ---------------------------------------------------------------------*/
	public static void CropToContent(ImGearPage Page)
	{
		ImGearDIB theDIB = Page.DIB;
		if (theDIB is GImgDIB)
		{
			GImgDIB dib = (GImgDIB)theDIB;
			int width = dib.Width;
			int height = dib.Height;
			int row;
			ImGearRectangle bounds = new ImGearRectangle();
			bounds.Top = 0;
			bounds.Bottom = height - 1;

			// first row with content
			for (row = 0; row < height; row++)
			{
				int[] runs = dib.Rows[row];
				// runs[0] holds the length of the run list. A value of (runs[0] - 1) / 2 - 1 that
				// is above 0 means the row holds content. Example: runs[0] = 5 gives 1.
				int runCount = (runs[0] - 1) / 2 - 1;
				if (runCount > 0)
				{
					// The crop keeps a margin of 2 rows above the content, clamped at row 0.
					bounds.Top = row - 2 > 0 ? row - 2 : 0;
					break;
				}
			}

			// last row with content
			for (row = height - 1; row >= 0; row--)
			{
				int[] runs = dib.Rows[row];
				int runCount = (runs[0] - 1) / 2 - 1;
				if (runCount > 0)
				{
					bounds.Bottom = row + 2 < height - 1 ? row + 2 : height - 1;
					break;
				}
			}

			// These sentinels (left at the width, right at -1) are replaced by the first content
			// row found.
			bounds.Left = width;
			bounds.Right = -1;
			for (row = bounds.Top; row <= bounds.Bottom; row++)
			{
				int[] runs = dib.Rows[row];
				int runCount = (runs[0] - 1) / 2 - 1;
				if (runCount > 0)
				{
					int firstX = runs[1];
					if (firstX < bounds.Left)
					{
						bounds.Left = firstX;
					}
					// Run ends are stored one past the last pixel, hence the -1.
					int lastX = runs[runCount * 2] - 1;
					if (lastX > bounds.Right)
					{
						bounds.Right = lastX;
					}
				}
			}

			if (bounds.Right < bounds.Left)
			{
				return;
			}

			// 2 columns of margin are added on each side, clamped to the image.
			if (bounds.Left - 2 > 0)
			{
				bounds.Left -= 2;
			}
			else
			{
				bounds.Left = 0;
			}
			if (bounds.Right + 2 < width - 1)
			{
				bounds.Right += 2;
			}
			else
			{
				bounds.Right = width - 1;
			}

			dib = (GImgDIB)CropFuncs.Crop(dib, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
			((ImGearRasterPage)Page).ProcessingResult = dib;
		}
	} // end of CropToContent

	/*--------------------------- NegativeCorrection ------------------------------------
    Program Intent:  Inverts the page if it holds too many black pixels
    ---------------------------------------------------------------------*/
	private static void NegativeCorrection(ImGearPage Page, int Percentage)
	{
		ImGearDIB theDIB = Page.DIB;
		if (theDIB is GImgDIB)
		{
			GImgDIB dib = (GImgDIB)theDIB;
			bool invert = false;
			int width = dib.Width;
			int height = dib.Height;

			int blackCount = CountBlackPixels(dib);
			if (blackCount == -1)
			{
				return;
			}

			// Example: 3,000,000 counted pixels on a 2480 x 3508 page is about 34%. With
			// Percentage 25 the page is inverted; exactly equal does not invert.
			double blackRatio = (double)blackCount / (double)(width * height);
			if (blackRatio * 100d > Percentage)
			{
				invert = true;
			}

			if (invert)
			{
				ImGearRectangle wholeRect = new ImGearRectangle(0, 0, width, height);
				dib = (GImgDIB)ContrastFuncs.InvertRegion(dib, wholeRect);
				((ImGearRasterPage)Page).ProcessingResult = dib;
			}
		}
	} // end of NegativeCorrection

	private static int CountBlackPixels(GImgDIB pDIB)
	{
		int height = pDIB.Height;
		int nBlack = 0;
		for (int row = 0; row < height; row++)
		{
			nBlack += CountRowPixels(pDIB, row);
		}
		return nBlack;
	}

	private static int CountRowPixels(GImgDIB pDIB, int row)
	{
		int nCount = 0;
		int[] runs = pDIB.Rows[row];
		// Each run is a pair of start and end, and end - start is its pixel count. Example: runs
		// {5, 10, 20, …} gives 10 pixels for the first pair.
		int runCount = (runs[0] - 1) / 2;
		for (int i = 0; i < runCount; i++)
		{
			nCount += runs[i * 2 + 1 + 1] - runs[i * 2 + 1];
		}
		return nCount;
	}

    /*--------------------------- BordersMaxScan ------------------------------------
    Program Intent:  Removes the border lines on all four sides of the page
    ---------------------------------------------------------------------*/
    private static void BordersMaxScan(ImGearRasterPage Page, ImGearICBorderOptions Options)
    {
        ImGearDIB pDib = Page.DIB;
        if (!(pDib is GImgDIB))
            return;

        GImgDIB itdIb = (GImgDIB)pDib;
        int imgWidth = itdIb.Width;
        int imgHeight = itdIb.Height;

        if (Options != null)
        {
            // Each side is turned into the same position before it is scanned: first the original,
            // then a horizontal mirror, then the 90° rotation and its mirror. Each flip undoes the
            // one before it.
            BorderOptions(itdIb, 0, Options, 0, imgHeight - 1, 1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);

            BorderOptions(itdIb, 1, Options, 0, imgHeight - 1, 1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);

            // After the 90° rotation the row count equals the original width, so imgWidth - 1 is
            // the last row.
            itdIb = (GImgDIB)RotateFuncs.Rotate(itdIb, ImGearRotationValues.VALUE_90);    // rotate 90 degrees
            BorderOptions(itdIb, 3, Options, 0, imgWidth - 1, 1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);

            BorderOptions(itdIb, 2, Options, 0, imgWidth - 1, 1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);
            // Rotating by 270° undoes the 90° rotation; the result is stored back on the page at
            // the end.
            itdIb = (GImgDIB)RotateFuncs.Rotate(itdIb, ImGearRotationValues.VALUE_270);    // rotate back
        }
        else
        {
            // Without options, each orientation is scanned from both row ends toward the middle by
            // RightBorder.
            RightBorder(itdIb, imgHeight - 1, 0, -1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);

            RightBorder(itdIb, 0, imgHeight - 1, 1);
            RightBorder(itdIb, imgHeight - 1, 0, -1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);

            itdIb = (GImgDIB)RotateFuncs.Rotate(itdIb, ImGearRotationValues.VALUE_90);    // rotate 90 degrees
            RightBorder(itdIb, 0, imgWidth - 1, 1);
            RightBorder(itdIb, imgWidth - 2, 0, -1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);

            RightBorder(itdIb, 0, imgWidth - 1, 1);
            RightBorder(itdIb, imgWidth - 2, 0, -1);
            FlipFuncs.Flip(itdIb, ImGearFlipModes.HORIZONTAL);
            itdIb = (GImgDIB)RotateFuncs.Rotate(itdIb, ImGearRotationValues.VALUE_270);    // rotate back
        }

        ((ImGearRasterPage)Page).ProcessingResult = itdIb;
    }// end of BordersMaxScan

    /*------------------------ RightBorder ----------------------------
    Program Intent:  Scans from the page edge towards the middle and clears
    the border lines found there
    ---------------------------------------------------------------------*/
    private static void RightBorder(GImgDIB DiB, int start, int end, int step)
    {
        MilVector lineList = default(MilVector);
        Dashes rowDashes = default(Dashes);
        int bestRow = 0;

        int height = DiB.Height;

        if (!VectorFuncs.CreateVector(ref lineList))
            return;
        if (!VectorFuncs.CreateDashes(ref rowDashes))
            return;

        int row = start - step;
        // Scanning proceeds from start toward the middle row height / 2, in the direction of step.
        while ((step > 0 && row < height / 2) || (step < 0 && row > height / 2))
        {
            // skip the empty rows
            do
            {
                row += step;
                bool scanned = ModelFind.ScanRow(ref rowDashes, DiB, row);
            } while (ModelFind.DashCount(ref rowDashes) == 0 && row != height / 2);

            int maxCount = 0;
            int longRows = 0;
            int count;
            while ((count = ModelFind.DashCount(ref rowDashes)) != 0 && row != height / 2)
            {
                if (maxCount < count)
                {
                    maxCount = count;
                    bestRow = row;
                }
                // A row with at least 20 dashes counts as a long row; bestRow is the row with the
                // most dashes.
                if (count >= 20)
                {
                    longRows++;
                }
                row += step;
                bool scanned = ModelFind.ScanRow(ref rowDashes, DiB, row);
            }

            // A border is accepted when at least 6 long rows are found, or at least 2 long rows
            // whose best row lies within 5 rows of the start edge.
            if ((longRows >= 6 && maxCount >= 20) || (longRows >= 2 && maxCount >= 20 && System.Math.Abs(bestRow - start) < 5))
            {
                // Lines are traced from bestRow in both directions and appended to lineList; any
                // failure abandons the whole side.
                if (!ModelFind.FindLines(DiB, ref lineList, bestRow, end, step, 0, 0, 0, null, true))
                    return;
                if (!ModelFind.FindLines(DiB, ref lineList, bestRow, start, -step, 0, 0, 0, null, true))
                    return;
            }
        }

        int lineIndex = 0;
        // Leading null entries of the line list are skipped; a list that holds only nulls means
        // there is nothing to clear.
        while (VectorFuncs.At(lineList, lineIndex) == null && lineIndex < lineList.Size)
        {
            lineIndex++;
        }
        if (lineIndex == lineList.Size)
            return;

        for (; lineIndex < lineList.Size; lineIndex++)
        {
            object item = VectorFuncs.At(lineList, lineIndex);
            if (item != null)
            {
                Dashes line = (Dashes)item;
                if (ModelFind.IsReady(ref line))
                {
                    int[] emptyRow = RunLengthFuncs.EmptyRow(DiB.Width);
                    int[] newRuns = RunLengthFuncs.CreateRow(DiB.Width);
                    byte[] bits = new byte[(DiB.Width + 7) / 8];
                    for (int dashIndex = 0; dashIndex < line.Size; dashIndex++)
                    {
                        int left = line.Items[dashIndex].Left;
                        int right = line.Items[dashIndex].Right;
                        int y = line.Items[dashIndex].Top;
                        int[] runs = DiB.Rows[y];
                        if (RunLengthFuncs.IsEmpty(runs))
                            runs = emptyRow;
                        RunLengthFuncs.ToBits(runs, bits, 0, -1);
                        for (int x = 0; x < right - left + 1; x++)
                        {
                            int byteIndex = (left + x) / 8;
                            int bitIndex = (left + x) % 8;
                            // Setting the bits of the dash span to 1 clears the dash from the row.
                            bits[byteIndex] = (byte)(bits[byteIndex] | (1 << (7 - bitIndex)));
                        }
                        RunLengthFuncs.FromBits(bits, 0, newRuns, DiB.Width);
                        // The packed buffer is zeroed before the next dash's row is unpacked into
                        // it.
                        MemFuncs.Fill(bits, (byte)0);
                        DiB.Rows[y] = RunLengthFuncs.Compact(newRuns);
                    }
                }
            }
        }
    }/* RightBorder */

    /*------------------------ BorderOptions ----------------------------
    Program Intent:  Clears the border lines of one side using the border options
    ---------------------------------------------------------------------*/
    private static void BorderOptions(GImgDIB DiB, int side, ImGearICBorderOptions Options, int start, int end, int step)
    {
        MilVector lineList = default(MilVector);
        Dashes rowDashes = default(Dashes);

        int height = DiB.Height;

        if (!VectorFuncs.CreateVector(ref lineList))
            return;
        if (!VectorFuncs.CreateDashes(ref rowDashes))
            return;

        // With options, lines are traced from the middle row outward in both directions, and the
        // side code is passed on to ModelFind.
        if (!ModelFind.FindLines(DiB, ref lineList, height / 2, end, step, 0, 0, side, Options, true))
            return;
        if (!ModelFind.FindLines(DiB, ref lineList, height / 2, start, -step, 0, 0, side, Options, true))
            return;

        for (int lineIndex = 0; lineIndex < lineList.Size; lineIndex++)
        {
            if (VectorFuncs.At(lineList, lineIndex) != null)
            {
                Dashes line = (Dashes)VectorFuncs.At(lineList, lineIndex);
                int wideCount = 0;
                for (int dashIndex = 0; dashIndex < line.Size; dashIndex++)
                {
                    // A line is cleared only when at least nMinLinesNum of its dashes reach
                    // nMinLineWidth pixels.
                    if (line.Items[dashIndex].Right - line.Items[dashIndex].Left + 1 >= Options.nMinLineWidth)
                    {
                        wideCount++;
                    }
                }

                int[] emptyRow = RunLengthFuncs.EmptyRow(DiB.Width);
                int[] newRuns = RunLengthFuncs.CreateRow(DiB.Width);
                byte[] bits = new byte[(DiB.Width + 7) / 8];
                if (wideCount >= Options.nMinLinesNum)
                {
                    for (int dashIndex = 0; dashIndex < line.Size; dashIndex++)
                    {
                        int left = line.Items[dashIndex].Left;
                        int right = line.Items[dashIndex].Right;
                        int y = line.Items[dashIndex].Top;
                        int[] runs = DiB.Rows[y];
                        if (RunLengthFuncs.IsEmpty(runs))
                            runs = emptyRow;
                        RunLengthFuncs.ToBits(runs, bits, 0, -1);
                        for (int x = 0; x < right - left + 1; x++)
                        {
                            int byteIndex = (left + x) / 8;
                            int bitIndex = (left + x) % 8;
                            bits[byteIndex] = (byte)(bits[byteIndex] | (1 << (7 - bitIndex)));
                        }
                        RunLengthFuncs.FromBits(bits, 0, newRuns, DiB.Width);
                        MemFuncs.Fill(bits, (byte)0);
                        DiB.Rows[y] = RunLengthFuncs.Compact(newRuns);
                    }
                }
            }
        }
    }/* BorderOptions */

    /*------------------------ FilterBySize ----------------------------
    Program Intent:  Throws out the blobs smaller than the given size
    ---------------------------------------------------------------------*/
    private static void FilterBySize(ref Dashes blobs, int minWidth, int minHeight)
    {
        int keptCount = 0;
        int maxHeight = 0;
        int maxWidth = 0;
        int size = blobs.Size;
        Dashes kept = default(Dashes);
        VectorFuncs.CreateDashes(ref kept);

        for (int blobIndex = 0; blobIndex < size; blobIndex++)
        {
            Dash blob = blobs.Items[blobIndex];
            if (blob.Left != -1)
            {
                int blobWidth = System.Math.Abs(blob.Right - blob.Left) + 1;
                int blobHeight = System.Math.Abs(blob.Bottom - blob.Top) + 1;
                if (blobWidth < minWidth || blobHeight < minHeight)
                {
                    blobs.Items[blobIndex].Left = -1;
                }
                else
                {
                    maxHeight = System.Math.Max(maxHeight, blobHeight);
                    maxWidth = System.Math.Max(maxWidth, blobWidth);
                    keptCount++;
                    // kept stores the index of each kept blob in its Left field; RemoveContained
                    // reads the index back from there.
                    VectorFuncs.AddDash(ref kept, blobIndex, 0, 0, 0);
                }
            }
        }

        // FormBlockH and FormBlockW are the largest kept height and width.
        blobs.FormsNumber = keptCount;
        blobs.FormBlockH = maxHeight;
        blobs.FormBlockW = maxWidth;
        RemoveContained(ref blobs, ref kept);
    }

    /*------------------------ RemoveContained ----------------------------
    Program Intent:  Throws out the blobs lying inside other blobs
    ---------------------------------------------------------------------*/
    private static void RemoveContained(ref Dashes blobs, ref Dashes kept)
    {
        for (int outer = 0; outer < kept.Size; outer++)
        {
            int outerIndex = kept.Items[outer].Left;
            Dash outerBlob = blobs.Items[outerIndex];
            if (outerBlob.Left != -1)
            {
                for (int inner = 0; inner < kept.Size; inner++)
                {
                    int innerIndex = kept.Items[inner].Left;
                    Dash innerBlob = blobs.Items[innerIndex];
                    // A blob fully inside another kept blob is dropped. Of two identical
                    // rectangles only the first one seen survives, because a dropped outer blob is
                    // skipped afterwards.
                    if (innerIndex != outerIndex && innerBlob.Left != -1 &&
                        outerBlob.Left <= innerBlob.Left && outerBlob.Top <= innerBlob.Top &&
                        outerBlob.Right >= innerBlob.Right && outerBlob.Bottom >= innerBlob.Bottom)
                    {
                        blobs.Items[innerIndex].Left = -1;
                    }
                }
            }
        }
    }

    /*------------------------ FindPivot ----------------------------
    Program Intent:  Finds the pivot value for sorting by x (byX) or by y
    ---------------------------------------------------------------------*/
    private static int FindPivot(ref Dashes blobs, int[] order, int low, int high, bool byX)
    {
        int pivot = low;
        if (low != high)
        {
            // The pivot starts just past the middle and looks for a key different from order[low],
            // first toward high, then back toward low.
            pivot = ((low + high) >> 1) + 1;
            if (byX)
            {
                while (pivot <= high && blobs.Items[order[low]].Left == blobs.Items[order[pivot]].Left)
                {
                    pivot++;
                }
                if (pivot > high)
                {
                    pivot = ((low + high) >> 1) + 1;
                    while (pivot > low && blobs.Items[order[low]].Left == blobs.Items[order[pivot]].Left)
                    {
                        pivot--;
                    }
                }
            }
            else
            {
                while (pivot <= high && blobs.Items[order[low]].Top == blobs.Items[order[pivot]].Top)
                {
                    pivot++;
                }
                if (pivot > high)
                {
                    pivot = ((low + high) >> 1) + 1;
                    while (pivot > low && blobs.Items[order[low]].Top == blobs.Items[order[pivot]].Top)
                    {
                        pivot--;
                    }
                }
            }
        }

        // The pivot is the larger of two different keys, so at least one element falls below it
        // and at least one at or above it, and each recursion shrinks. A return of 0 means all
        // keys are equal and stops the sort; this relies on coordinates being non-negative.
        if (pivot != low)
        {
            if (!byX)
            {
                return System.Math.Max(blobs.Items[order[low]].Top, blobs.Items[order[pivot]].Top);
            }
            return System.Math.Max(blobs.Items[order[low]].Left, blobs.Items[order[pivot]].Left);
        }
        return 0;
    }

    /*------------------------ QuickSort ----------------------------
    Program Intent:  Sorts the blob indexes by x (byX) or by y
    ---------------------------------------------------------------------*/
    private static void QuickSort(ref Dashes blobs, int[] order, int low, int high, bool byX)
    {
        int pivotValue = FindPivot(ref blobs, order, low, high, byX);
        if (pivotValue != 0)
        {
            int left = low;
            int right = high;
            while (left < right)
            {
                if (byX)
                {
                    // Keys below the pivot move left and keys at or above it move right; left ends
                    // on the first index of the upper part.
                    while (blobs.Items[order[left]].Left < pivotValue && left < right)
                    {
                        left++;
                    }
                    while (blobs.Items[order[right]].Left >= pivotValue && left < right)
                    {
                        right--;
                    }
                }
                else
                {
                    while (blobs.Items[order[left]].Top < pivotValue && left < right)
                    {
                        left++;
                    }
                    while (blobs.Items[order[right]].Top >= pivotValue && left < right)
                    {
                        right--;
                    }
                }

                if (left < right)
                {
                    int temp = order[left];
                    order[left] = order[right];
                    order[right] = temp;
                }
            }
            QuickSort(ref blobs, order, low, left - 1, byX);
            QuickSort(ref blobs, order, left, high, byX);
        }
    }

    /*------------------------ InverseText ----------------------------
    Program Intent:  Finds dark areas holding character sized holes and
    inverts these areas
    ---------------------------------------------------------------------*/
    private static void InverseText(ImGearRasterPage Page, int MinWidth, int MinHeight, int Epsilon, int MinCharSize, int MaxCharSize, int Margin)
    {
        ImGearDIB theDIB = Page.DIB;
        if (!(theDIB is GImgDIB))
            return;

        GImgDIB dib = (GImgDIB)theDIB;
        Dashes holes = default(Dashes);
        Dashes regions = default(Dashes);
        ImGearRectangle wholeRect = new ImGearRectangle();
        ImGearRectangle fillRect = new ImGearRectangle();

        int width = dib.Width;
        int height = dib.Height;

        VectorFuncs.CreateDashes(ref regions);
        if (!ModelFind.FindDashes(dib, ref regions, false, Epsilon, 1))
            return;

        // Dark regions smaller than MinWidth x MinHeight are dropped; blobs lying inside larger
        // ones go as well.
        FilterBySize(ref regions, MinWidth, MinHeight);
        if (regions.FormsNumber == 0)
            return;

        // throw out the regions with too few zero bits
        for (int regionIndex = 0; regionIndex < regions.Size; regionIndex++)
        {
            if (regions.Items[regionIndex].Left != -1)
            {
                int zeroBitCount = 0;
                byte[] bits = new byte[(dib.Width + 7) / 8];
                int[] emptyRow = RunLengthFuncs.EmptyRow(dib.Width);
                for (int row = regions.Items[regionIndex].Top; row < regions.Items[regionIndex].Bottom; row++)
                {
                    int[] runs = dib.Rows[row];
                    if (RunLengthFuncs.IsEmpty(runs))
                        runs = emptyRow;
                    RunLengthFuncs.ToBits(runs, bits, 0, -1);
                    for (int x = regions.Items[regionIndex].Left; x < regions.Items[regionIndex].Right + 1; x++)
                    {
                        if ((bits[x / 8] & (1 << (7 - x % 8))) == 0)
                            zeroBitCount++;
                    }
                }
                int area = (regions.Items[regionIndex].Right - regions.Items[regionIndex].Left + 1) *
                           (regions.Items[regionIndex].Bottom - regions.Items[regionIndex].Top + 1);
                // A region is kept only when at least a third of its pixels are zero bits.
                // Example: a 100 x 30 region needs 1000 of them. The loop stops before the Bottom
                // row, while the area includes it.
                if (3 * zeroBitCount < area)
                {
                    regions.Items[regionIndex].Left = -1;
                }
            }
        }

        wholeRect.Left = wholeRect.Top = 0;
        wholeRect.Right = width - 1;
        wholeRect.Bottom = height - 1;
        // The page is inverted so that the holes inside dark regions are found as components; line
        // 1688 inverts it back.
        dib = (GImgDIB)ContrastFuncs.InvertRegion(dib, wholeRect);

        VectorFuncs.CreateDashes(ref holes);
        if (!ModelFind.FindDashes(dib, ref holes, false, 0, 1))
            return;

        // keep the character sized holes lying inside a region
        int holeCount = holes.Size;
        int keptCount = 0;
        for (int holeIndex = 0; holeIndex < holeCount; holeIndex++)
        {
            if (holes.Items[holeIndex].Left != -1)
            {
                int holeWidth = System.Math.Abs(holes.Items[holeIndex].Right - holes.Items[holeIndex].Left) + 1;
                int holeHeight = System.Math.Abs(holes.Items[holeIndex].Bottom - holes.Items[holeIndex].Top) + 1;
                // The larger side of a hole is used as its character size. With the default
                // overload it must be 10 to 100 pixels.
                int holeSize = System.Math.Max(holeWidth, holeHeight);
                if (holeSize < MinCharSize || holeSize > MaxCharSize)
                {
                    holes.Items[holeIndex].Left = -1;
                }
                else
                {
                    bool inside = false;
                    for (int regionIndex = 0; regionIndex < regions.Size; regionIndex++)
                    {
                        if (regions.Items[regionIndex].Left != -1 &&
                            holes.Items[holeIndex].Top >= regions.Items[regionIndex].Top &&
                            holes.Items[holeIndex].Bottom <= regions.Items[regionIndex].Bottom &&
                            holes.Items[holeIndex].Left >= regions.Items[regionIndex].Left &&
                            holes.Items[holeIndex].Right <= regions.Items[regionIndex].Right)
                        {
                            inside = true;
                            break;
                        }
                    }
                    if (!inside)
                    {
                        holes.Items[holeIndex].Left = -1;
                    }
                    else
                    {
                        keptCount++;
                    }
                }
            }
        }

        dib = (GImgDIB)ContrastFuncs.InvertRegion(dib, wholeRect);

        if (keptCount > 0)
        {
            int[] sortedIndexes = new int[keptCount];
            int[] groupStarts = new int[keptCount];
            int sortedCount = 0;
            for (int holeIndex = 0; holeIndex < holeCount; holeIndex++)
            {
                if (holes.Items[holeIndex].Left != -1)
                {
                    sortedIndexes[sortedCount++] = holeIndex;
                }
            }
            // The kept holes are sorted by top. Groups then split wherever the top jumps by more
            // than Epsilon.
            QuickSort(ref holes, sortedIndexes, 0, sortedCount - 1, false);

            // split the holes into text rows
            int groupCount = 0;
            for (int i = 0; i < keptCount - 1; i++)
            {
                if (holes.Items[sortedIndexes[i + 1]].Top > holes.Items[sortedIndexes[i]].Top + Epsilon)
                {
                    groupStarts[groupCount++] = i + 1;
                }
            }
            // groupStarts holds exclusive group ends; the last group ends at keptCount.
            groupStarts[groupCount++] = keptCount;

            // merge the neighbouring holes of each row
            int first = 0;
            int last = 0;
            for (int group = 0; group < groupCount; group++)
            {
                last = groupStarts[group] - 1;
                QuickSort(ref holes, sortedIndexes, first, last, true);
                int current = first;
                for (int next = first + 1; next <= last; next++)
                {
                    // A neighbour within Epsilon pixels is merged into the current hole. current
                    // does not move, so a chain of close holes ends up as one box.
                    if (holes.Items[sortedIndexes[next]].Left <= holes.Items[sortedIndexes[current]].Right + Epsilon)
                    {
                        VectorFuncs.MergeDashes(ref holes, sortedIndexes[current], sortedIndexes[next]);
                    }
                    else
                    {
                        current = next;
                    }
                }
                first = last + 1;
            }

            holeCount = holes.Size;

            // build the mask of the areas to invert
            GImgDIB mask = (GImgDIB)ImGearDIB.M(dib.Width, dib.Height, dib.ColorSpace, dib.ChannelDepths, true);
            for (int row = 0; row < mask.Height; row++)
            {
                int[] runs = RunLengthFuncs.EmptyRow(mask.Width);
                mask.Rows[row] = RunLengthFuncs.Compact(runs);
            }
            ImGearRectangle maskRect = new ImGearRectangle(0, 0, mask.Width, mask.Height);
            mask = (GImgDIB)ContrastFuncs.InvertRegion(mask, maskRect);

            for (int holeIndex = 0; holeIndex < holeCount; holeIndex++)
            {
                if (holes.Items[holeIndex].Left != -1)
                {
                    // Margin is clamped to the page. Example: a hole at left 3 with Margin 10
                    // starts at 0.
                    fillRect.Left = System.Math.Max(0, holes.Items[holeIndex].Left - Margin);
                    fillRect.Right = System.Math.Min(width - 1, holes.Items[holeIndex].Right + Margin);
                    fillRect.Top = System.Math.Max(0, holes.Items[holeIndex].Top - Margin);
                    fillRect.Bottom = System.Math.Min(height - 1, holes.Items[holeIndex].Bottom + Margin);
                    FillRect(mask, fillRect, 1);
                }
            }

            ImGearROIMask roiMask = new ImGearROIMask(0, 0, mask);
            ImGearROI savedROI = Page.ROI;
            // The inversion is restricted to the mask. The earlier ROI is restored afterwards, so
            // the call leaves no ROI behind.
            Page.ROI = roiMask;
            // The re-inverted DIB must be on the page before InvertContrast runs on it.
            ((ImGearRasterPage)Page).ProcessingResult = dib;
            ImGearRasterProcessing.InvertContrast(Page);
            Page.ROI = savedROI;
        }
    } // end of InverseText

#if IC_ORIENTATION_DETECT
    /*--------------------------- FindOrientation ------------------------------------
    Program Intent:  Detects the orientation of the page
    ---------------------------------------------------------------------*/
    private static int FindOrientation(ImGearDIB pDIB, int iDPI)
    {
        int orientation = 0;
        if (pDIB is GImgDIB)
        {
            GImgDIB dib = (GImgDIB)pDIB;
            bool inverted = false;
            if (dib.Palette != null)
            {
                // The palette counts as inverted unless entry 0 is gray 0 and entry 1 is gray 255.
                if (!dib.Palette[0].IsGray((byte)0) || !dib.Palette[1].IsGray((byte)255))
                {
                    inverted = true;
                }
            }
            bool detected = OrientationFuncs.Detect(dib, inverted, iDPI, out orientation);
        }
        return orientation;
    }
#endif

    /*--------------------------- QuickFormCleanDocType ------------------------------------
    Program Intent:  Turns the page by 180 degrees if the text lines show
    that it is upside down
    ---------------------------------------------------------------------*/
    private static void QuickFormCleanDocType(ImGearPage Page, ImGearICDocumentType DocType)
    {
        TextLines lines = new TextLines();
        Dashes words = default(Dashes);
        int upCount = 0;
        int downCount = 0;
        bool upright = true;
        ImGearDIB theDIB = Page.DIB;
        if (theDIB is GImgDIB)
        {
            // This rotation by 0° with EXPAND is done before reading Page.DIB, so the DIB used
            // below is the one left on the page after this call.
            OrientationFuncs.RotateByAngle((ImGearRasterPage)Page, 0d, ImGearRotationModes.EXPAND, false);
            GImgDIB dib = (GImgDIB)Page.DIB;
            lines.Lines = null;
            BuildLines(dib, ref lines, ref words);
            switch (DocType)
            {
                case ImGearICDocumentType.STANDARD:
                    CountLineShapes(ref lines, ref words, ref upCount, ref downCount);
                    // The page stays upright on a tie.
                    upright = upCount >= downCount;
                    break;
                case ImGearICDocumentType.LEFT_ALIGNED:
                    CheckAlignment(ref lines, ref words, ref upright);
                    break;
                case ImGearICDocumentType.RIGHT_ALIGNED:
                    CheckAlignment(ref lines, ref words, ref upright);
                    // A right-aligned page reads as upright when its line ends, not its starts,
                    // line up, so the result is negated. Other document types keep upright true.
                    upright = !upright;
                    break;
            }
            if (!upright)
            {
                dib = (GImgDIB)RotateFuncs.Rotate(dib, ImGearRotationValues.VALUE_180);
            }
            ((ImGearRasterPage)Page).ProcessingResult = dib;
        }
    }

    /*--------------------------- CountLineShapes ------------------------------------
    Program Intent:  Counts the word pairs that look like an upright or an
    upside down line start
    ---------------------------------------------------------------------*/
    private static void CountLineShapes(ref TextLines lines, ref Dashes words, ref int upCount, ref int downCount)
    {
        LineItem current = null;
        LineItem next = null;
        upCount = downCount = 0;
        for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            TextLine line = lines.Lines[lineIndex];
            if (line.Count > 1)
            {
                current = line.First;
                next = line.First.Next;
                do
                {
                    int top1 = words.Items[current.Index].Top;
                    int bottom1 = words.Items[current.Index].Bottom;
                    int top2 = words.Items[next.Index].Top;
                    int bottom2 = words.Items[next.Index].Bottom;
                    int left1 = words.Items[current.Index].Left;
                    int right1 = words.Items[current.Index].Right;
                    int left2 = words.Items[next.Index].Left;
                    int right2 = words.Items[next.Index].Right;
                    int height1 = bottom1 - top1;
                    int height2 = bottom2 - top2;
                    int width1 = right1 - left1;
                    int width2 = right2 - left2;
                    // Pairs where both words are at most 5 pixels tall are ignored.
                    if (height1 > 5 || height2 > 5)
                    {
                        if (height1 > height2)
                        {
                            // An upright pair has a first word 1.1 to 2 times as tall as the next,
                            // differing mostly at the top. Example: heights 30 and 20 pass,
                            // because 22 ≤ 30 ≤ 40. Apart from the line's first word, the gap must
                            // be at least 0.75 of the narrower width.
                            if (1.1 * height2 <= height1 && 2d * height2 >= height1 && top2 - top1 > System.Math.Abs(bottom2 - bottom1) &&
                                (current.Equals(line.First) || left2 - right1 >= 0.75 * System.Math.Min(width1, width2)))
                            {
                                upCount = upCount + 1;
                            }
                        }
                        else if (1.1 * height1 <= height2 && 2d * height1 >= height2 && bottom2 - bottom1 > System.Math.Abs(top2 - top1))
                        {
                            // The mirrored shape counts as upside down; the gap test is skipped
                            // for the last pair of a line.
                            if (next.Next == null || left2 - right1 >= 0.75 * System.Math.Min(width1, width2))
                            {
                                downCount = downCount + 1;
                            }
                        }
                    }
                    current = next;
                    next = next.Next;
                } while (next != null);
            }
        }
    }

    /*--------------------------- CheckAlignment ------------------------------------
    Program Intent:  Checks whether the line starts are better aligned than
    the line ends
    ---------------------------------------------------------------------*/
    private static void CheckAlignment(ref TextLines lines, ref Dashes words, ref bool leftAligned)
    {
        LineItem item = null;
        LineItem last = null;
        int averageLeft = 0;
        int averageRight = 0;
        int leftDeviation = 0;
        int rightDeviation = 0;
        int lineCount = 0;

        for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            TextLine line = lines.Lines[lineIndex];
            if (line.Count > 0)
            {
                item = line.First;
                averageLeft += words.Items[item.Index].Left;
                for (; item != null; item = item.Next)
                {
                    last = item;
                }
                averageRight += words.Items[last.Index].Right;
                lineCount++;
            }
        }
        if (lineCount != 0)
        {
            // Averages use integer division. With no lines both deviations stay 0, which reads as
            // left aligned.
            averageLeft /= lineCount;
            averageRight /= lineCount;
        }

        for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            TextLine line = lines.Lines[lineIndex];
            if (line.Count > 0)
            {
                item = line.First;
                leftDeviation += System.Math.Abs(words.Items[item.Index].Left - averageLeft);
                for (; item != null; item = item.Next)
                {
                    last = item;
                }
                rightDeviation += System.Math.Abs(words.Items[last.Index].Right - averageRight);
            }
        }
        leftAligned = leftDeviation <= rightDeviation;
    }

    /*--------------------------- BuildLines ------------------------------------
    Program Intent:  Groups the blobs of the page into text lines sorted by x
    ---------------------------------------------------------------------*/
    private static void BuildLines(ImGearDIB pDIB, ref TextLines lines, ref Dashes words)
    {
        int[] rowHistogram = null;
        int height = 0;
        if (pDIB is GImgDIB)
        {
            GImgDIB dib = (GImgDIB)pDIB;
            bool created = VectorFuncs.CreateDashes(ref words);
            if (ModelFind.FindDashes(dib, ref words, false, 0, 1))
            {
                height = dib.Height;
                rowHistogram = new int[height];
                MemFuncs.Fill(rowHistogram, 0);
            }

            // count the blob centres of every row
            for (int wordIndex = 0; wordIndex < words.Size; wordIndex++)
            {
                Dash word = words.Items[wordIndex];
                if (word.Left != -1)
                {
                    int yCenter = (word.Bottom + word.Top) / 2;
                    // Each blob centre adds one to the histogram of its row.
                    rowHistogram[yCenter]++;
                }
            }

            // reduce each run of rows to its peak row
            lines.Lines = null;
            lines.Count = 0;
            int peak = -1;
            int peakRow = -1;
            int total = 0;
            bool inLine = false;
            for (int row = 0; row < height; row++)
            {
                if (!inLine)
                {
                    if (rowHistogram[row] == 0)
                    {
                        continue;
                    }
                    peak = rowHistogram[row];
                    peakRow = row;
                    total += rowHistogram[row];
                    rowHistogram[row] = 0;
                    inLine = true;
                    continue;
                }
                if (rowHistogram[row] == 0)
                {
                    // Each run of nonzero rows collapses to its peak row, which receives the run's
                    // total; all other rows become 0, and every run ends one line. A run that
                    // reaches the last row is not counted.
                    rowHistogram[peakRow] = total;
                    total = 0;
                    inLine = false;
                    lines.Count++;
                    peak = peakRow = -1;
                }
                else
                {
                    if (peak < rowHistogram[row])
                    {
                        peak = rowHistogram[row];
                        peakRow = row;
                    }
                    total += rowHistogram[row];
                    rowHistogram[row] = 0;
                }
            }

            lines.Lines = new TextLine[lines.Count];
            for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
            {
                lines.Lines[lineIndex] = new TextLine();
            }

            // map every row to the index of the next line
            int nextLine = 0;
            for (int row = 0; row < height; row++)
            {
                if (rowHistogram[row] == 0)
                {
                    // Every row is mapped to the index of the next line at or below it; rows after
                    // the last line map to lines.Count.
                    rowHistogram[row] = nextLine;
                }
                else
                {
                    lines.Lines[nextLine].Y = row;
                    lines.Lines[nextLine].Count = 0;
                    // First is reset to null here; the constructor's placeholder item would
                    // otherwise be read as a word.
                    lines.Lines[nextLine].First = null;
                    rowHistogram[row] = nextLine;
                    nextLine++;
                }
            }

            // put every blob into the nearest line
            for (int wordIndex = 0; wordIndex < words.Size; wordIndex++)
            {
                Dash word = words.Items[wordIndex];
                if (word.Left != -1)
                {
                    int yCenter = (word.Bottom + word.Top) / 2;
                    int xCenter = (word.Right + word.Left) / 2;
                    LineItem item = new LineItem();
                    int lineIndex = rowHistogram[yCenter];
                    item.Index = wordIndex;
                    item.X = xCenter;
                    item.Next = null;
                    // A blob goes to the nearer of the line above and the line below; blobs before
                    // the first line or after the last go to the edge line.
                    if (lineIndex == 0)
                    {
                        bool inserted = InsertWord(ref lines, 0, ref item);
                    }
                    else if (lineIndex == lines.Count)
                    {
                        bool inserted = InsertWord(ref lines, lineIndex - 1, ref item);
                    }
                    else if (yCenter - lines.Lines[lineIndex - 1].Y < lines.Lines[lineIndex].Y - yCenter)
                    {
                        bool inserted = InsertWord(ref lines, lineIndex - 1, ref item);
                    }
                    else
                    {
                        bool inserted = InsertWord(ref lines, lineIndex, ref item);
                    }
                }
            }

            // move the blobs reaching into the next line down to it
            for (int lineIndex = 0; lineIndex < lines.Count - 1; lineIndex++)
            {
                LineItem item = lines.Lines[lineIndex].First;
                LineItem previous = null;
                while (item != null)
                {
                    Dash word = words.Items[item.Index];
                    // A blob whose bottom reaches within 5 pixels of the next line's row is moved
                    // down to that line.
                    if (word.Bottom + 5 >= lines.Lines[lineIndex + 1].Y)
                    {
                        if (previous == null)
                        {
                            lines.Lines[lineIndex].First = item.Next;
                        }
                        else
                        {
                            previous.Next = item.Next;
                        }
                        LineItem following = item.Next;
                        bool inserted = InsertWord(ref lines, lineIndex + 1, ref item);
                        lines.Lines[lineIndex].Count--;
                        item = following;
                    }
                    else
                    {
                        previous = item;
                        item = item.Next;
                    }
                }
            }
        }
    }

    /*--------------------------- InsertWord ------------------------------------
    Program Intent:  Inserts the item into the line, keeping the line sorted by x
    ---------------------------------------------------------------------*/
    private static bool InsertWord(ref TextLines lines, int lineIndex, ref LineItem item)
    {
        // An index outside the lines is refused, and the item is not inserted.
        if (lineIndex < 0 || lineIndex >= lines.Count)
        {
            return false;
        }
        TextLine line = lines.Lines[lineIndex];
        LineItem current = line.First;
        LineItem previous = null;
        for (; current != null; current = current.Next)
        {
            // The item is placed before the first word with a larger X, so items with equal X stay
            // in arrival order.
            if (current.X > item.X)
            {
                if (previous != null)
                {
                    previous.Next = item;
                    item.Next = current;
                    break;
                }
                line.First = item;
                item.Next = current;
                break;
            }
            previous = current;
        }
        if (current == null)
        {
            if (previous != null)
            {
                previous.Next = item;
                item.Next = null;
            }
            else
            {
                line.First = item;
                item.Next = null;
            }
        }
        line.Count++;
        return true;
    }

    /// <summary>
    /// This is a Hough line candidate: its fixed-point sin and cos, its rho bin start, its vote
    /// count and the indexes of its member dashes.
    /// </summary>
    internal class AngleLine
    {
        public double Angle;
        public int Sin;
        public int Cos;
        public double Rho;
        public int Votes;
        public MilVector Members;

        public AngleLine()
        {
            Members = default(MilVector);
        }
    }

    private class LineItem
    {
        public int Index;
        public int X;
        public LineItem Next;

        public LineItem()
        {
            this.Index = 0;
            X = 0;
            Next = null;
        }
    }

    private class TextLine
    {
        public LineItem First;
        public int Count;
        public int Y;

        public TextLine()
        {
            this.First = new LineItem();
            Count = 0;
            Y = 0;
        }
    }

    private class TextLines
    {
        public TextLine[] Lines;
        public int Count;

        public TextLines()
        {
            this.Lines = null;
            Count = 0;
        }
    }
}
}
