// Stand-in for Crownwood.Magic's menus, which no registry serves: a plain menu bar on
// System.Windows.Forms with only the members ChatClient uses. Style and animation settings
// are kept and not drawn.
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Common
{
    public enum VisualStyle { IDE, Plain }
    public enum Direction { Vertical, Horizontal }
}

namespace Crownwood.Magic.Collections
{
    public class MenuCommandCollection : System.Collections.CollectionBase
    {
        public Menus.MenuCommand this[int index] { get { return (Menus.MenuCommand)List[index]; } }

        public void Add(Menus.MenuCommand Command) { List.Add(Command); }

        public void AddRange(Menus.MenuCommand[] Commands)
        {
            foreach (Menus.MenuCommand Command in Commands)
                Add(Command);
        }
    }
}

namespace Crownwood.Magic.Menus
{
    public enum Animation { Never, Always, System }

    /// <summary>
    /// One command of a menu: a Text of "-" makes it a separator.
    /// </summary>
    public class MenuCommand
    {
        public string Text = "";
        public string Description = "";
        public Image Image;
        public MenuCommandCollection MenuCommands = new MenuCommandCollection();
        public event EventHandler Click;

        internal ToolStripItem CreateItem()
        {
            if (Text == "-")
                return new ToolStripSeparator();
            ToolStripMenuItem Item = new ToolStripMenuItem(Text, Image, delegate (object sender, EventArgs e)
            {
                if (Click != null)
                    Click(this, e);
            });
            Item.ToolTipText = Description;
            foreach (MenuCommand Command in MenuCommands)
                Item.DropDownItems.Add(Command.CreateItem());
            return Item;
        }
    }

    /// <summary>
    /// A menu bar docked at the top that shows its MenuCommands and their sub-commands.
    /// </summary>
    public class MenuControl : MenuStrip
    {
        public MenuCommandCollection MenuCommands = new MenuCommandCollection();
        public Animation AnimateStyle;
        public int AnimateTime;
        public Direction Direction;
        public VisualStyle Style;
        public Color HighlightBackColor, HighlightTextColor, PlainSelectedTextColor,
                     SelectedBackColor, SelectedTextColor, TextColor;

        public MenuControl()
        {
            Dock = DockStyle.Top;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Items.Clear();
            foreach (MenuCommand Command in MenuCommands)
                Items.Add(Command.CreateItem());
        }
    }
}
