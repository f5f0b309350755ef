/*
 * Edits and submits a return of stock to a supplier. The supplier picker sits in the first layout
 * cell, and each cart line takes its quantity off the item's on-hand. As on the customer return
 * screen, a deep-copy snapshot in TransactionCopy turns later saves into alterations.
 * LoadDataAsync gathers active inventory and services into Items, and PopulateViewsAsync then
 * reconciles the SmallItemView list with it, rebinding existing views and creating missing ones.
 */
using System.Data;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using static ZaldeTro.Dranerel.InventoryTransactions.InventoryTransaction;

namespace MelveRo.Controls;

public partial class ReturnsOutControl : CartControl
{
	public SupplierView SupplierView { get; set; }
	public ReturnsOutControl(SupplierView supplierView, ReturnsOut returnsOut) : base(returnsOut)
	{
		SupplierView = supplierView;
		TableLayoutPanel1.Controls.Add(SupplierView, 0, 0);

		SubmitButton.Click += Save_Transaction;
		ClearButton.Click += ClearButton_Click;
		SaveButton.Click += SaveButton_Click;
	}

	private async void SaveButton_Click(object sender, EventArgs e)
	{
		ReturnsOut returnsOut = CurrentTransaction as ReturnsOut;
		if (returnsOut == null)
		{
			return;
		}
		returnsOut.Supplier = SupplierView.Supplier;
		// Stored returns, meaning those with a positive ID and a snapshot, are altered from the
		// snapshot; others are added, then snapshotted with EditMode set.
		if (returnsOut.ID > 0 && TransactionCopy != null)
		{
			try
			{
				var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, returnsOut);
				if (!result.Status)
				{
					MessageBox.Show(result.Response, "Galrirex Says:");
					return;
				}
				TransactionCopy = returnsOut.DeepCopy();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return;
		}
		else
		{
			try
			{
				var result = await ActivitySession.CurrentSession.AddTransactionAsync(returnsOut);
				if (!result.Status)
				{
					MessageBox.Show(result.Response, "Galrirex Says:");
					return;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return;
			}
		}

		TransactionCopy = returnsOut.DeepCopy();
		EditMode = true;
	}

	private void ClearButton_Click(object sender, EventArgs e)
	{
		Reset();
	}

	private async void Save_Transaction(object sender, EventArgs e)
	{
		if (CurrentTransaction is not ReturnsOut returnsOut)
		{
			return;
		}
		returnsOut.Supplier = SupplierView.Supplier;

		// A successful alteration keeps the same return on screen and refreshes the snapshot; only
		// a new submit resets.
		if (EditMode && TransactionCopy != null)
		{
			try
			{
				var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, returnsOut);
				if (!result.Status)
				{
					MessageBox.Show(result.Response, "Galrirex Says:");
					return;
				}
				TransactionCopy = returnsOut.DeepCopy();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Galrirex Says:");
			}
			return;
		}
		try
		{
			// Reset runs only on success, so a rejected submit leaves the cart and its views as
			// they were.
			var result = await ActivitySession.CurrentSession.AddTransactionAsync(returnsOut.DeepCopy());
			if (!result.Status)
			{
				MessageBox.Show(result.Response, "Galrirex Says:");
				return;
			}
			Reset();
			NotifyTransactionSaved();

		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, "Galrirex Says:");
		}


	}

	private void Reset()
	{
		SupplierView.Reset_Selection();
		CurrentTransaction = new ReturnsOut(SupplierView.Supplier, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
		Panel1.Controls.Clear();

		SubmitButton.Text = 0.ToString("N2");
		ItemsCountButton.Text = 0.ToString();
		EditMode = false;
		CurrentTransaction.PropertyChanged += Transaction_PropertyChanged;
		CurrentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;

	}

	/// <summary>
	/// Unlike the customer screen, the selection is not reset here; each step is awaited, so
	/// loading starts after the cache refresh.
	/// </summary>
	public override async Task RefreshData()
	{
		await SupplierView.ReloadData();
		await App.Get<CachedInventoryRepository>().RefreshAsync(App.Settings.CompanyId);
		await LoadDataAsync();
		await LoadSuggestions();
	}

	protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
	{
		// The check uses on-hand that earlier adds already lowered, so it is cumulative. With 3 on
		// hand, adding 2 leaves 1, and a second add of 2 is refused because 1 < 2.
		if (!App.Settings.AllowNegativeInventory)
		{
			if (item.QuantityOnHand <= decimal.Zero)
			{
				MessageBox.Show("Item is Out of Stock!", "Galrirex Says:");
				return false;
			}
			if (item.QuantityOnHand < quantity)
			{
				MessageBox.Show("Cannot return more than you have!", "Galrirex Says:");
				return false;
			}
		}

		lastItemAdded = item;

		CartItem? found = CurrentTransaction.CartItems.Cast<CartItem>()
			.Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID)
			.FirstOrDefault();

		// Repeats of an item with the same runtime type and ID grow one line; on-hand drops by the
		// quantity either way.
		if (found != null)
		{
			found.Quantity += quantity;
			item.QuantityOnHand -= quantity;
			Quantity =decimal.One;
			return true;
		}
		found = new CartItem(item, quantity);
		AddItemView(found);
		CurrentTransaction.CartItems.Add(found);
		item.QuantityOnHand -= quantity;
		Quantity = decimal.One;
		return true;
	}


	protected override void AddItemView(CartItem ct)
	{

		// PurchaseItemView is the only view type Panel1_ControlRemoved handles in this class, so
		// cart lines must use it.
		PurchaseItemView itemView = new PurchaseItemView(ct);
		itemView.Width = Panel1.Width - 3;
		Panel1.Controls.Add(itemView);
	}
	public override void Panel1_ControlRemoved(object? sender, ControlEventArgs e)
	{
		if (e.Control is PurchaseItemView ct)
		{
			var found = CurrentTransaction.CartItems.Cast<CartItem>().FirstOrDefault(z => z.Equals(ct.CartItem));
			if (found != null)
			{
				CurrentTransaction.CartItems.Remove(found);
			}
			// Adding back undoes the subtraction in AddCartItem, even when the line was no longer
			// in the cart.
			ct.CartItem.Item.QuantityOnHand += ct.CartItem.Quantity;
		}
	}

	public override async Task LoadDataAsync()
	{
		// Items is rebuilt from scratch on each load, with inventory before services.
		Items.Clear();
		Items.AddRange(App.Get<InventoryCache>().ActiveInventory);
		Items.AddRange(App.Get<CachedServiceRepository>().All);
		await PopulateViewsAsync();
	}

	protected override Task PopulateViewsAsync()
	{
		// When the counts are equal, the existing views are rebound to fresh item objects instead
		// of being rebuilt. Views whose item has gone are dropped first.
		allItemControls.RemoveAll(x => !Items.Contains(x.Item));
		// Because of that pruning, each First call below finds a matching item for every remaining
		// view.
		if (allItemControls.Count == Items.Count)
		{
			foreach (var itemView in allItemControls)
			{
				ISaleable item = Items.First(x => x.Equals(itemView.Item));
				itemView.SetItem(item);
				itemView.SetActualQuantity(item.QuantityOnHand);
			}
			return Task.CompletedTask;
		}

		// With more items than views, existing views are rebound and new ones are made only for
		// items missing from the snapshot of view items. For example, 10 items and 8 matched views
		// yield 2 new SmallItemView entries.
		if (Items.Count > allItemControls.Count)
		{
			var allItemsWithControls = allItemControls.Select(x => x.Item).ToList();
			var toAdd = Items.Where(x => !allItemsWithControls.Contains(x));

			foreach (var itemView in allItemControls)
			{
				ISaleable item = Items.First(x => x.Equals(itemView.Item));
				itemView.SetItem(item);
				itemView.SetActualQuantity(item.QuantityOnHand);
			}

			foreach (var ct in toAdd)
			{
				SmallItemView itemView = new(ct, true);
				itemView.AddToCart += (b, d) =>
				{
					// The pending edit is committed and the first binding written so Quantity
					// holds the typed value before AddCartItem reads it.
					QuantityNumericUpDown.CommitEdit();
					//update the quatity bind
					if (DataBindings.Count > 0)
					{
						DataBindings[0]?.WriteValue();
					}

					AddCartItem(itemView.Item, Quantity);
				};
				itemView.KeyDown += RaiseShortcuts;
				allItemControls.Add(itemView);
			}

			return Task.CompletedTask;
		}

		// Reached only when fewer items than views remain, and the views are just rebound, with
		// none added.
		foreach (var itemView in allItemControls)
		{
			ISaleable item = Items.First(x => x.Equals(itemView.Item));
			itemView.SetItem(item);
			itemView.SetActualQuantity(item.QuantityOnHand);
		}

		return Task.CompletedTask;
	}
}
