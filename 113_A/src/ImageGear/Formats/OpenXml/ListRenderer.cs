using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.OpenXml
{
	/// <summary>
	/// Maintains list styles.
	/// </summary>
	internal class ListRenderer
	{
		#region members

		/// <summary>
		/// Gets item of list.
		/// </summary>
		private class ListItems
		{
			private ListItem root;

			#region constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="ListRenderer.ListItems"/> class.
			/// </summary>
			public ListItems()
			{
			}

			#endregion

			#region properties

			/// <summary>
			/// Gets or sets item of list.
			/// </summary>
			public ListItem Root
			{
				get
				{
					return this.root;
				}
				set
				{
					this.root = value;
				}
			}

			#endregion
		}

		/// <summary>
		/// <see cref="ListNumberingRenderer"/> instance.
		/// </summary>
		private ListNumberingRenderer numbering = new ListNumberingRenderer();

		/// <summary>
		/// Storage of <see cref="ListItems"/>.
		/// </summary>
		private Dictionary<int, List<ListItems>> items = new Dictionary<int, List<ListItems>>();

		/// <summary>
		/// Current item.
		/// </summary>
		private ListItem listItem;

		/// <summary>
		/// Current level.
		/// </summary>
		private int currentLevel = -1;

		/// <summary>
		/// Current style.
		/// </summary>
		private int currentStyle = -1;
		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ListRenderer"/> class.
		/// </summary>
		public ListRenderer()
		{
		}

		#endregion

		#region methods

		//*!CreateM::ListRenderer.Clear
		/// <summary>
		/// Reset renderer to default.
		/// </summary>
		public void Clear()
		{
			this.items.Clear();
			this.numbering.Clear();

			this.currentStyle = -1;
		}

		//*!CreateM::ListRenderer.Restart(Boolean)
		/// <summary>
		/// Restarts list.
		/// </summary>
		/// <param name="force">Flag which indicates to force restart.</param>
		public void Restart(bool force)
		{
			if (force)
			{
				// A forced restart drops all stored list roots and counters, so numbering starts
				// over for every numbering style.
				this.items.Clear();
				this.numbering.Clear();
				this.currentStyle = -1;
			}
			// Leaving the list only forgets the current item and level; stored roots stay, so a
			// later paragraph of the same style can continue numbering.
			if (this.currentLevel != -1)
			{
				this.currentLevel = -1;
				this.listItem = null;
			}
		}

		//*!CreateM::ListRenderer.Add(Paragraph,DocumentStyle,Document)
		/// <summary>
		/// Construct numbering in the runs
		/// </summary>
		/// <param name="paragraph"><see cref="Paragraph"/> instance.</param>
		/// <param name="params"><see cref="DocumentStyle"/> for the specified paragraph.</param>
		/// <param name="renderer"><see cref="Document"/> to construct.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		public void Add(Paragraph paragraph, DocumentStyle @params, Document renderer)
		{
			@params.ClearFormatting(null);
			// A paragraph whose parameters share its own style id goes through the counter-based
			// numbering, not the item tree.
			if (@params.Id != null && paragraph.Style.Id != null)
			{
				if (@params.Id == paragraph.Style.Id)
				{
					this.Restart(false);
					this.numbering.Add(paragraph, @params, renderer);
					return;
				}
			}

			Level level = @params.NumberingStyle.CurrentLevel;
			if (level == null)
				return;

			DocumentStyle style = paragraph.Style;
			if (renderer.Defaults.NumberingStyleId != null)
				style = DocumentStyle.Copy(style, renderer.FindStyle(renderer.Defaults.NumberingStyleId), renderer);

			// List roots are kept per numbering style id, with one slot per level index.
			if (!this.items.ContainsKey(paragraph.Style.NumberingStyle.StyleId))
				this.items.Add(paragraph.Style.NumberingStyle.StyleId, new List<ListItems>());

			List<ListItems> list = this.items[paragraph.Style.NumberingStyle.StyleId];
			while (@params.NumberingStyle.CurrentLevelIndex >= list.Count)
			{
				list.Add(new ListItems());
			}

			style = DocumentStyle.Copy(style, @params, renderer);
			// First paragraph since a restart always opens a new item.
			if (this.currentLevel == -1)
			{
				this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
				this.AddItem(style, paragraph, list, renderer);
				return;
			}
			else if (style.NumberingStyle.CurrentLevelIndex == this.currentLevel)
			{
				// Same level, different numbering style: a new item starts instead of joining the
				// current one.
				if (this.currentStyle != style.NumberingStyle.StyleId)
				{
					this.AddItem(style, paragraph, list, renderer);
					return;
				}
				// Same level and style: the paragraph joins the current item.
				ListToLines.Update(this.listItem, paragraph, renderer);
			}
			else if (style.NumberingStyle.CurrentLevelIndex > this.currentLevel)
			{
				if (this.currentStyle != style.NumberingStyle.StyleId)
				{
					this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
					this.AddItem(style, paragraph, list, renderer);
					return;
				}
				else if (style.NumberingStyle.CurrentLevelIndex != this.currentLevel + 1)
				{
					this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
					this.AddItem(style, paragraph, list, renderer);
					return;
				}

				this.currentLevel = style.NumberingStyle.CurrentLevelIndex;

				// The nested item takes the current item as its parent.
				ListItem newListItem = new ListItem(this.currentLevel, this.listItem);
				newListItem.Style = style;
				if (list[this.currentLevel].Root != null)
				{
					if (list[this.currentLevel].Root.MainStyle.Style == newListItem.MainStyle.Style)
					{
						if (level.LevelRestart != null)
						{
							if (level.LevelRestart.Val != null)
							{
								// A restart value of 0 means this level keeps counting on from the
								// previous root instead of starting again.
								if (level.LevelRestart.Val.Value == 0)
								{
									newListItem.StartIndex = list[this.currentLevel].Root.Index + 1;
									newListItem.Next = list[this.currentLevel].Root;
								}
							}
						}
					}
				}

				list[this.currentLevel].Root = newListItem;
				ListToLines.Update(newListItem, paragraph, renderer);
				this.listItem = newListItem;
			}
			else
			{
				// Returning to the first level always opens a new item.
				if (style.NumberingStyle.CurrentLevelIndex == style.NumberingStyle.FirstLevelIndex)
				{
					this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
					this.AddItem(style, paragraph, list, renderer);
					return;
				}

				// Only a step of exactly one level shallower returns to the parent item; larger
				// jumps open a new item.
				if (style.NumberingStyle.CurrentLevelIndex != this.currentLevel - 1)
				{
					this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
					this.AddItem(style, paragraph, list, renderer);
					return;
				}

				if (this.currentStyle != style.NumberingStyle.StyleId)
				{
					this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
					this.AddItem(style, paragraph, list, renderer);
					return;
				}

				// With no parent root to return to, the paragraph is left unlisted.
				if (this.listItem.ParentItem == null || this.listItem.ParentItem.Root == null)
					return;

				this.currentLevel = style.NumberingStyle.CurrentLevelIndex;
				this.listItem = this.listItem.ParentItem.Root;
				ListToLines.Update(this.listItem, paragraph, renderer);
			}
		}

		//*!CreateM::ListRenderer.AddItem(DocumentStyle,Paragraph,List<ListItems>,Document)
		/// <summary>
		/// Add item to storage.
		/// </summary>
		/// <param name="params"><see cref="DocumentStyle"/> instance for add.</param>
		/// <param name="paragraph"><see cref="Paragraph"/> to add.</param>
		/// <param name="item">Root item.</param>
		/// <param name="renderer"><see cref="Document"/>  to used.</param>
		private void AddItem(DocumentStyle @params, Paragraph paragraph, List<ListItems> item, Document renderer)
		{
			if (this.currentStyle != -1)
			{
				// When the numbering style changes at a level other than the first, the stored
				// root there is dropped so numbering does not continue from the old list.
				if (this.currentStyle != @params.NumberingStyle.StyleId)
				{
					if (@params.NumberingStyle.CurrentLevelIndex != @params.NumberingStyle.FirstLevelIndex)
					{
						item[this.currentLevel].Root = null;
					}
				}
			}

			this.currentStyle = @params.NumberingStyle.StyleId;

			this.listItem = new ListItem(this.currentLevel, null);
			this.listItem.Style = @params;

			if (item[this.currentLevel].Root != null)
			{
				// A root with the same main style is continued: the new item starts one past its
				// index and links back to it.
				if (item[this.currentLevel].Root.MainStyle.Style == this.listItem.MainStyle.Style)
				{
					this.listItem.StartIndex = item[this.currentLevel].Root.Index + 1;
					this.listItem.Next = item[this.currentLevel].Root;
				}
			}

			item[this.currentLevel].Root = this.listItem;
			ListToLines.Update(this.listItem, paragraph, renderer);
		}
		#endregion
	}
}
