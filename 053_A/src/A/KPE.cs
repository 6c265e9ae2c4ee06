/*
 * Supplies a Canvas underlay for a component. For an IPE whose FB canvas is set, it reuses the
 * last child Canvas whose name begins with a prefix from KRE.B(226) and raises that child's ZIndex
 * to at least 1, or else adds a new Canvas to FB. Any other component gets a detached Canvas. The
 * second constructor also stores the scrollable view and scale settings, exposed through
 * ScrollableView and L, while K returns the underlay.
 */
using ImageGear.Core;
using ImageGear.Display;
using System;
using System.Windows;
using System.Windows.Controls;
namespace A
{
    internal class KPE : ZC
    {
        private Canvas underlay;
        private readonly string namePrefix = KRE.B(226);
        private ImGearDisplayScaleSettings scaleSettings;
        private IImGearScrollableView scrollableView;
        public KPE(IP component)
            : base(component)
        {

            // If the component is an IPE whose FB is null, no canvas is made and K returns null.
            if(component is IPE)
            {
                IPE componentP = component as IPE;
                if (componentP.FB != null)
                {
                    Canvas existing = FindUnderlay(componentP.FB);
                    if (existing != null)
                    {
                        underlay = existing;
                        int x = (int)underlay.GetValue(Canvas.ZIndexProperty);
                        // Canvas.ZIndex defaults to 0, so lifting it to 1 draws the underlay above
                        // siblings still at 0.
                        if (x <= 0)
                        {
                            underlay.SetValue(Canvas.ZIndexProperty, 1);
                        }
                        return;
                    }
                    else
                    {
                        underlay = new Canvas();
                        // The name is the prefix plus a GUID formatted by KRE.B(241), and it is
                        // what FindUnderlay matches on later. It is set only when FB.Name is
                        // non-null.
                        if (componentP.FB.Name != null)
                        {
                            Guid guid = Guid.NewGuid();
                            underlay.Name = namePrefix + guid.ToString(KRE.B(241));
                        }
                        componentP.FB.Children.Add(underlay);
                        return; // we added the prefixed underlay
                    }
                }
            }
            else
            {
                underlay = new Canvas();
            }
        }
        public KPE(IP component, IImGearScrollableView view, ImGearDisplayScaleSettings scaleSettings) : this(component)
        {
            ScrollableView = view;
            L = scaleSettings;
        }
        public Canvas K
        {
            get { return underlay; }
        }
        public IImGearScrollableView ScrollableView
        {
            get { return scrollableView; }
            set { scrollableView = value; }
        }
        public ImGearDisplayScaleSettings L
        {
            get { return scaleSettings; }
            set { scaleSettings = value; }
        }
        private Canvas FindUnderlay(Canvas canvas)
        {
            Canvas result = null;
            foreach (UIElement o in canvas.Children)
            {
                if (o is Canvas)
                {
                    string name = ((Canvas)o).Name;
                    // A match must be longer than the prefix and begin with it. Later matches
                    // overwrite earlier ones, so the last such child wins.
                    if (name != null && name.Length > namePrefix.Length && name.Substring(0, namePrefix.Length) == namePrefix)
                    {
                        result = o as Canvas;
                    }
                }
            }

            return result;
        }
    }
}
