using Caliburn.Micro;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// One bag or PC slot: an item index and its quantity, with no key applied. Index 0 is an
    /// empty slot.
    /// </summary>
    public class ItemData : PropertyChangedBase
    {
        private ushort _itemIndex;
        private ushort _quantity;

        public ushort ItemIndex
        {
            get { return _itemIndex; }
            set
            {
                _itemIndex = value;
                NotifyOfPropertyChange(() => ItemIndex);
            }
        }

        public ushort Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                NotifyOfPropertyChange(() => Quantity);
            }
        }
    }
}
