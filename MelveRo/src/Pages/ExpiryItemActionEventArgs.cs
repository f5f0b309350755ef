/*
 * Carries one inventory item and its expiry zone as event data; the constructor sets both values
 * once, and they cannot change afterwards.
 */
using System;
using System.Windows.Forms;
using ZaldeTro.Dranerel.Inventory;
using MelveRo.NonUI_Classes;

namespace MelveRo.Pages
{
    public sealed class ExpiryItemActionEventArgs : EventArgs
    {
        /// <summary>
        /// Both arguments are stored exactly as given, with no null checks.
        /// </summary>
        public ExpiryItemActionEventArgs(Inventory item, ExpiryZone zone)
        {
            Item = item;
            Zone = zone;
        }

        public Inventory Item { get; }
        public ExpiryZone Zone { get; }
    }
}
