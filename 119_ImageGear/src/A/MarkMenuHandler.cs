/*
 * Base class for the per-mark menu handlers. BuildMenuObject copies a template menu tree through
 * the owner and lets the virtual UpdateMenuItemState mark each copied item. Cut, copy, paste,
 * delete and the ordering commands run against owner.MF.ARTPage using GetMark(), which subclasses
 * override to return their typed mark. The property setters do nothing here, so a command that
 * does not fit the current mark type has no effect.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using System.Windows.Controls;

namespace A {
	internal class MarkMenuHandler {
		protected LEF owner;

		/// <summary>
		/// Stays null when the owner-only constructor is used; subclasses keep their own typed
		/// field instead.
		/// </summary>
		private ImGearARTMark mark;

		public MarkMenuHandler(LEF owner) {
			this.owner = owner;
			this.mark = null;
		}

		public MarkMenuHandler(LEF owner, ImGearARTMark mark) {
			this.owner = owner;
			this.mark = mark;
		}

		public virtual ImGearARTMark GetMark() {
			return this.mark;
		}

		protected object CopyMenuObject(object source) {
			return this.owner.QF(source);
		}

		protected void PrepareMenuItem(ref MenuItem menuItem) {
			this.owner.PF(ref menuItem);
		}

		/// <summary>
		/// Recurses depth first: each copied MenuItem is updated before its children are copied and
		/// appended. Children that are neither MenuItem nor Separator are dropped. A source that is
		/// neither gives a new MenuItem whose header is JGF.B(1609).
		/// </summary>
		public object BuildMenuObject(object source) {
			if (source is MenuItem) {
				MenuItem menuItem = (MenuItem)this.CopyMenuObject(source);
				this.UpdateMenuItemState(ref menuItem);
				foreach (object current in ((System.Collections.IEnumerable)((MenuItem)source).Items)) {
					if (current is MenuItem) {
						object value = this.BuildMenuObject(current);
						menuItem.Items.Add(value);
					}
					else {
						if (current is Separator) {
							menuItem.Items.Add(this.CopyMenuObject(current));
						}
					}
				}
				return menuItem;
			}
			if (source is Separator) {
				return this.CopyMenuObject(source);
			}
			return new MenuItem {
				Header = JGF.B(1609)
			};
		}
		public virtual void Cut() {
			if (this.GetMark() == null) {
				return;
			}
			ImGearARTPage imGearARTPage = (ImGearARTPage)this.owner.MF.ARTPage;
			this.owner.OF();
			imGearARTPage.MarkCut(this.GetMark());
			// Cut, Paste and Delete pass false to JF, while the ordering commands and the subclass
			// setters pass true.
			this.owner.JF(false);
		}
		public virtual void Copy() {
			ImGearARTPage imGearARTPage = (ImGearARTPage)this.owner.MF.ARTPage;
			this.owner.OF();
			imGearARTPage.MarkCopy(this.GetMark());
		}
		public virtual void Paste() {
			ImGearARTPage imGearARTPage = (ImGearARTPage)this.owner.MF.ARTPage;
			imGearARTPage.PasteMarks();
			this.owner.JF(false);
		}
		public virtual void Delete() {
			ImGearARTPage imGearARTPage = (ImGearARTPage)this.owner.MF.ARTPage;
			imGearARTPage.MarkRemove(this.GetMark());
			this.owner.JF(false);
		}
		public virtual void BringToFront() {
			ImGearARTPage imGearARTPage = (ImGearARTPage)this.owner.MF.ARTPage;
			imGearARTPage.MarkBringToFront(this.GetMark());
			this.owner.JF(true);
		}
		public virtual void SendToBack() {
			ImGearARTPage imGearARTPage = (ImGearARTPage)this.owner.MF.ARTPage;
			imGearARTPage.MarkSendToBack(this.GetMark());
			this.owner.JF(true);
		}
		/// <summary>
		/// Subclasses reach this only for commands they do not handle themselves.
		/// </summary>
		protected virtual void UpdateMenuItemState(ref MenuItem menuItem) {
			this.owner.RF(ref menuItem);
		}
		public virtual void SetWidth(int width) {
		}
		public virtual void SetStartHeadType(ImGearARTLineHeadType headType) {
		}
		public virtual void SetEndHeadType(ImGearARTLineHeadType headType) {
		}
		public virtual void SetPenStyle(ImGearARTPenStyle style) {
		}
		public virtual void SetNumericOption(int value) {
		}
		public virtual void SetOrientation(ImGearOrientationModes orientation) {
		}
		public virtual void SetFitMode(ImGearFitModes fitMode) {
		}
		public virtual void SetToggleOption(bool value) {
		}
		public virtual void SetSecondNumericOption(int value) {
		}
		public virtual void SetThirdNumericOption(int value) {
		}
		public virtual void SetSecondToggleOption(bool value) {
		}
		public virtual void SetPinAlignment(ImGearARTPinAlignment alignment) {
		}
	}
}
