using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
    /// <summary>
    /// MarkMenuHandler under the short names its per-mark handlers (XFF, YFF, ...) override and
    /// call: each short member is the handler's step of the same place.
    /// </summary>
    internal class SFF : MarkMenuHandler
    {
        public SFF(LEF owner)
            : base(owner)
        {
        }

        protected LEF A
        {
            get { return owner; }
        }

        public virtual ImGearARTMark D()
        {
            return base.GetMark();
        }

        public override ImGearARTMark GetMark()
        {
            return D();
        }

        protected virtual void K(ref MenuItem item)
        {
            base.UpdateMenuItemState(ref item);
        }

        protected override void UpdateMenuItemState(ref MenuItem menuItem)
        {
            K(ref menuItem);
        }

        protected void Y(ref MenuItem item)
        {
            PrepareMenuItem(ref item);
        }

        public virtual void L(int width) { }
        public virtual void M(ImGearARTLineHeadType headType) { }
        public virtual void N(ImGearARTLineHeadType headType) { }
        public virtual void O(ImGearARTPenStyle style) { }
        public virtual void P(int value) { }
        public virtual void Q(ImGearOrientationModes orientation) { }
        public virtual void R(ImGearFitModes fitMode) { }
        public virtual void S(bool value) { }
        public virtual void T(int value) { }
        public virtual void U(int value) { }
        public virtual void V(bool value) { }
        public virtual void W(ImGearARTPinAlignment alignment) { }

        public override void SetWidth(int width) { L(width); }
        public override void SetStartHeadType(ImGearARTLineHeadType headType) { M(headType); }
        public override void SetEndHeadType(ImGearARTLineHeadType headType) { N(headType); }
        public override void SetPenStyle(ImGearARTPenStyle style) { O(style); }
        public override void SetNumericOption(int value) { P(value); }
        public override void SetOrientation(ImGearOrientationModes orientation) { Q(orientation); }
        public override void SetFitMode(ImGearFitModes fitMode) { R(fitMode); }
        public override void SetToggleOption(bool value) { S(value); }
        public override void SetSecondNumericOption(int value) { T(value); }
        public override void SetThirdNumericOption(int value) { U(value); }
        public override void SetSecondToggleOption(bool value) { V(value); }
        public override void SetPinAlignment(ImGearARTPinAlignment alignment) { W(alignment); }
    }
}
