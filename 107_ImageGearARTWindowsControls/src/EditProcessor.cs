/*
 * Turns mouse input on the page view into annotation edits, keeping one current Action at a time:
 * selection, move, resize or creation. MouseDown appends the point to the shared mouse tracker
 * and, when no action runs, starts one based on the hit mark, the cursor shape and Tool. MouseMove
 * clamps the point, updates the cursor and redraws. MouseUp either keeps a multi-click mark open
 * or calls ResetAction, which passes the tracked points to Action.Complete and clears the tracker.
 * Text marks that are created or double-clicked open a TextEditor, and a right-button release
 * opens a context menu for the hit mark.
 */
using System;
using System.Windows;

using ImageGear.Core;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	internal sealed class EditProcessor : Processor
	{
		/// <summary>
		/// Holds the gesture in progress, or null between gestures; each gesture ends through
		/// ResetAction.
		/// </summary>
		Action _action;
		TextEditor _textEditor;
		MarkContextMenu _contextMenu = null;
		/// <summary>
		/// Static, so one guard is shared by all instances; a scroll raised while OnScroll runs
		/// ResetAction is ignored.
		/// </summary>
		static private bool bInOnScroll = false;

		private void BeginSelection()
		{
			_action = new SelectAction(Annotator, Page);
		}

		private void BeginMove()
		{
			_action = new MoveAction(Annotator, Page);
		}

		private void BeginResize(ImGearARTMark mark, ResizeType resizeType, int pointID)
		{
			_action = new ResizeAction(Annotator, Page, mark, resizeType, pointID);
		}

		/// <summary>
		/// Subscribes to the new action's CreateMark and to PageView.Updated, which ends a
		/// multi-click mark; ResetAction removes the Updated handler.
		/// </summary>
		private void BeginCreation(ImGearARTMarkType markType)
		{
			_action = new CreateAction(Annotator, Page, markType);
			(_action as CreateAction).CreateMark += new CreateAction.CreateMarkEventHandler(EditProcessor_CreateMark);
			if (null != PageView)
			{
				PageView.Updated += PageView_Updated;
			}
		}

		/// <summary>
		/// Only text marks get an editor, so the user can type the text that CreateAction left
		/// empty.
		/// </summary>
		private void EditProcessor_CreateMark(object sender, CreateMarkEventArgs mce)
		{
			if (mce.Mark is ImGearARTText)
			{
				this._textEditor = new TextEditor(Annotator, mce.Mark as ImGearARTText, PageView, Page);
			}
		}

		/// <summary>
		/// Completes the current action with all tracked points and then clears the tracker, so
		/// completing a creation adds the mark here. When IsResetToolEnabled is set, Tool reverts
		/// to Undefined and the next press selects instead of creating.
		/// </summary>
		private void ResetAction()
		{
			if (_action != null)
			{
				_action.Complete(_mouseTracker.Points);
				_action = null;
			}
			_mouseTracker.Reset();
			if (null != PageView)
			{
				PageView.Updated -= PageView_Updated;
			}
			if (Annotator.Settings.IsResetToolEnabled)
			{
				this.Tool = ImGearARTMarkType.Undefined;
			}
		}

		#region Constructor

		public EditProcessor(Annotator annotator)
			: base(annotator)
		{
			// No action exists yet, so this only clears the tracker and applies the tool-reset
			// setting.
			ResetAction();
		}

		#endregion Constructor


		#region Processor Implementation

		/// <summary>
		/// Changes the cursor only between gestures. With no tool, a hit on a selected mark shows
		/// the move cursor unless the pointer is on a handle. The first SetForPoint that returns
		/// true ends the search, so earlier handles win where they overlap. A hit on an unselected
		/// mark leaves the cursor unchanged, no hit shows the default, and any tool shows a cross.
		/// </summary>
		public override void UpdateCursor(double x, double y)
		{
			if (_action == null)
			{
				if (Tool == ImGearARTMarkType.Undefined)
				{
					int markNumber = this.HitTest(x, y);

					if (markNumber >= 0)
					{
						if (Page.MarkIsSelected(markNumber))
						{
							_cursor.SetSizeAll();

							ImGearARTMark mark = Page.MarkGet(markNumber);
							switch (mark.Type)
							{
								case ImGearARTMarkType.Line:
									ImGearARTLine line = mark as ImGearARTLine;
									if (this._cursor.SetForPoint(Page, 0, line.StartPoint, x, y))
										return;
									if (this._cursor.SetForPoint(Page, 1, line.EndPoint, x, y))
										return;
									break;

								case ImGearARTMarkType.Ruler:
									ImGearARTRuler ruler = mark as ImGearARTRuler;
									if (this._cursor.SetForPoint(Page, 0, ruler.StartPoint, x, y))
										return;
									if (this._cursor.SetForPoint(Page, 1, ruler.EndPoint, x, y))
										return;
									break;

								case ImGearARTMarkType.Polyline:
									ImGearARTPolyline polyline = mark as ImGearARTPolyline;
									for (int i = 0; i < polyline.NumberOfPoints; i++)
									{
										if (this._cursor.SetForPoint(Page, i, polyline.GetPoint(i), x, y))
											return;
									}
									break;

								case ImGearARTMarkType.PolyRuler:
									ImGearARTPolyRuler polyRuler = mark as ImGearARTPolyRuler;
									for (int i = 0; i < polyRuler.NumberOfPoints; i++)
									{
										if (this._cursor.SetForPoint(Page, i, polyRuler.GetPoint(i), x, y))
											return;
									}
									break;

								case ImGearARTMarkType.Curve:
									ImGearARTCurve curve = mark as ImGearARTCurve;
									for (int i = 0; i < curve.NumberOfPoints; i++)
									{
										if (this._cursor.SetForPoint(Page, i, curve.GetPoint(i), x, y))
											return;
									}
									break;

								case ImGearARTMarkType.Text:
									_cursor.SetForBounds(Page, mark.Bounds, x, y);
									ImGearARTText text = mark as ImGearARTText;
									if (text.Callout != null)
									{
										// The callout tip is stored relative to the text origin,
										// so its offset is added to X and Y.
										if (this._cursor.SetForPoint(Page, 0, new ImGearPoint(text.X + text.Callout.X, text.Y + text.Callout.Y), x, y))
											return;
									}
									break;

								case ImGearARTMarkType.Polygon:
									ImGearARTPolygon polygon = mark as ImGearARTPolygon;
									for (int i = 0; i < polygon.NumberOfPoints; i++)
									{
										if (this._cursor.SetForPoint(Page, i, polygon.GetPoint(i), x, y))
											return;
									}
									break;

								case ImGearARTMarkType.Protractor:
									ImGearARTProtractor protractor = mark as ImGearARTProtractor;
									if (this._cursor.SetForPoint(Page, 0, protractor.StartPoint, x, y))
										return;
									if (this._cursor.SetForPoint(Page, 1, protractor.HeadPoint, x, y))
										return;
									if (this._cursor.SetForPoint(Page, 2, protractor.EndPoint, x, y))
										return;
									break;

								case ImGearARTMarkType.Point:
									ImGearARTPoint point = mark as ImGearARTPoint;
									ImGearPoint p = new ImGearPoint(point.X, point.Y);
									if (this._cursor.SetForPoint(Page, 0, p, x, y))
										return;
									break;

								default:
									// Other mark types offer only bounding-box handles.
									this._cursor.SetForBounds(Page, mark.Bounds, x, y);
									break;
							}
						}
						return;
					}

					_cursor.SetDefault();
				}
				else
				{
					_cursor.SetCross();
				}
			}
		}

		public override void MouseDown(double x, double y, bool isRightButton)
		{
			PageView.CaptureMouse();
			// A press anywhere ends an active text edit first; the tracker is restarted at this
			// point because ResetAction cleared it.
			if (null != _textEditor && _textEditor.IsActive)
			{
				_textEditor.EndEdit();
				_textEditor = null;
				ResetAction();
				_mouseTracker.SetStart(x, y);
			}
			if (null != _contextMenu && _contextMenu.IsOpen)
			{
				_contextMenu.IsOpen = false;
				_contextMenu = null;
			}

			// A right press only closes the editor and menu; the menu itself opens on release.
			if (isRightButton == true)
				return;

			if (_action is CreateAction)
			{
				// For these tools a click may instead roll back points that form a loop. The point
				// is appended before any action starts, so the first press becomes the first point
				// of a new mark.
				if (this.Tool == ImGearARTMarkType.Polygon ||
					this.Tool == ImGearARTMarkType.Polyline ||
					this.Tool == ImGearARTMarkType.PolyRuler ||
					this.Tool == ImGearARTMarkType.HollowRectangle ||
					this.Tool == ImGearARTMarkType.HollowEllipse ||
					this.Tool == ImGearARTMarkType.Curve)
				{
					if (!this.PolyMarkCorrection(x, y))
					{
						_mouseTracker.Append(x, y, true);
					}
				}
				else
					_mouseTracker.Append(x, y, true);
			}
			else
				_mouseTracker.Append(x, y, true);

			int markNumber = this.HitTest(x, y);
			// With no tool selected, a double-click on a text mark opens its editor instead of
			// moving the mark.
			if ((_mouseTracker.IsDoubleClick) && Tool == ImGearARTMarkType.Undefined && (markNumber != -1))
			{
				ImGearARTMark mark = Page.MarkGet(markNumber);
				ImGearARTText textMark = mark as ImGearARTText;
				if (mark != null && textMark != null)
				{
					ResetAction();
					this._textEditor = new TextEditor(Annotator, textMark, PageView, Page);
					return;
				}
			}

			if (_action == null)
			{
				switch (Tool)
				{
					case ImGearARTMarkType.Undefined:
						if (markNumber != -1)
						{
							ImGearARTMark mark = Page.MarkGet(markNumber);

							if (!IsAggregateSelect)
								Annotator.SelectMark(null, false);

							Annotator.SelectMark(mark, IsAggregateSelect);
							Page.MarkBringToFront(mark);
							// UpdateCursor has already set the cursor for this position: a move or
							// default cursor starts a move, and any handle cursor starts a resize
							// of that handle.
							if (_cursor.IsSizeAll() || _cursor.IsDefault())
							{
								_cursor.SetSizeAll();
								BeginMove();

								_mouseTracker.SetStart(x, y);
							}
							else
							{
								this.BeginResize(mark, this._cursor.ResizeType, this._cursor.PointId);
							}
						}
						else
						{
							// A press on empty space clears the selection and starts area
							// selection.
							Annotator.SelectMark(null, false);
							BeginSelection();
						}
						PageView.UpdateAnnotations(true);
						break;
					// With a tool selected, any press starts creating a new mark of that type.
					default:
						this.Annotator.SelectMark(null, false);
						BeginCreation(Tool);
						break;
				}
			}
		}

		public override void MouseUp(double x, double y, bool isRightButton)
		{
			PageView.ReleaseMouseCapture();
			
			if (isRightButton == true)  // show menu
			{
				// Any action in progress is completed before the menu opens.
				ResetAction();
				int markNumber = this.HitTest(x, y);

				if (markNumber != -1 && Annotator.Settings.IsContextMenuEnabled)
				{
					ImGearARTMark mark = Page.MarkGet(markNumber);
					if (mark != null)
					{
						if (null != _contextMenu && _contextMenu.IsOpen)
						{
							_contextMenu.IsOpen = false;
						}
						_contextMenu = new MarkContextMenu(PageView, Annotator, mark);

						if (!this.IsAggregateSelect)
							Annotator.SelectMark(null, false);

						Annotator.SelectMark(mark, IsAggregateSelect);
						PageView.UpdateAnnotations(true);
						_contextMenu.Page = this.Page;
						Point posOnElement = new Point(x, y);
						_contextMenu.Left = posOnElement.X;
						_contextMenu.Top = posOnElement.Y;
						_contextMenu.IsOpen = true;
					}
				}
				return;
			}

			if (_action == null)
				return;

			bool updateData = true;

			if (_action is CreateAction)
			{
				CreateAction ca = _action as CreateAction;
				if (ca.IsPolymark)
				{
					// A multi-click mark stays open until a double-click with at least three
					// tracked points; until then each release tracks the point and redraws.
					if (!_mouseTracker.IsDoubleClick || _mouseTracker.Points.Length < 3)
					{
						_mouseTracker.Track(x, y);
						_action.Draw(_mouseTracker.Points);
						return;
					}

					_mouseTracker.RemoveLast();
				}

				if (ca.IsFreeLine)
					_mouseTracker.RemoveLast();

				if (ca.IsImage)
					updateData = false;

				if (ca.IsProtractor)
				{
					// A protractor stays open while the tracker holds three points or fewer; a
					// double-click redraws without tracking the point.
					if (_mouseTracker.Points.Length <= 3)
					{
						if (!_mouseTracker.IsDoubleClick)
							_mouseTracker.Track(x, y);
						_action.Draw(_mouseTracker.Points);
						return;
					}
				}
			}

			ResetAction();
			PageView.UpdateAnnotations(updateData);
		}

		public override void MouseMove(double x, double y)
		{
			// Clamps the point to the control's size: with ActualWidth 800, an x of -5 becomes 0
			// and 900 becomes 800.
			ImGearPoint[] actualArea = new ImGearPoint[2];
			actualArea[0].X = 0;
			actualArea[0].Y = 0;
			actualArea[1].X = (int)PageView.ActualWidth;
			actualArea[1].Y = (int)PageView.ActualHeight;

			if (x < actualArea[0].X)
				x = actualArea[0].X;
			if (y < actualArea[0].Y)
				y = actualArea[0].Y;
			if (x > actualArea[1].X)
				x = actualArea[1].X;
			if (y > actualArea[1].Y)
				y = actualArea[1].Y;

			 UpdateCursor(x, y);

			_mouseTracker.Track(x, y);
			if (_action != null)
			{
				_action.Draw(_mouseTracker.Points);

				if (_action is CreateAction)
				{
					CreateAction ca = _action as CreateAction;
					// A free line records each move as a point unless the rollback check removed a
					// loop.
					if (ca.MarkType == ImGearARTMarkType.FreeLine)
						if (!PolyMarkCorrection(x, y))
						{
							_mouseTracker.Append(x, y, false);
						}
				}

				if (_action is MoveAction)
				{
					// Restarts the tracker here after each move step, so the next step begins at
					// this position.
					_mouseTracker.SetStart(x, y);
				}
			}
		}

		/// <summary>
		/// When auto-rollback is enabled, asks the tracker whether this point closes a loop within
		/// the radius and rollback thresholds; true tells the caller not to append the point.
		/// </summary>
		private bool PolyMarkCorrection(double X, double Y)
		{
			bool retVal = false;

			if (Annotator.Settings.IsPolyMarkAutoRollbackEnabled)
				retVal = this._mouseTracker.CheckLoop(X, Y, Annotator.Settings.PolyMarkPointRadiusThreshold, Annotator.Settings.PolyMarkAutoRollbackThreshold);

			return retVal;
		}

		public override void Stop()
		{
			// Finishes any open multi-click mark before the base processor stops.
			StopPolymarkCreation();
			base.Stop();
		}

		internal override void OnScroll(object sender, EventArgs e)
		{
			if (bInOnScroll)
				return;

			bInOnScroll = true;
			ResetAction();
			bInOnScroll = false;
		}

		void PageView_Updated(object sender, EventArgs e)
		{
			StopPolymarkCreation();
		}

		/// <summary>
		/// Runs when the view updates or the processor stops: an open multi-click or protractor
		/// mark drops its last tracked point and is completed with the rest.
		/// </summary>
		void StopPolymarkCreation()
		{
			CreateAction createAction = this._action as CreateAction;
			if (createAction != null)
			{
				if (createAction.IsPolymark || createAction.IsProtractor)
				{
					_mouseTracker.RemoveLast();
					ResetAction();
					PageView.UpdateAnnotations(false);
				}
			}
		}

		#endregion Processor Implementation
	}
}
