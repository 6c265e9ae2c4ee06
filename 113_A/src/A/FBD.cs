/*
 * A WPF Setter that also carries a toggle flag, an off flag, a direct-formatting flag and a target
 * type. The F overloads each fix some of these, with unlisted flags set to false. G copies the
 * setter and also clones Value when it implements ICloneable, and ToString renders it as text.
 */
namespace A {
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel.Design;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;
	using System.Linq;
	using System.Security;
	using System.Security.Policy;
	using System.Text;
	using System.Windows;
	using System.Windows.Media.Animation;
	using System.Windows.Media.TextFormatting;

	// http://stackoverflow.com/questions/1655926/implicit-and-explicit-casting-in-wpf
	// http://stackoverflow.com/questions/4463534/use-wpf-color-palette-in-xaml
	// http://www.eggheadcafe.com/articles/20060315.asp

	// http://msdn.microsoft.com/en-us/library/system.windows.media.color.aspx
	// http://www.codeproject.com/Articles/26288/Introduction-to-Attached-Properties-in-WPF
	// http://www.codeproject.com/Articles/12758/Building-Attached-Properties-for-WPF-TextBox
	// http://www.codeproject.com/script/Articles/ListVersions.aspx?aid=26288
	// http://www.wpftutorial.net/DependencyProperties.html
	// http://www.wpftutorial.net/ValueConverters.html

	// http://msdn.microsoft.com/en-us/library/system.windows.documents.setter.aspx
	// http://msdn.microsoft.com/en-us/library/system.windows.dependencypropertychangedeventargs.aspx
	// http://msdn.microsoft.com/en-us/library/9at176s8.aspx
	// http://msdn.microsoft.com/en-us/library/bb613579.aspx
	internal class FBD: Setter, ICloneable {
		/// <summary>
		/// Private, so instances come only from F and G. The target type defaults to the property's
		/// OwnerType, so dp is required.
		/// </summary>
		FBD(bool isToggleProperty, DependencyProperty dp, object value, Type targetType, bool isOff, bool isDirectFormatting)
			: base(dp, value) {
			this.IsToggleProperty = isToggleProperty;
			this.TargetType = targetType ?? dp.OwnerType;
			this.IsOff = isOff;
			this.IsDirectFormatting = isDirectFormatting;
		}

		// ******************************************************************
		public Boolean IsToggleProperty {
			get; private set;
		}
		public Type TargetType {
			get; private set;
		}
		public Boolean IsOff {
			get; private set;
		}
		public Boolean IsDirectFormatting {
			get; private set;
		}

		// ******************************************************************
		public static FBD F(DependencyProperty dp, Object value) {
			// The tg argument, when present, becomes IsToggleProperty; the overloads without it
			// pass false.
			return new FBD(false, dp, value, null, false, false);
		}
		public static FBD F(DependencyProperty dp, Object value, Boolean isOff) {
			return new FBD(false, dp, value, null, isOff, false);
		}
		public static FBD F(bool tg, DependencyProperty dp, Object value, Boolean isOff) {
			return new FBD(tg, dp, value, null, isOff, false);
		}
		public static FBD F(DependencyProperty dp, Object value, Boolean isOff, Boolean isDirectFormatting) {
			return new FBD(false, dp, value, null, isOff, isDirectFormatting);
		}
		public static FBD F(bool tg, DependencyProperty dp, Object value, Boolean isOff, Boolean isDirectFormatting) {
			return new FBD(tg, dp, value, null, isOff, isDirectFormatting);
		}
		public static FBD F<T>(DependencyProperty dp, Object value) where T : RSC {
			// The generic overload sets the target type to T, constrained to RSC, instead of the
			// property's owner.
			return new FBD(false, dp, value, typeof(T), false, false);
		}

		// ******************************************************************
		public FBD G() {
			// The clone is newly built, so its Value can still be replaced with a copy; without
			// that step, a value implementing ICloneable would be shared with the original setter.
			FBD clone = new FBD(this.IsToggleProperty, this.Property, this.Value, this.TargetType, this.IsOff, this.IsDirectFormatting);
			{
				ICloneable tmp = clone.Value as ICloneable;
				if (tmp != null) {
					clone.Value = tmp.Clone();
				}
			}
			return clone;
		}
		Object ICloneable.Clone() {
			return G();
		}

		// ******************************************************************
		/// <returns>format: [tog][target].[property]=[value][not]</returns>
		public override string ToString() {
			// A null Value prints as a fixed text, and the separators and markers come from WFD.B.
			return new StringBuilder()
				.Append(this.IsToggleProperty ? WFD.B(4608) : string.Empty)
				.Append(this.TargetType.Name)
				.Append(WFD.B(4615))
				.Append(this.Property.Name)
				.Append(WFD.B(4618))
				.Append(this.Value != null ? this.Value.ToString() : WFD.B(4621))
				.Append(this.IsOff ? WFD.B(4630) : string.Empty)
				.ToString();
		}
	} // FBD
}
