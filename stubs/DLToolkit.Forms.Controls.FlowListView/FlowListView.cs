// Stand-in for DLToolkit's FlowListView: a ListView whose rows hold FlowColumnCount items, each made
// from FlowColumnTemplate; a tap on an item raises FlowItemTapped with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        IList flowItemsSource;

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public static void Init()
        {
        }

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(MakeRow);
        }

        public IList FlowItemsSource
        {
            get { return flowItemsSource; }
            set
            {
                flowItemsSource = value;
                // Rows are grouped only when this property is set, so a later change inside the
                // list leaves them as they are here, unlike DLToolkit, which regroups when an
                // observable collection changes.
                MakeRows();
            }
        }

        public int FlowColumnCount { get; set; } = 1;

        public DataTemplate FlowColumnTemplate { get; set; }

        void MakeRows()
        {
            var items = FlowItemsSource == null ? new List<object>() : FlowItemsSource.Cast<object>().ToList();
            var rows = new List<List<object>>();
            for (int i = 0; i < items.Count; i += FlowColumnCount)
                rows.Add(items.Skip(i).Take(FlowColumnCount).ToList());
            ItemsSource = rows;
        }

        Cell MakeRow()
        {
            var grid = new Grid();
            grid.BindingContextChanged += (s, e) =>
            {
                grid.Children.Clear();
                int column = 0;
                foreach (var item in (IEnumerable)grid.BindingContext ?? new object[0])
                {
                    var view = (View)FlowColumnTemplate.CreateContent();
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, args) => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
                    view.GestureRecognizers.Add(tap);
                    grid.Children.Add(view, column++, 0);
                }
            };
            return new ViewCell { View = grid };
        }
    }
}
