/*
 * Describes one context menu entry: its kind, label, icon, click handler, nested sub-items and
 * shortcut label, all fixed once built except Enabled. The convenience constructors chain into the
 * full one and produce Normal items, while the single-argument one is reserved for separators.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WinControls.Controls
{
    public class ContextMenuItem
    {
        public ContextMenuItemType Type { get; private set; }
        public string? Text { get; private set; }
        public EventHandler? Handler { get; private set; }
        public List<ContextMenuItem>? SubItems { get; private set; }
        public Image? Icon { get; private set; }
        public string? ShortcutText { get; private set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Enabled starts true; subItems is stored as the same list instance, so later edits to
        /// that list show up in the item.
        /// </summary>
        public ContextMenuItem(ContextMenuItemType type, string? text, Image? icon, EventHandler? handler, List<ContextMenuItem>? subItems, string? shortcutText)
        {
            Type = type;
            Text = text;
            Handler = handler;
            SubItems = subItems;
            Icon = icon;
            ShortcutText = shortcutText;
            Enabled = true;
        }

        public ContextMenuItem(string text, Image icon, EventHandler handler)
            : this(ContextMenuItemType.Normal, text, icon, handler, null, null)
        {
        }

        public ContextMenuItem(string text, EventHandler handler)
            : this(ContextMenuItemType.Normal, text, null, handler, null, null)
        {
        }

        public ContextMenuItem(string text, EventHandler handler, string shortcutText)
            : this(ContextMenuItemType.Normal, text, null, handler, null, shortcutText)
        {
        }

        public ContextMenuItem(ContextMenuItemType type)
            : this(type, null, null, null, null, null)
        {
            // The chained constructor has already run when this check throws, so any non-separator
            // type ends in an ApplicationException instead of an item.
            if(type != ContextMenuItemType.Separator)
            {
                throw new ApplicationException("Wrong ContextMenuItemType. Only Separator could be used in this constructor");
            }
        }
    }
}
