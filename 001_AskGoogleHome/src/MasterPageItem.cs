/*
 * Holds one menu entry: its title, its icon and the MasterPageItemAction to run. The constructor
 * sets all three properties.
 */
using System;

namespace AskGoogleHome
{
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public MasterPageItemAction Action { get; set; }

        public MasterPageItem(string t, string i, MasterPageItemAction a)
        {
            this.Title = t;
            this.Icon = i;
            this.Action = a;
        }
    }

}
