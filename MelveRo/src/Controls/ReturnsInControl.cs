/*
 * Edits and submits a customer return into stock. The customer picker sits in the first layout
 * cell, and each cart line adds to its item's on-hand quantity. Save stores the cart and keeps a
 * deep copy in TransactionCopy, so later saves alter the stored record against that snapshot.
 * Submit adds or alters the return and then starts a blank one through Reset.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using static ZaldeTro.Dranerel.InventoryTransactions.InventoryTransaction;

namespace MelveRo.Controls;

public partial class ReturnsInControl : CartControl
{
	public CustomerView CustomerView { get; set; }
	public ReturnsInControl(CustomerView customerView, ReturnsIn returnsIn) : base(returnsIn)
	{
		CustomerView = customerView;
		TableLayoutPanel1.Controls.Add(CustomerView, 0, 0);

		SubmitButton.Click += Save_Transaction;
		ClearButton.Click += ClearButton_Click;
		SaveButton.Click += SaveButton_Click;
	}

	private async void SaveButton_Click(object sender, EventArgs e)
	{
		// CurrentTransaction is replaced on every Reset, so the cast is repeated on each click rather than
		// cached.
		ReturnsIn returnsIn = CurrentTransaction as ReturnsIn;
		if (returnsIn == null)
		{
			return;
		}
		returnsIn.Customer = CustomerView.Customer;

		// A positive ID with a snapshot means the return is already stored, so it is altered from
		// the snapshot to the live object; otherwise it is added.
		if (returnsIn.ID > 0 && TransactionCopy != null)
		{
			try
			{
				var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, returnsIn);
				if (!result.Status)
				{
					MessageBox.Show(result.Response, "Galrirex Says:");
					return;
				}
				TransactionCopy = returnsIn.DeepCopy();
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
				var result = await ActivitySession.CurrentSession.AddTransactionAsync(returnsIn);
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

		// After a first successful add, the snapshot and EditMode send the next Save or Submit
		// down the alteration path.
		TransactionCopy = returnsIn.DeepCopy();
		EditMode = true;

	}

	private void ClearButton_Click(object sender, EventArgs e)
	{
		Reset();
	}

	private async void Save_Transaction(object sender, EventArgs e)
	{
		if (CurrentTransaction is not ReturnsIn returnsIn)
		{
			return;
		}

		// SubmitAsPaid only changes what is added: the live object here instead of a deep copy
		// below. A stored return in edit mode bypasses this branch and is altered.
		if (SubmitAsPaid && !(EditMode && TransactionCopy != null))
		{
			returnsIn.Customer = CustomerView.Customer;
			try
			{
				// This path adds the live transaction; an already stored one is altered below.
				var result = await ActivitySession.CurrentSession.AddTransactionAsync(returnsIn);
				if (result.Status)
				{
					Reset();
					NotifyTransactionSaved();
				}
				else
				{
					MessageBox.Show(result.Response, "Galrirex Says:");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Galrirex Says:");
			}
			return;
		}

		returnsIn.Customer = CustomerView.Customer;
		if (EditMode && TransactionCopy != null)
		{
			try
			{
				var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, returnsIn);
				if (result.Status)
				{
					Reset();
					NotifyTransactionSaved();
				}
				else
				{
					MessageBox.Show(result.Response, "Galrirex Says:");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Galrirex Says:");
			}
			return;
		}

		try
		{
			var result = await ActivitySession.CurrentSession.AddTransactionAsync(returnsIn.DeepCopy());

			if (result.Status)
			{
				Reset();
				NotifyTransactionSaved();
			}
			else
			{
				MessageBox.Show(result.Response, "Galrirex Says:");
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, "Galrirex Says:");
		}


	}

	private void Reset()
	{
		CustomerView.Reset_Selection();
		CurrentTransaction = new ReturnsIn(CustomerView.Customer, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
		// Cleared after CurrentTransaction is replaced, so any cart lookup made while views are
		// removed sees the new, empty cart.
		Panel1.Controls.Clear();

		SubmitButton.Text = 0.ToString("N2");
		ItemsCountButton.Text = 0.ToString();
		EditMode = false;
		// Handlers go onto the new transaction, since earlier ones were attached to the replaced
		// object.
		CurrentTransaction.PropertyChanged += Transaction_PropertyChanged;
		CurrentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;

	}

	/// <summary>
	/// Steps run in order: customers reload before the selection resets, and the company's
	/// inventory cache refreshes before items and suggestions load.
	/// </summary>
	public override async Task RefreshData()
	{
		await CustomerView.ReloadData();
		CustomerView.Reset_Selection();
		await App.Get<CachedInventoryRepository>().RefreshAsync(App.Settings.CompanyId);
		await LoadDataAsync();
		await LoadSuggestions();
	}

	/// <summary>
	/// Returning stock raises on-hand, and a line matching both runtime type and ID is merged. For
	/// example, an item with 5 on hand added with 2 and then 3 becomes one line of 5, with 10 on
	/// hand. Quantity goes back to 1 for the next add.
	/// </summary>
	protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
	{
		lastItemAdded = item;

		CartItem? found = CurrentTransaction.CartItems.Cast<CartItem>()
			.Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID)
			.FirstOrDefault();

		if (found != null)
		{
			found.Quantity += quantity;
			item.QuantityOnHand += quantity;
			Quantity = decimal.One;
			return true;
		}
		found = new CartItem(item, quantity);
		AddItemView(found);
		CurrentTransaction.CartItems.Add(found);
		item.QuantityOnHand += quantity;
		Quantity = decimal.One;
		return true;
	}

	/// <summary>
	/// Undoes AddCartItem for a removed view by taking the line out of the cart and its quantity
	/// off on-hand, so the 10 above falls back to 5.
	/// </summary>
	public override void Panel1_ControlRemoved(object? sender, ControlEventArgs e)
	{
		if (e.Control is CartItemView ct)
		{
			var found = CurrentTransaction.CartItems.Cast<CartItem>().FirstOrDefault(z => z.Equals(ct.CartItem));
			if (found != null)
			{
				CurrentTransaction.CartItems.Remove(found);
			}
			ct.CartItem.Item.QuantityOnHand -= ct.CartItem.Quantity;
		}
	}

}
