/*
 * Provides the shared line collection, charges, discount and grand total for inventory
 * transactions, plus a name search over saleable items. The CartItems setter and the collection
 * and line handlers keep TotalAmount in step. By default the total sums LineTotal, an exact
 * Purchase sums TotalCost, and subclasses override the handlers to pick their own basis.
 * FindMatchesAsync scores each item in tiers and returns them best first.
 */
using ZaldeTro.Dranerel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public abstract class InventoryTransaction : BusinessTransaction, IInventoryTransaction
    {
        /// <summary>
        /// The setter subscribes the line handler to every line in the new collection and hooks the
        /// collection's CollectionChanged. Both handlers are virtual, so a subclass's override is
        /// the one that runs.
        /// </summary>
        public ObservableCollection<ICartItem> CartItems 
        {
            get => cartitems;
            set
            {
                SetProperty (value, ref cartitems, nameof (CartItems));
                foreach (var item in cartitems)
                    item.PropertyChanged += CartItem_PropertyChanged;
                cartitems.CollectionChanged += Cartitems_CollectionChanged;

            }
        }
        protected ObservableCollection<ICartItem> cartitems = new ObservableCollection<ICartItem> ();

        /// <summary>
        /// Gets or sets the total amount associated with the transaction.
        /// </summary>
        ///<remarks> Contains the transaction grand total.</remarks>
        public override decimal TotalAmount
        {
            get => totalAmount;
            set => SetProperty (value, ref totalAmount, nameof (TotalAmount));
        }

        protected string note;
        /// <summary>
        /// Optional notes or comments about the transaction.
        /// </summary>
        public string Note
        {
            get => note;
            set => SetProperty (value, ref note, nameof (Note));
        }

        protected decimal otherCharges;

        /// <summary>
        /// Gets or sets any additional charges applied to the transaction (not applicable to all transaction types).
        /// </summary>
        public decimal OtherCharges
        {
            get => otherCharges;
            set => SetProperty (value, ref otherCharges, nameof (OtherCharges));
        }

        protected decimal discount;
        /// <summary>
        /// Gets or sets a separate discount applied to the transaction (not applicable to all transaction types).
        /// </summary>
        public decimal Discount
        {
            get => discount;
            set => SetProperty (value, ref discount, nameof (Discount));
        }

        /// <summary>
        /// Who deleted the transaction and when; set on the binned copies (ZaldeTro.Dranerel.Bin).
        /// </summary>
        public string DeletedByName { get; set; }
        public int DeletedByID { get; set; }
        public DateTime DeletedOn { get; set; }

        /// <summary>
        /// Adds the transaction-level discount to every line's TotalDiscount. Example: Discount 5
        /// with lines discounted 1.5 and 2 gives 8.5.
        /// </summary>
        public decimal CumulativeDiscountAllowed { get { return discount + cartitems.Sum (x => x.TotalDiscount); } }

        /// <summary>
        /// Only Add subscribes to the new lines, and each must be a CartItem or the cast throws.
        /// Every change, including removals and clears, recounts the total.
        /// </summary>
        public virtual void Cartitems_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (CartItem item in e.NewItems)
                    //Added items
                    item.PropertyChanged += CartItem_PropertyChanged;
            }
            this.TotalAmount = cartitems.Select (x => x.LineTotal).Sum () + OtherCharges - Discount; ;
        }

        /// <summary>
        /// The type check matches Purchase exactly, so a class derived from Purchase falls to the
        /// LineTotal branch.
        /// </summary>
        public virtual void CartItem_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (this.GetType () == typeof (Purchase))
            {
                this.TotalAmount = cartitems.Select (x => x.TotalCost).Sum () + OtherCharges - Discount;
            }
            else
                this.TotalAmount = cartitems.Select (x => x.LineTotal).Sum () + OtherCharges - Discount;
        }

        /// <summary>
        /// Runs synchronously and returns a completed Task; query must not be null. Each item's
        /// ToString text is scored once: 100 for an exact whole-text match, 90 when a whole word
        /// equals the query, 85 when a word starts or ends with it, and 80 for containment either
        /// way. Otherwise the item gets a share of 70 for each query character found anywhere in
        /// the text.
        /// </summary>
        public static Task<List<ISaleableResultItem>> FindMatchesAsync (List<ISaleable> list, string query, int numberOfItemsToReturn = -1)
        {
            var results = new List<ISaleableResultItem> ();
            foreach (var item in list)
            {
                if (item.ToString ().ToLower () == query.ToLower ())
                    results.Add (new ISaleableResultItem (item, 100));
                else
                {
                    // Split with no arguments splits on whitespace and always yields at least one
                    // word, so an empty query is caught by the StartsWith test and never reaches
                    // the per-character tier.
                    var words = item.ToString ().Split ();

                    if (words.Any (x => x.ToLower () == query.ToLower ()))
                        results.Add (new ISaleableResultItem (item, 90));
                    else if (words.Any (x => x.StartsWith (query, StringComparison.OrdinalIgnoreCase) || x.EndsWith (query, StringComparison.OrdinalIgnoreCase)))
                        results.Add (new ISaleableResultItem (item, 85));
                    else if (item.ToString ().Contains (query, StringComparison.OrdinalIgnoreCase) || query.Contains (item.ToString (), StringComparison.OrdinalIgnoreCase))
                        results.Add (new ISaleableResultItem (item, 80));
                    else
                    {
                        var chars = query.ToCharArray ();
                        // Each query character, repeats and spaces included, is worth an equal
                        // share of 70. Example: query xyz against text containing x and z but no y
                        // scores 2 × 23.33 = 46.67.
                        double onechar = 1.0 / chars.Length * 70;
                        var charResult = new ISaleableResultItem (item, 0);

                        for (int x = 0; x < chars.Length; x++)
                        {
                            if (item.ToString ().Contains (chars[x], StringComparison.OrdinalIgnoreCase))
                            {
                                charResult.Item = item;
                                charResult.Score += onechar;
                                chars.SetValue (null, x);
                            }
                        }

                        // Only this tier can leave an item out, when no character matches; every
                        // earlier tier includes its item.
                        if (charResult.Score > 0)
                            results.Add (charResult);
                    }
                }
            }
            // -1 returns every scored item. Ties keep the input order because OrderByDescending is
            // stable.
            if (numberOfItemsToReturn == -1)
                return Task.FromResult (results.OrderByDescending (x => x.Score).ToList ());
            else
                return Task.FromResult (results.OrderByDescending (x => x.Score).Take (numberOfItemsToReturn).ToList ());
        }
    }

    /// <summary>
    /// Pairs an item with its match score. Score is settable so the per-character tier can add to
    /// it.
    /// </summary>
    public class ISaleableResultItem
    {
        public ISaleableResultItem (ISaleable item, double score)
        {
            Item = item;
            Score = score;
        }
        public ISaleable Item { get; set; }
        public double Score { get; set; }
    }
}
