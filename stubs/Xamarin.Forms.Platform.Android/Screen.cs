// Part of the stand-in for Xamarin.Forms' Android platform: the device's screen as text and its typed
// touches (tap, hold, type, back), all run on the device's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        class Line
        {
            public int Depth;
            public string Text;
            public Element View;
            public Action Touch;
            public ListView List;
            public int Row;
            public Cell Cell;
        }

        static readonly object subscriber = new object();
        static readonly List<object> dialogs = new List<object>();
        static readonly ConditionalWeakTable<Button, ButtonRenderer> renderers = new ConditionalWeakTable<Button, ButtonRenderer>();
        static IList<MenuItem> contextActions;
        static VisualElement focused;
        static Page shown;

        public static Application Application { get; private set; }

        internal static void Load(Application application)
        {
            if (Application == null)
            {
                MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => dialogs.Add(a));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => dialogs.Add(a));
            }
            dialogs.Clear();
            contextActions = null;
            Application = application;
        }

        /// <summary>
        /// Runs one typed command (tap TEXT [N], hold TEXT [N], type TEXT, back) on the main thread,
        /// waits until the app is idle and returns the screen.
        /// </summary>
        public static string Run(string command)
        {
            string screen = null;
            Looper.MainLooper.Post(() => Do(command));
            Looper.MainLooper.WaitIdle();
            Looper.MainLooper.Post(() => screen = Show());
            Looper.MainLooper.WaitIdle();
            return screen;
        }

        static void Do(string command)
        {
            command = command.Trim();
            if (command == "")
                return;
            string verb = command.Split(' ')[0];
            string rest = command.Substring(verb.Length).Trim();
            int n = 1;
            int space = rest.LastIndexOf(' ');
            if ((verb == "tap" || verb == "hold") && space > 0 && int.TryParse(rest.Substring(space + 1), out int count))
            {
                n = count;
                rest = rest.Substring(0, space);
            }

            if (verb == "back")
                Back();
            else if (verb == "type")
                focused?.SetValue(focused is Entry ? Entry.TextProperty : Editor.TextProperty, rest);
            else if (verb == "tap" || verb == "hold")
            {
                var line = Lines().Where(l => l.Text.Contains(rest)).Skip(n - 1).FirstOrDefault();
                if (line == null)
                    Console.WriteLine("nothing on the screen shows " + rest);
                else if (verb == "tap")
                    Tap(line);
                else if (line.Cell != null && line.Cell.ContextActions.Count > 0)
                    contextActions = line.Cell.ContextActions;
            }
            else
                Console.WriteLine("unknown command: " + command);
        }

        static void Back()
        {
            var master = Application.MainPage as MasterDetailPage;
            if (dialogs.Count > 0)
                Close(dialogs.Last(), null);
            else if (contextActions != null)
                contextActions = null;
            else if (master != null && master.IsPresented)
                master.IsPresented = false;
            else
                Application.MainPage.SendBackButtonPressed();
        }

        static void Close(object dialog, string button)
        {
            dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
                alert.SetResult(button != null && button == alert.Accept);
            else
                ((ActionSheetArguments)dialog).SetResult(button ?? ((ActionSheetArguments)dialog).Cancel);
        }

        static void Tap(Line line)
        {
            if (line.Touch != null)
            {
                line.Touch();
                return;
            }
            for (Element e = Under(line.View); e != null && !(e is Cell) && !(e is Page); e = e.Parent)
            {
                if (e is Button button)
                {
                    ((IButtonController)button).SendClicked();
                    return;
                }
                if (e is Entry || e is Editor)
                {
                    focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    focused = (VisualElement)e;
                    focused.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    return;
                }
                var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)e);
                    return;
                }
            }
            line.List?.NotifyRowTapped(line.Row, line.Cell);
        }

        /// <summary>
        /// What lies under the finger on a view: the last visible view laid over it in the same
        /// cell of a Grid that holds it, or else the view itself.
        /// </summary>
        static Element Under(Element view)
        {
            Element top = view;
            for (Element e = view; e.Parent is Layout parent; e = parent)
            {
                if (!(parent is Grid))
                    continue;
                var children = ((ILayoutController)parent).Children;
                foreach (var over in children.Skip(children.IndexOf(e) + 1).OfType<View>())
                {
                    if (over.IsVisible && Grid.GetRow(over) == Grid.GetRow(e) && Grid.GetColumn(over) == Grid.GetColumn(e))
                        top = over;
                }
            }
            return top;
        }

        /// <summary>
        /// The page on the screen: the drawer where it is presented, else the current page of the
        /// detail, which appears when it comes on top. Shown pages are enabled, so that their alerts
        /// and action sheets reach the screen.
        /// </summary>
        static Page CurrentPage()
        {
            Page page = Application.MainPage;
            var master = page as MasterDetailPage;
            if (master != null)
            {
                master.IsPlatformEnabled = master.Master.IsPlatformEnabled = true;
                page = master.Detail;
            }
            page.IsPlatformEnabled = true;
            if (page is NavigationPage navigation)
                page = navigation.CurrentPage;
            page.IsPlatformEnabled = true;
            if (page != shown)
            {
                shown?.SendDisappearing();
                shown = page;
                page.SendAppearing();
            }
            return master != null && master.IsPresented ? master.Master : page;
        }

        static List<Line> Lines()
        {
            var lines = new List<Line>();
            if (dialogs.Count > 0)
            {
                var dialog = dialogs.Last();
                var alert = dialog as AlertArguments;
                var sheet = dialog as ActionSheetArguments;
                var texts = alert != null ? new[] { alert.Title, alert.Message } : new[] { sheet.Title };
                var buttons = alert != null ? new[] { alert.Accept, alert.Cancel } : sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel });
                lines.AddRange(texts.Where(t => t != null).Select(t => new Line { Text = t }));
                lines.AddRange(buttons.Where(b => b != null).Select(b => new Line { Text = "[" + b + "]", Touch = () => Close(dialog, b) }));
            }
            else if (contextActions != null)
            {
                var actions = contextActions;
                lines.AddRange(actions.Select(m => new Line { Text = "[" + m.Text + "]", Touch = () => { contextActions = null; ((IMenuItemController)m).Activate(); } }));
            }
            else
                Walk(CurrentPage(), 0, lines, null);
            return lines;
        }

        static void Walk(Element element, int depth, List<Line> lines, Line row)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
                return;
            string text = null;
            switch (element)
            {
                case ContentPage page:
                    if (page.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(page) && !string.IsNullOrEmpty(page.Title))
                        lines.Add(new Line { Text = page.Title, View = page });
                    Walk(page.Content, depth, lines, row);
                    return;
                case ListView list:
                    var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < items.Count; i++)
                    {
                        var cell = items[i];
                        var rowLine = new Line { List = list, Row = i, Cell = cell };
                        if (cell is TextCell textCell)
                            Add(lines, rowLine, depth + 1, textCell.Text, textCell);
                        else
                            Walk(((ViewCell)cell).View, depth + 1, lines, rowLine);
                    }
                    return;
                case Layout layout:
                    foreach (var child in ((ILayoutController)layout).Children)
                        Walk(child, depth, lines, row);
                    return;
                case Label label:
                    text = label.Text;
                    break;
                case Button button:
                    if (string.IsNullOrEmpty(button.Text) && button.ImageSource == null)
                        return;
                    var renderer = renderers.GetValue(button, b =>
                    {
                        var r = Registrar.Registered.GetHandlerForObject<ButtonRenderer>(b);
                        r.SetElement(b);
                        return r;
                    });
                    var canvas = new global::Android.Graphics.Canvas();
                    renderer.Draw(canvas);
                    text = canvas.ToString();
                    break;
                case Entry entry:
                    text = "(" + (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text) + ")";
                    break;
                case Editor editor:
                    text = "(" + editor.Text + ")";
                    break;
                case Image image:
                    var name = ImageName(image.Source);
                    text = string.IsNullOrEmpty(name) ? null : "<" + name + ">";
                    break;
            }
            if (text != null)
                Add(lines, row, depth, text, element);
        }

        static void Add(List<Line> lines, Line row, int depth, string text, Element view)
        {
            lines.Add(new Line { Depth = depth, Text = text, View = view, List = row?.List, Row = row?.Row ?? 0, Cell = row?.Cell });
        }

        /// <summary>
        /// The file of a file image, or the resource name of an image made by ImageSource.FromResource.
        /// </summary>
        internal static string ImageName(ImageSource source)
        {
            if (source is FileImageSource file)
                return file.File;
            return ResourceName((source as StreamImageSource)?.Stream);
        }

        // FromResource keeps the name in the closure of the stream it makes, behind one or more delegates.
        static string ResourceName(Delegate stream)
        {
            foreach (var field in stream?.Target?.GetType().GetFields() ?? new System.Reflection.FieldInfo[0])
            {
                var value = field.GetValue(stream.Target);
                var name = value as string ?? ResourceName(value as Delegate);
                if (name != null)
                    return name;
            }
            return null;
        }

        /// <summary>
        /// The screen: the open dialog, else the drawer where it is presented, else the current page;
        /// one visible view a line, list rows indented and each row's first view marked with "- ".
        /// </summary>
        public static string Show()
        {
            var screen = new StringBuilder();
            Line previous = null;
            foreach (var line in Lines())
            {
                bool newRow = line.Cell != null && (previous == null || previous.Cell != line.Cell);
                screen.Append(new string(' ', 2 * line.Depth)).Append(newRow ? "- " : line.Cell != null ? "  " : "").AppendLine(line.Text);
                previous = line;
            }
            return screen.ToString();
        }
    }
}
