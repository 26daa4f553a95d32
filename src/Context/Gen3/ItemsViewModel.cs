/*
 * Edits the item pockets and PC item storage of a save data block through a Caliburn.Micro screen.
 * The constructor filters the shared SaveEditorViewModel.ItemsListCache catalogue into one
 * candidate list per pocket, and adds key items exclusive to the loaded game. Each pocket has
 * three bound values: the selected slot, the catalogue entry that matches it, and a pending
 * quantity. Picking a slot fills the other two from that slot. Set writes the chosen entry and
 * quantity into the slot, Remove empties it, and both then move empty slots to the end of that
 * pocket.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using System.Linq;
using PokeCrafter.Domain;
using PokeCrafter.Lib.Gen_3;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PokeCrafter.Context.Gen3 {
	public class ItemsViewModel : Screen {
		/// <summary>
		/// The pocket collections in this block are changed in place: Set and Remove write straight
		/// into the ItemData objects the UI has selected from them.
		/// </summary>
		private TeamAndItemsBlockData _data;
		/// <summary>
		/// The first field of each pocket's triple of fields: the selected slot, its matching
		/// catalogue entry, and the quantity being edited before Set applies it.
		/// </summary>
		private ItemData _selectedPCItem;
		private Gen3Item _selectedPCItemFromList;
		private ushort _pcItemQuantity;
		private ItemData _selectedConsumableItem;
		private Gen3Item _selectedConsumableItemFromList;
		private ushort _ConsumableItemQuantity;
		private ItemData _selectedBerry;
		private Gen3Item _selectedBerryFromList;
		private ushort _BerryQuantity;
		private ItemData _selectedBallItem;
		private Gen3Item _selectedBallItemFromList;
		private ushort _BallItemQuantity;
		private ItemData _selectedKeyItem;
		private Gen3Item _selectedKeyItemFromList;
		private ushort _KeyItemQuantity;
		private ItemData _selectedMoveItem;
		private Gen3Item _selectedMoveItemFromList;
		private ushort _MoveItemQuantity;

		/// <summary>
		/// Pockets are matched by their exact Pocket string. The key-item and PC lists first leave
		/// out every entry with a non-empty Exclusive. Only the current game's exclusives are added
		/// back afterwards, so other game codes get none.
		/// </summary>
		public ItemsViewModel(TeamAndItemsBlockData data) {
			Data = data;

			ConsumableItemsList = SaveEditorViewModel.ItemsListCache
				.Where(u => u.Pocket == "ITEMS").ToList();

			BallItemsList = SaveEditorViewModel.ItemsListCache
				.Where(u => u.Pocket == "POKE BALLS").ToList();

			KeyItemsList = SaveEditorViewModel.ItemsListCache
				.Where(u => u.Pocket == "KEY ITEMS" && string.IsNullOrEmpty(u.Exclusive)).ToList();

			MovesItemsList = SaveEditorViewModel.ItemsListCache
				.Where(u => u.Pocket == "TMS AND HMS").ToList();

			BerriesList = SaveEditorViewModel.ItemsListCache
				.Where(u => u.Pocket == "BERRIES").ToList();

			// The PC list takes any pocket except UNKNOWN, so any non-exclusive item can be placed
			// in PC storage whatever bag pocket it belongs to.
			PCItemsList = SaveEditorViewModel.ItemsListCache
				.Where(u => u.Pocket != "UNKNOWN" && string.IsNullOrEmpty(u.Exclusive)).ToList();

			// The loop does not check Pocket. An entry with Exclusive "FL" is therefore appended
			// to both KeyItemsList and PCItemsList on FireRed/LeafGreen even if its Pocket is not
			// KEY ITEMS.
			if (Data.Parent.GameCode == GameCode.FIRERED_LEAFGREEN)
			{
				foreach (var item in SaveEditorViewModel.ItemsListCache
					.Where(u => u.Exclusive == "FL"))
				{
					KeyItemsList.Add(item);
					PCItemsList.Add(item);
				}
			}
			else if (Data.Parent.GameCode == GameCode.EMERALD)
			{
				foreach (var item in SaveEditorViewModel.ItemsListCache
					.Where(u => u.Exclusive == "E"))
				{
					KeyItemsList.Add(item);
					PCItemsList.Add(item);
				}
			}
		}

		public TeamAndItemsBlockData Data {
			get { return _data; }
			set {
				_data = value;
				NotifyOfPropertyChange(() => Data);
			}
		}

		public IList<Gen3Item> ConsumableItemsList { get; set; }
		public IList<Gen3Item> BallItemsList { get; set; }
		public IList<Gen3Item> KeyItemsList { get; set; }
		public IList<Gen3Item> MovesItemsList { get; set; }
		public IList<Gen3Item> BerriesList { get; set; }
		public IList<Gen3Item> PCItemsList { get; set; }

		/// <summary>
		/// Selecting a slot copies its state into the editor. FirstOrDefault yields null when the
		/// slot's ItemIndex matches no Item_Id in PCItemsList, for example a slot holding item 0.
		/// SetPCItem then does nothing until the user picks an entry.
		/// </summary>
		public ItemData SelectedPCItem {
			get { return _selectedPCItem; }
			set {
				_selectedPCItem = value;

				NotifyOfPropertyChange(() => SelectedPCItem);

				// A null selection clears the matching entry and the quantity, so stale values
				// from the previous slot cannot be applied. Cleanup relies on this path.
				if (_selectedPCItem == null) {
					SelectedPCItemFromList = null;
					PCItemQuantity = 0;
					return;
				}

				SelectedPCItemFromList =
					PCItemsList.Where(u => u.Item_Id == _selectedPCItem.ItemIndex).FirstOrDefault();
				PCItemQuantity = _selectedPCItem.Quantity;
			}
		}

		public Gen3Item SelectedPCItemFromList {
			get { return _selectedPCItemFromList; }
			set {
				_selectedPCItemFromList = value;
				NotifyOfPropertyChange(() => SelectedPCItemFromList);
			}
		}

		public ushort PCItemQuantity {
			get { return _pcItemQuantity; }
			set {
				_pcItemQuantity = value;
				NotifyOfPropertyChange(() => PCItemQuantity);
			}
		}

		/// <summary>
		/// Set needs both a slot and a catalogue entry. Convert.ToUInt16 throws OverflowException
		/// if Item_Id is negative or above 65535.
		/// </summary>
		public void SetPCItem() {
			if (SelectedPCItem != null && SelectedPCItemFromList != null) {
				SelectedPCItem.ItemIndex = Convert.ToUInt16(SelectedPCItemFromList.Item_Id);
				// A quantity of 0 is stored as 1. A slot given an item therefore never looks empty
				// to the sorts, which only test ItemIndex. Example: choose an entry, leave the
				// quantity at 0, call SetPCItem, and the slot ends up with Quantity 1.
				SelectedPCItem.Quantity = (PCItemQuantity == 0) ? (ushort)1 : PCItemQuantity;
				SortPCItems();
			}
		}

		/// <summary>
		/// Index 0 with quantity 0 is how a free slot is marked. The slot object stays in the
		/// pocket, and SortPCItems moves it to the end.
		/// </summary>
		public void RemovePCItem() {
			if (SelectedPCItem != null) {
				SelectedPCItem.ItemIndex = 0;
				SelectedPCItem.Quantity = 0;
				SortPCItems();
			}
		}

		/// <summary>
		/// Moves every slot with ItemIndex 0 to the end without changing the slot count, and keeps
		/// the relative order of both groups. Example: [A, empty1, B, empty2] becomes [A, B,
		/// empty1, empty2].
		/// </summary>
		public void SortPCItems() {
			var removed = new List<ItemData>();

			// ToList takes a snapshot first, because removing from PCItems while the Where query
			// is still enumerating it would throw InvalidOperationException.
			foreach (var item in Data.PCItems.Where(u => u.ItemIndex == 0).ToList()) {
				removed.Add(item);
				Data.PCItems.Remove(item);
			}

			Data.PCItems.AddRange(removed);
		}

		/// <summary>
		/// Same pattern as SelectedPCItem, but the lookup uses ConsumableItemsList, so a slot whose
		/// item is from another pocket gets no matching entry.
		/// </summary>
		public ItemData SelectedConsumableItem {
			get { return _selectedConsumableItem; }
			set {
				_selectedConsumableItem = value;

				NotifyOfPropertyChange(() => SelectedConsumableItem);

				if (_selectedConsumableItem == null) {
					SelectedConsumableItemFromList = null;
					ConsumableItemQuantity = 0;
					return;
				}

				SelectedConsumableItemFromList =
					ConsumableItemsList.Where(u => u.Item_Id == _selectedConsumableItem.ItemIndex).FirstOrDefault();
				ConsumableItemQuantity = _selectedConsumableItem.Quantity;
			}
		}

		public Gen3Item SelectedConsumableItemFromList {
			get { return _selectedConsumableItemFromList; }
			set {
				_selectedConsumableItemFromList = value;
				NotifyOfPropertyChange(() => SelectedConsumableItemFromList);
			}
		}

		public ushort ConsumableItemQuantity {
			get { return _ConsumableItemQuantity; }
			set {
				_ConsumableItemQuantity = value;
				NotifyOfPropertyChange(() => ConsumableItemQuantity);
			}
		}

		/// <summary>
		/// Writes to the selected slot of ItemPocket under the same rules as SetPCItem: both
		/// selections are required, and a quantity of 0 becomes 1.
		/// </summary>
		public void SetConsumableItem() {
			if (SelectedConsumableItem != null && SelectedConsumableItemFromList != null) {
				SelectedConsumableItem.ItemIndex = Convert.ToUInt16(SelectedConsumableItemFromList.Item_Id);
				SelectedConsumableItem.Quantity = (ConsumableItemQuantity == 0) ? (ushort)1 : ConsumableItemQuantity;
				SortConsumableItems();
			}
		}

		public void RemoveConsumableItem() {
			if (SelectedConsumableItem != null) {
				SelectedConsumableItem.ItemIndex = 0;
				SelectedConsumableItem.Quantity = 0;
				SortConsumableItems();
			}
		}

		/// <summary>
		/// Compacts ItemPocket with the same snapshot, remove and append steps as SortPCItems.
		/// </summary>
		public void SortConsumableItems() {
			var removed = new List<ItemData>();

			foreach (var item in Data.ItemPocket.Where(u => u.ItemIndex == 0).ToList()) {
				removed.Add(item);
				Data.ItemPocket.Remove(item);
			}

			Data.ItemPocket.AddRange(removed);
		}

		/// <summary>
		/// Berry slots are matched only against BerriesList. A null result leaves SetBerry unable
		/// to act until an entry is chosen.
		/// </summary>
		public ItemData SelectedBerry {
			get { return _selectedBerry; }
			set {
				_selectedBerry = value;

				NotifyOfPropertyChange(() => SelectedBerry);

				if (_selectedBerry == null) {
					SelectedBerryFromList = null;
					BerryQuantity = 0;
					return;
				}

				SelectedBerryFromList =
					BerriesList.Where(u => u.Item_Id == _selectedBerry.ItemIndex).FirstOrDefault();
				BerryQuantity = _selectedBerry.Quantity;
			}
		}

		public Gen3Item SelectedBerryFromList {
			get { return _selectedBerryFromList; }
			set {
				_selectedBerryFromList = value;
				NotifyOfPropertyChange(() => SelectedBerryFromList);
			}
		}

		public ushort BerryQuantity {
			get { return _BerryQuantity; }
			set {
				_BerryQuantity = value;
				NotifyOfPropertyChange(() => BerryQuantity);
			}
		}

		/// <summary>
		/// Writes to the selected slot of BerryPocket; a quantity of 0 is stored as 1.
		/// </summary>
		public void SetBerry() {
			if (SelectedBerry != null && SelectedBerryFromList != null) {
				SelectedBerry.ItemIndex = Convert.ToUInt16(SelectedBerryFromList.Item_Id);
				SelectedBerry.Quantity = (BerryQuantity == 0) ? (ushort)1 : BerryQuantity;
				SortBerries();
			}
		}

		public void RemoveBerry() {
			if (SelectedBerry != null) {
				SelectedBerry.ItemIndex = 0;
				SelectedBerry.Quantity = 0;
				SortBerries();
			}
		}

		/// <summary>
		/// Moves empty BerryPocket slots to the end, keeping their order.
		/// </summary>
		public void SortBerries() {
			var removed = new List<ItemData>();

			foreach (var item in Data.BerryPocket.Where(u => u.ItemIndex == 0).ToList()) {
				removed.Add(item);
				Data.BerryPocket.Remove(item);
			}

			Data.BerryPocket.AddRange(removed);
		}

		/// <summary>
		/// Ball slots are matched only against BallItemsList, the entries whose Pocket is POKE
		/// BALLS.
		/// </summary>
		public ItemData SelectedBallItem {
			get { return _selectedBallItem; }
			set {
				_selectedBallItem = value;

				NotifyOfPropertyChange(() => SelectedBallItem);

				if (_selectedBallItem == null) {
					SelectedBallItemFromList = null;
					BallItemQuantity = 0;
					return;
				}

				SelectedBallItemFromList =
					BallItemsList.Where(u => u.Item_Id == _selectedBallItem.ItemIndex).FirstOrDefault();
				BallItemQuantity = _selectedBallItem.Quantity;
			}
		}

		public Gen3Item SelectedBallItemFromList {
			get { return _selectedBallItemFromList; }
			set {
				_selectedBallItemFromList = value;
				NotifyOfPropertyChange(() => SelectedBallItemFromList);
			}
		}

		public ushort BallItemQuantity {
			get { return _BallItemQuantity; }
			set {
				_BallItemQuantity = value;
				NotifyOfPropertyChange(() => BallItemQuantity);
			}
		}

		/// <summary>
		/// Writes to the selected slot of BallItemPocket; a quantity of 0 is stored as 1.
		/// </summary>
		public void SetBallItem() {
			if (SelectedBallItem != null && SelectedBallItemFromList != null) {
				SelectedBallItem.ItemIndex = Convert.ToUInt16(SelectedBallItemFromList.Item_Id);
				SelectedBallItem.Quantity = (BallItemQuantity == 0) ? (ushort)1 : BallItemQuantity;
				SortBallItems();
			}
		}

		public void RemoveBallItem() {
			if (SelectedBallItem != null) {
				SelectedBallItem.ItemIndex = 0;
				SelectedBallItem.Quantity = 0;
				SortBallItems();
			}
		}

		/// <summary>
		/// Moves empty BallItemPocket slots to the end, keeping their order.
		/// </summary>
		public void SortBallItems() {
			var removed = new List<ItemData>();

			foreach (var item in Data.BallItemPocket.Where(u => u.ItemIndex == 0).ToList()) {
				removed.Add(item);
				Data.BallItemPocket.Remove(item);
			}

			Data.BallItemPocket.AddRange(removed);
		}

		/// <summary>
		/// KeyItemsList holds only the current game's exclusives. A slot holding another game's
		/// exclusive item therefore finds no match and cannot be re-set until a listed entry is
		/// picked.
		/// </summary>
		public ItemData SelectedKeyItem {
			get { return _selectedKeyItem; }
			set {
				_selectedKeyItem = value;

				NotifyOfPropertyChange(() => SelectedKeyItem);

				if (_selectedKeyItem == null) {
					SelectedKeyItemFromList = null;
					KeyItemQuantity = 0;
					return;
				}

				SelectedKeyItemFromList =
					KeyItemsList.Where(u => u.Item_Id == _selectedKeyItem.ItemIndex).FirstOrDefault();
				KeyItemQuantity = _selectedKeyItem.Quantity;
			}
		}

		public Gen3Item SelectedKeyItemFromList {
			get { return _selectedKeyItemFromList; }
			set {
				_selectedKeyItemFromList = value;
				NotifyOfPropertyChange(() => SelectedKeyItemFromList);
			}
		}

		public ushort KeyItemQuantity {
			get { return _KeyItemQuantity; }
			set {
				_KeyItemQuantity = value;
				NotifyOfPropertyChange(() => KeyItemQuantity);
			}
		}

		/// <summary>
		/// Writes to the selected slot of KeyItemPocket. Key items also get the quantity-0-to-1
		/// rule.
		/// </summary>
		public void SetKeyItem() {
			if (SelectedKeyItem != null && SelectedKeyItemFromList != null) {
				SelectedKeyItem.ItemIndex = Convert.ToUInt16(SelectedKeyItemFromList.Item_Id);
				SelectedKeyItem.Quantity = (KeyItemQuantity == 0) ? (ushort)1 : KeyItemQuantity;
				SortKeyItems();
			}
		}

		public void RemoveKeyItem() {
			if (SelectedKeyItem != null) {
				SelectedKeyItem.ItemIndex = 0;
				SelectedKeyItem.Quantity = 0;
				SortKeyItems();
			}
		}

		/// <summary>
		/// Moves empty KeyItemPocket slots to the end, keeping their order.
		/// </summary>
		public void SortKeyItems() {
			var removed = new List<ItemData>();

			foreach (var item in Data.KeyItemPocket.Where(u => u.ItemIndex == 0).ToList()) {
				removed.Add(item);
				Data.KeyItemPocket.Remove(item);
			}

			Data.KeyItemPocket.AddRange(removed);
		}

		/// <summary>
		/// Slots of TMCase are matched against MovesItemsList, the TMS AND HMS entries.
		/// </summary>
		public ItemData SelectedMoveItem {
			get { return _selectedMoveItem; }
			set {
				_selectedMoveItem = value;

				NotifyOfPropertyChange(() => SelectedMoveItem);

				if (_selectedMoveItem == null) {
					SelectedMoveItemFromList = null;
					MoveItemQuantity = 0;
					return;
				}

				SelectedMoveItemFromList =
					MovesItemsList.Where(u => u.Item_Id == _selectedMoveItem.ItemIndex).FirstOrDefault();
				MoveItemQuantity = _selectedMoveItem.Quantity;
			}
		}

		public Gen3Item SelectedMoveItemFromList {
			get { return _selectedMoveItemFromList; }
			set {
				_selectedMoveItemFromList = value;
				NotifyOfPropertyChange(() => SelectedMoveItemFromList);
			}
		}

		public ushort MoveItemQuantity {
			get { return _MoveItemQuantity; }
			set {
				_MoveItemQuantity = value;
				NotifyOfPropertyChange(() => MoveItemQuantity);
			}
		}

		/// <summary>
		/// Writes to the selected slot of TMCase; a quantity of 0 is stored as 1.
		/// </summary>
		public void SetMoveItem() {
			if (SelectedMoveItem != null && SelectedMoveItemFromList != null) {
				SelectedMoveItem.ItemIndex = Convert.ToUInt16(SelectedMoveItemFromList.Item_Id);
				SelectedMoveItem.Quantity = (MoveItemQuantity == 0) ? (ushort)1 : MoveItemQuantity;
				SortMoveItems();
			}
		}

		public void RemoveMoveItem() {
			if (SelectedMoveItem != null) {
				SelectedMoveItem.ItemIndex = 0;
				SelectedMoveItem.Quantity = 0;
				SortMoveItems();
			}
		}

		/// <summary>
		/// Moves empty TMCase slots to the end, keeping their order.
		/// </summary>
		public void SortMoveItems() {
			var removed = new List<ItemData>();

			foreach (var item in Data.TMCase.Where(u => u.ItemIndex == 0).ToList()) {
				removed.Add(item);
				Data.TMCase.Remove(item);
			}

			Data.TMCase.AddRange(removed);
		}

		/// <summary>
		/// The lists are nulled before the selections. That order is harmless because the null
		/// branch of each selection setter never reads a list. After Cleanup, though, assigning a
		/// non-null selection would dereference a null list and throw NullReferenceException.
		/// </summary>
		public void Cleanup() {
			ConsumableItemsList = null;
			BallItemsList = null;
			KeyItemsList = null;
			MovesItemsList = null;
			BerriesList = null;
			PCItemsList = null;

			// Each null selection already clears its FromList entry and quantity through the
			// setter, so the FromList assignments that follow only repeat that. Every change still
			// raises a property-changed notification.
			SelectedBallItem = null;
			SelectedBallItemFromList = null;
			SelectedBerry = null;
			SelectedBerryFromList = null;
			SelectedConsumableItem = null;
			SelectedConsumableItemFromList = null;
			SelectedKeyItem = null;
			SelectedKeyItemFromList = null;
			SelectedMoveItem = null;
			SelectedMoveItemFromList = null;
			SelectedPCItem = null;
			SelectedPCItemFromList = null;
		}

		/// <summary>
		/// Cleanup runs only on close. Only the constructor fills the lists, so a screen that is
		/// deactivated and then activated again keeps them.
		/// </summary>
		protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken) {
			if (close)
				Cleanup();
			return base.OnDeactivateAsync(close, cancellationToken);
		}
	}
}
