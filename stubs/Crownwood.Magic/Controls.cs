// Stand-in for Crownwood.Magic's tab control, which no registry serves: the tab control of
// System.Windows.Forms with only the members ChatClient uses. Style settings and colours are
// kept and not drawn.
using System;
using System.Drawing;

namespace Crownwood.Magic.Controls
{
    /// <summary>
    /// A page whose Title is shown on its tab.
    /// </summary>
    public class TabPage : System.Windows.Forms.TabPage
    {
        public Icon Icon;
        public bool Selected;

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    public class TabControl : System.Windows.Forms.TabControl
    {
        public enum VisualAppearance { MultiDocument, MultiForm, MultiBox }
        public enum HideTabsModes { Nothing, HideAlways, ShowAlways, HideUsingLogic, HideWithoutMouse }

        public new VisualAppearance Appearance;
        public HideTabsModes HideTabsMode;
        public Color ButtonActiveColor, ButtonInactiveColor, TextColor, TextInactiveColor;
        public event EventHandler SelectionChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }
    }
}
