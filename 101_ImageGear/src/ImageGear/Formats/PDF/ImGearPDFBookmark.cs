using System;
using System.Text;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace ImageGear.Formats.PDF
{	
	/// <summary>
	/// Wraps a native outline entry handle held in m_obj. Every member passes exceptions from the
	/// native call to HandleException; when that returns, getters give back the value they started
	/// with (0, None, false or null).
	/// </summary>
	public sealed class ImGearPDFBookmark : ImGearPDFObject
	{
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetCount")]
        private static extern int
        CPDBookmark_GetCount(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetFlags")]
        private static extern ImGearPDFBookmarkFlags
        CPDBookmark_GetFlags(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_SetFlags")]
        private static extern void
        CPDBookmark_SetFlags(IntPtr pBookmark, ImGearPDFBookmarkFlags flags);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetIndent")]
        private static extern int
        CPDBookmark_GetIndent(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetTitle")]
        private static extern int
        CPDBookmark_GetTitle(IntPtr pBookmark,
                             [MarshalAs(UnmanagedType.LPStr)] StringBuilder str,
                             int strMaxLen);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_SetTitle")]
        private static extern void
        CPDBookmark_SetTitle(IntPtr pBookmark,
                             [MarshalAs(UnmanagedType.LPStr)] string str,
                             int strMaxLen);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_HasChildren")]
        private static extern bool
        CPDBookmark_HasChildren(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_IsOpen")]
        private static extern bool
        CPDBookmark_IsOpen(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_SetOpen")]
        private static extern void
        CPDBookmark_SetOpen(IntPtr pBookmark, bool open);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_Delete")]
        private static extern void
        CPDBookmark_Delete(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_AddChild")]
        private static extern void
        CPDBookmark_AddChild(IntPtr pBookmark, IntPtr pChildBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_AddNewChild")]
        private static extern IntPtr
        CPDBookmark_AddNewChild(IntPtr pBookmark,
                                [MarshalAs(UnmanagedType.LPStr)] string childTitle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_AddNewSibling")]
        private static extern IntPtr
        CPDBookmark_AddNewSibling(IntPtr pBookmark,
                                 [MarshalAs(UnmanagedType.LPStr)] string childTitle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_AddNext")]
        private static extern void
        CPDBookmark_AddNext(IntPtr pBookmark, IntPtr pSiblingBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_AddPrev")]
        private static extern void
        CPDBookmark_AddPrev(IntPtr pBookmark, IntPtr pSiblingBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_AddSubtree")]
        private static extern void
        CPDBookmark_AddSubtree(IntPtr pBookmark, IntPtr pSubtreeBookmark,
                              [MarshalAs(UnmanagedType.LPStr)] string srcTitle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_Remove")]
        private static extern void
        CPDBookmark_Remove(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetAction")]
        private static extern IntPtr
        CPDBookmark_GetAction(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetColor")]
        private static extern bool
        CPDBookmark_GetColor(IntPtr pBookmark, [In, Out] PDColor color);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_SetColor")]
        private static extern void
        CPDBookmark_SetColor(IntPtr pBookmark, [In] PDColor rgb);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetByTitle")]
        private static extern IntPtr
        CPDBookmark_GetByTitle(IntPtr pBookmark,
                               [MarshalAs(UnmanagedType.LPStr)] string title,
                               int titleLen,
                               int maxDepth);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetFirstChild")]
        private static extern IntPtr
        CPDBookmark_GetFirstChild(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetLastChild")]
        private static extern IntPtr
        CPDBookmark_GetLastChild(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetNext")]
        private static extern IntPtr
        CPDBookmark_GetNext(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetParent")]
        private static extern IntPtr
        CPDBookmark_GetParent(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_GetPrev")]
        private static extern IntPtr
        CPDBookmark_GetPrev(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_RemoveAction")]
        private static extern void
        CPDBookmark_RemoveAction(IntPtr pBookmark);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_SetAction")]
        private static extern void
        CPDBookmark_SetAction(IntPtr pBookmark, IntPtr pAction);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDBookmark_Unlink")]
        private static extern void
        CPDBookmark_Unlink(IntPtr pBookmark);

        internal ImGearPDFBookmark(IntPtr pBookmark)
		{
			this.m_obj = pBookmark;
		}

		public int Count
		{
			get
			{
				// 0 is both a real count and what a failed call leaves here, so it cannot tell an
				// empty entry from an error.
				int count = 0;
				try 
				{
                    count = CPDBookmark_GetCount(m_obj);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return count;
			}
		}

		/// <summary>
        /// Set or get current flags of this bookmark. Read the specs for a
        /// description of the available flags.
		/// </summary>
        public ImGearPDFBookmarkFlags Flags
		{
			get
			{
				// None means "no flags" and is also what a failed read returns.
				ImGearPDFBookmarkFlags flags = ImGearPDFBookmarkFlags.None;
				try 
				{
					flags = CPDBookmark_GetFlags(m_obj);
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return flags;
			}
			set
			{
				try 
				{
                    CPDBookmark_SetFlags(m_obj, value);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
			}
		}

		/// <summary>
		/// Current depth of this bookmark in the tree.
		/// </summary>
		public int Indent
		{
			get
			{
				int indent = 0;
				try 
				{
                    indent = CPDBookmark_GetIndent(m_obj);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return indent;
			}
		}

		/// <summary>
		/// Set or get the title of this bookmark.
		/// </summary>
		public string Title
		{
			get
			{
				StringBuilder title = null;
				try 
				{
					// Get the length of the title first.
					int titleLen = CPDBookmark_GetTitle(m_obj, null, 0);
					// The buffer is one larger than the reported length to hold the terminating
					// NUL. A title of "Chapter 1" reports 9 and gets capacity 10. The second call
					// receives the same size, so the native copy is bounded by this buffer.
					title = new StringBuilder("", titleLen + 1);
                    int retVal = CPDBookmark_GetTitle(m_obj, title, titleLen + 1);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return title != null ? title.ToString() : null;
			}
			set
			{
				try 
				{
					// A null value fails at value.Length, so the native setter is never reached
					// with a null string.
					CPDBookmark_SetTitle(m_obj, value, value.Length);
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}
			}
		}

		/// <summary>
		/// Returns true if this bookmark has child bookmark(s).
		/// </summary>
		/// <remarks>
		///	<para> 
		///	This method is useful for determining the type of icon to display in the tree
		///	item associated with this bookmark, i.e. whether or not a +/- sign should be
		///	present.
		///	</para>
		/// </remarks>
		public bool HasChildren
		{
			get
			{
				bool hasChildren = false;
				try 
				{
					hasChildren = CPDBookmark_HasChildren(m_obj);
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return hasChildren;
			}
		}

		/// <summary>
		/// If this bookmark has child bookmark(s), sets or returns whether or not the
		/// tree item corresponding to the bookmark has been 'opened' (children visible).
		/// Simple flagging of the open state of this bookmark.
		/// </summary>
		/// <remarks>
		///	<para> 
		///	If you change the 'open' state of a such a bookmark you should then
		///	refill the tree to reflect the change.
		///	</para>
		/// </remarks>
		public bool Open
		{
			get
			{
				bool isOpen = false;
				try 
				{
					isOpen = CPDBookmark_IsOpen(m_obj);
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return isOpen;
			}
			set
			{
				try 
				{
					CPDBookmark_SetOpen(m_obj, value);
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}
			}
		}

        internal override void FreeResource()
        {
            // Unlike the other members, this does not go through HandleException, so a failure
            // here reaches the caller of FreeResource.
            CPDBookmark_Delete(m_obj);
        }

		/// <summary>
		/// Adds the specified child bookmark to the bookmark hierarchy at the first
		/// child level (directly under this bookmark).
		/// </summary>
		/// <param name="child">The child bookmark.</param>
		public void AddChild(ImGearPDFBookmark child)
		{
			try 
			{
                // child must not be null. child.m_obj is read before the native call, and that
                // failure goes to HandleException.
                CPDBookmark_AddChild(m_obj, child.m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Creates a new child bookmark with the specified title and returns it to the
		/// user.
		/// </summary>
		/// <param name="text">The title of the new child bookmark.</param>
		/// <returns>The created Bookmark.</returns>
		public ImGearPDFBookmark AddNewChild(string text)
		{
			ImGearPDFBookmark childBookmark = null;
			try 
			{
                // The entry is created on the native side with the given title before it is
                // wrapped. The handle is wrapped as returned.
                childBookmark = new ImGearPDFBookmark(CPDBookmark_AddNewChild(m_obj, text));
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return childBookmark;
		}

		/// <summary>
		/// Creates a sibling child bookmark with the specified title and returns it to
		/// the user.
		/// </summary>
		/// <param name="text">The title of the sibling child bookmark.</param>
		/// <returns>The created Bookmark.</returns>
		public ImGearPDFBookmark AddNewSibling(string text)
		{
			ImGearPDFBookmark siblingBookmark = null;
			try 
			{
                siblingBookmark = new ImGearPDFBookmark(CPDBookmark_AddNewSibling(m_obj, text));
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return siblingBookmark;
		}

		/// <summary>
		/// Adds the specified bookmark to the bookmark hierarchy at this bookmark's
		/// level directly after this bookmark.
		/// </summary>
		/// <param name="bookmark">The new bookmark.</param>
		public void AddNext(ImGearPDFBookmark bookmark)
		{
			try 
			{
                // bookmark must not be null. Its handle is read before the native call, as in
                // AddChild and AddPrev.
                CPDBookmark_AddNext(m_obj, bookmark.m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Adds the specified bookmark to the bookmark hierarchy at this bookmark's
		/// level directly before this bookmark.
		/// </summary>
		/// <param name="bookmark">The new bookmark.</param>
		public void AddPrev(ImGearPDFBookmark bookmark)
		{
			try 
			{
                CPDBookmark_AddPrev(m_obj, bookmark.m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}
		
		/// <summary>
		/// Adds the specified subtree of bookmarks to this bookmark as a child. 
		/// When finished, the bookmarks under the given title in the specified
		/// subtree will be children of this bookmark.
		/// </summary>
		/// <param name="subtree">The root bookmark of the subtree to add as a child
		/// to this bookmark.</param>
		/// <param name="sourceTitle">The title of the bookmark whose children in the
		/// adding subtree are the subject of the add operation. This allows the caller
		/// to skip past nodes that are of no interest to her.</param>
		public void AddSubtree(ImGearPDFBookmark subtree, string sourceTitle)
		{
			try 
			{
                CPDBookmark_AddSubtree(m_obj, subtree.m_obj, sourceTitle);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Removes this bookmark and its children from the bookmark tree.
		/// </summary>
		public void Remove()
		{
			try 
			{
                CPDBookmark_Remove(m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Gets the action bound to this bookmark.
		/// </summary>
		/// <returns>The action.</returns>
		public ImGearPDFAction GetAction()
		{
			ImGearPDFAction action = null;
			try 
			{
				// A zero handle means no action is bound. The method then returns null instead of
				// a wrapper over zero.
				IntPtr pAction = CPDBookmark_GetAction(m_obj);
                if (pAction != IntPtr.Zero)
                {
                    action = new ImGearPDFAction(pAction);
                }
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return action;
		}

		/// <summary>
		/// Gets the text color of the bookmark. The color can be grayscale, RGB
		/// or CMYK.
		/// </summary>
		/// <returns>The color.</returns>
		public ImageGear.Core.ImGearPixel GetColor()
		{
			ImageGear.Core.ImGearPixel color = null;
			try 
			{
				PDColor cColor = new PDColor();
				// cColor is filled in place ([In, Out]). The call returns false when the entry has
				// no colour. In that case, and for any colour type other than gray, RGB or CMYK,
				// the method returns null.
				bool retVal = CPDBookmark_GetColor(m_obj, cColor);
				if( retVal)
				{
					switch( cColor.ColorType )
					{
						case COLORTYPE.GRAY :
						{
							// The channel count follows the colour type (1 gray, 3 RGB, 4 CMYK) at
							// 8 bits per channel. Components are copied by index in the same
							// order.
							color = new ImageGear.Core.ImGearPixel( 1, 8 );
							color[0] = cColor.color[0];
							break;
						}
						case COLORTYPE.RGB :
						{
							color = new ImageGear.Core.ImGearPixel( 3, 8 );
							color[0] = cColor.color[0];
							color[1] = cColor.color[1];
							color[2] = cColor.color[2];
							break;
						}
						case COLORTYPE.CMYK :
						{
							color = new ImageGear.Core.ImGearPixel( 4, 8 );
							color[0] = cColor.color[0];
							color[1] = cColor.color[1];
							color[2] = cColor.color[2];
							color[3] = cColor.color[3];
							break;
						}
					}
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}

			return color;
		}

		/// <summary>
		/// Sets the color of the text in the bookmark.
		/// </summary>
		/// <param name="color">The new color.</param>
		public void SetColor(ImageGear.Core.ImGearPixel color)
		{
			try 
			{
				PDColor rgb = new PDColor();
				// Only 1, 3 and 4 channel pixels are copied. Any other count sends the PDColor as
				// newly constructed.
				switch (color.ChannelCount)
				{
					case 1:
						rgb.ColorType = COLORTYPE.GRAY;
						rgb.color[0] = color[0];
						break;
					case 3:
						rgb.ColorType = COLORTYPE.RGB;
						rgb.color[0] = color[0];
						rgb.color[1] = color[1];
						rgb.color[2] = color[2];
						break;
					case 4:
						rgb.ColorType = COLORTYPE.CMYK;
						rgb.color[0] = color[0];
						rgb.color[1] = color[1];
						rgb.color[2] = color[2];
						rgb.color[3] = color[3];
						break;
				}
                CPDBookmark_SetColor(m_obj, rgb);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Find the first bookmark that matches the specified title, starting at this
		/// bookmark and proceeding in depth-first order.
		/// </summary>
		/// <param name="title">The title to search for.</param>
		/// <param name="maxDepth">the maximum depth to search.</param>
		/// <returns>The corresponding bookmark, or null if the title was not found.</returns>
		public ImGearPDFBookmark FindTitle(string title, int maxDepth)
		{
			ImGearPDFBookmark bookmark = null;
            try
            {
                // A zero handle from the native search means no match. The wrapper is built first
                // and dropped below, so the caller receives null. title must not be null, because
                // title.Length supplies the length argument.
                bookmark = new
                    ImGearPDFBookmark(CPDBookmark_GetByTitle(m_obj, title, title.Length, maxDepth));
                if ( bookmark.m_obj == (IntPtr)0)
                {
                    bookmark = null;
                }
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return bookmark;
		}

		/// <summary>
		/// Returns the first child bookmark of this bookmark. 
		/// </summary>
		/// <returns>The child bookmark, or null.</returns>
		public ImGearPDFBookmark GetFirstChild()
		{
			ImGearPDFBookmark PDFBookmark = null;
			try 
			{
				IntPtr pBookmark = CPDBookmark_GetFirstChild(m_obj);
                // Zero means no child. GetLastChild, GetNext, GetParent and GetPrev follow the
                // same null-on-zero rule, so a tree walk ends when a call returns null.
                if (pBookmark != IntPtr.Zero)
                {
                    PDFBookmark = new ImGearPDFBookmark(pBookmark);
                }
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return PDFBookmark;
		}

		/// <summary>
		/// Returns the last child bookmark of this bookmark, or null if this bookmark
		/// has no children.
		/// </summary>
		/// <returns>The child bookmark, or null.</returns>
		public ImGearPDFBookmark GetLastChild()
		{
			ImGearPDFBookmark PDFBookmark = null;
			try 
			{
				IntPtr pBookmark = CPDBookmark_GetLastChild(m_obj);
				if( pBookmark != IntPtr.Zero )
				{
					PDFBookmark = new ImGearPDFBookmark(pBookmark);
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return PDFBookmark;
		}

		/// <summary>
		/// Returns next bookmark at this bookmark's level.
		/// </summary>
        /// <returns>The bookmark, or null if this bookmark has no next sibling.</returns>
		public ImGearPDFBookmark GetNext()
		{
			ImGearPDFBookmark PDFBookmark = null;
			try 
			{
				IntPtr pBookmark = CPDBookmark_GetNext(m_obj);
				if( pBookmark != IntPtr.Zero )
				{
					PDFBookmark = new ImGearPDFBookmark(pBookmark);
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return PDFBookmark;
		}

		/// <summary>
		/// Returns the parent of this bookmark, or null if this bookmark is the root
		/// of the bookmark tree.
		/// </summary>
		/// <returns>The bookmark, or null if this bookmark is the root.</returns>
		public ImGearPDFBookmark GetParent()
		{
			ImGearPDFBookmark PDFBookmark = null;
			try 
			{
				IntPtr pBookmark = CPDBookmark_GetParent(m_obj);
				if( pBookmark != IntPtr.Zero )
				{
					PDFBookmark = new ImGearPDFBookmark(pBookmark);
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return PDFBookmark;
		}

		/// <summary>
		/// Return previous bookmark at this bookmark's level.
		/// </summary>
        /// <returns>The bookmark, or null if this bookmark has no previous sibiling.</returns>
		public ImGearPDFBookmark GetPrev()
		{
			ImGearPDFBookmark PDFBookmark = null;
			try 
			{
				IntPtr pBookmark = CPDBookmark_GetPrev(m_obj);
				if( pBookmark != IntPtr.Zero )
				{
					PDFBookmark = new ImGearPDFBookmark(pBookmark);
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return PDFBookmark;
		}

		/// <summary>
		/// Removes any action in this bookmark.
		/// </summary>
		public void RemoveAction()
		{
			try 
			{
                CPDBookmark_RemoveAction(m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Sets the action held within this bookmark.
		/// </summary>
        /// <param name="action">The new action.</param>
		public void SetAction(ImGearPDFAction action)
		{
			try 
			{
                // action must not be null, because action.m_obj is read before the native call.
                CPDBookmark_SetAction(m_obj, action.m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Unlinks this bookmark from its siblings in the hierarchy, and its children
		/// become children of its parent.
		/// </summary>
		public void Unlink()
		{
			try 
			{
                CPDBookmark_Unlink(m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}
    }
}
