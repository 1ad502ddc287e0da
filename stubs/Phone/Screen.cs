// Part of the phone stand-in: draws the page in front as text, one element a line, and finds
// the elements that a command names by their x:Name or their text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JalbeNex.app;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace Phone
{
    /// <summary>
    /// Draws the page in front as lines of text and keeps, in drawing order, the targets that
    /// commands can name and the numbered list rows. The constructor goes down through container
    /// pages to the current page. On the way it gathers their toolbar items and makes each tab a
    /// target whose action selects it, then it walks the content tree. Inside a list row, Add
    /// collects values in the row field, so a row's elements print on one line, numbered from 1.
    /// Tap, TapRow and RowCheckBox look up targets and rows later and throw RefusedException when
    /// nothing matches or the target cannot act.
    /// </summary>
    class Screen
    {
        readonly StringBuilder text = new StringBuilder();
        readonly List<(string Name, string Text, object Thing)> targets = new List<(string, string, object)>();
        readonly List<(ListView List, int Group, int Index, Cell Cell)> rows = new List<(ListView, int, int, Cell)>();
        List<string> row;

        public string Text => text.ToString();

        public Screen(Page front)
        {
            text.AppendLine("--------");
            var toolbar = new List<ToolbarItem>();
            Page page = front;
            while (page is IPageContainer<Page> container)
            {
                toolbar.AddRange(page.ToolbarItems);
                if (page is TabbedPage tabs)
                {
                    text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
                    targets.AddRange(tabs.Children.Select(c => ((string)null, c.Title, (object)(Action)(() => tabs.CurrentPage = c))));
                }
                page = container.CurrentPage;
            }
            toolbar.AddRange(page.ToolbarItems);
            text.AppendLine((front is PopupPage ? "popup " : "page ") + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title));
            if (toolbar.Count > 0)
                text.AppendLine("toolbar: " + string.Join(" | ", toolbar.Select(t => "[" + t.Text + "]")));
            targets.AddRange(toolbar.Select(t => ((string)null, t.Text, (object)t)));
            if (page is ContentPage content)
                Walk(content.Content, 1);
            text.AppendLine("--------");
        }

        void Walk(Element element, int depth)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            string name = element.StyleId;
            bool taps = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            switch (element)
            {
                case Label label:
                    Add(depth, "label", name, Quote(label.Text) + (label.TextDecorations.HasFlag(TextDecorations.Strikethrough) ? " (struck through)" : "") + (taps ? " (tap)" : ""), label, label.Text);
                    break;
                case Button button:
                    Add(depth, "button", name, Quote(button.Text) + (button.IsEnabled ? "" : " (disabled)"), button, button.Text);
                    break;
                case Entry entry:
                    Add(depth, "entry", name, Quote(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text) + " placeholder " + Quote(entry.Placeholder), entry, null);
                    break;
                case Editor editor:
                    Add(depth, "editor", name, Quote(editor.Text) + " placeholder " + Quote(editor.Placeholder), editor, null);
                    break;
                case Picker picker:
                    Add(depth, "picker", name, Quote(picker.Title) + ": " + string.Join(" | ", picker.Items.Select((item, i) => (i + 1) + " " + item))
                        + (picker.SelectedIndex >= 0 ? "; picked " + (picker.SelectedIndex + 1) : ""), picker, null);
                    break;
                case Switch toggle:
                    Add(depth, "switch", name, toggle.IsToggled ? "on" : "off", toggle, null);
                    break;
                case CheckBox box:
                    Add(depth, "checkbox", name, box.IsChecked ? "[x]" : "[ ]", box, null);
                    break;
                // Only an image that takes a tap, or one inside a list row, is drawn here, while a
                // phone shows every visible image.
                case Image image when taps || row != null:
                    Add(depth, "image", name, (image.Source as FileImageSource)?.File + (taps ? " (tap)" + (image.IsEnabled ? "" : " (disabled)") : ""), image, null);
                    break;
                case ListView list:
                    List(list, depth);
                    break;
                // Each pin prints as its own line under the map's name, so a map with no pins
                // draws nothing, where a phone would still show the map.
                case Map map:
                    foreach (var pin in map.Pins)
                        Add(depth, "map pin", name, Quote(pin.Label) + ", " + pin.Address + " at " + pin.Position.Latitude + ", " + pin.Position.Longitude, map, null);
                    break;
                case CustomWebView pdf:
                    Add(depth, "web view", name, pdf.Uri, pdf, null);
                    break;
                case WebView web:
                    Add(depth, "web view", name, web.Source is HtmlWebViewSource html
                        ? "html with script " + string.Join(", ", Regex.Matches(html.Html, @"https?://[^'""\s]+").Select(m => m.Value))
                        : (web.Source as UrlWebViewSource)?.Url, web, null);
                    break;
                default:
                    if (element is Frame frame && frame.BackgroundColor != Color.Default)
                        Add(depth, "frame", name, "colour " + frame.BackgroundColor.ToHex(), frame, null);
                    var children = ((IElementController)element).LogicalChildren.AsEnumerable();
                    if (element is Grid)
                        children = children.OrderBy(c => Grid.GetRow((BindableObject)c)).ThenBy(c => Grid.GetColumn((BindableObject)c));
                    foreach (var child in children.ToList())
                        Walk(child, depth + 1);
                    break;
            }
        }

        void List(ListView list, int depth)
        {
            Add(depth, "list", list.StyleId, "", list, null);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int g = 0; g < items.Count; g++)
            {
                if (!list.IsGroupingEnabled)
                {
                    Row(list, -1, g, items[g], depth + 1);
                    continue;
                }
                var group = items.GetGroup(g);
                text.AppendLine(new string(' ', 2 * depth + 2) + "group " + (group.HeaderContent is ViewCell header ? CellText(header, depth) : Quote(group.Name)));
                for (int i = 0; i < group.Count; i++)
                    Row(list, g, i, group[i], depth + 2);
            }
            if (list.Footer is View footer)
                Walk(footer, depth + 1);
        }

        void Row(ListView list, int group, int index, Cell cell, int depth)
        {
            rows.Add((list, group, index, cell));
            text.AppendLine(new string(' ', 2 * depth) + rows.Count + ". " + CellText((ViewCell)cell, depth));
        }

        /// <summary>
        /// A cell's elements on one line, as its template binds them.
        /// </summary>
        string CellText(ViewCell cell, int depth)
        {
            row = new List<string>();
            Walk(cell.View, depth);
            string line = string.Join(" ", row);
            row = null;
            return line;
        }

        void Add(int depth, string kind, string name, string value, object thing, string label)
        {
            if (row != null)
            {
                row.Add(value);
                return;
            }
            text.AppendLine(new string(' ', 2 * depth) + kind + (name == null ? "" : " " + name) + (value == "" ? "" : ": " + value));
            targets.Add((name, label, thing));
        }

        static string Quote(string value) => "\"" + value?.Replace("\n", "\\n") + "\"";

        /// <summary>
        /// The element named so, else the one with that text; the first such on the screen.
        /// </summary>
        object Target(string target)
        {
            return targets.FirstOrDefault(t => t.Name == target).Thing
                ?? targets.FirstOrDefault(t => t.Text == target).Thing
                ?? throw new RefusedException("nothing on the screen is called " + target);
        }

        public T Find<T>(string target) where T : class
        {
            return Target(target) as T ?? throw new RefusedException(target + " is not a " + typeof(T).Name);
        }

        public void Tap(string target)
        {
            switch (Target(target))
            {
                case Action selectTab:
                    selectTab();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Button button when button.IsEnabled:
                    button.SendClicked();
                    break;
                case View view when view.IsEnabled && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        gesture.SendTapped(view);
                    break;
                default:
                    throw new RefusedException(target + " takes no tap now");
            }
        }

        (ListView List, int Group, int Index, Cell Cell) Row(int number)
        {
            return number >= 1 && number <= rows.Count ? rows[number - 1] : throw new RefusedException("there is no row " + number);
        }

        public void TapRow(int number)
        {
            var (list, group, index, cell) = Row(number);
            if (group < 0)
                list.NotifyRowTapped(index, cell);
            else
                list.NotifyRowTapped(group, index, cell);
        }

        public CheckBox RowCheckBox(int number)
        {
            var box = ((ViewCell)Row(number).Cell).View.LogicalChildren.SelectMany(Descendants).OfType<CheckBox>().FirstOrDefault(c => c.IsVisible);
            return box ?? throw new RefusedException("row " + number + " has no checkbox");
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            return new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
        }
    }
}
