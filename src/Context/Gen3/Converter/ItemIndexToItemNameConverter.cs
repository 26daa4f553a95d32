/*
 * Turns an item index into display text: "Empty" for null or 0, the cached item's Name when
 * ItemsListCache has that Item_Id, otherwise "Unknown".
 */
using System;
using System.Globalization;
using System.Linq;
using PokeCrafter.Domain;
using System.Windows.Data;

namespace PokeCrafter.Context.Gen3.Converter
{
    public class ItemIndexToItemNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if(value == null)
                return "Empty";

            // This parses to a signed Int16, so values above 32767 throw OverflowException before
            // the lookup runs.
            var index = System.Convert.ToInt16(value);

            if(index == 0)
                return "Empty";

            var item = SaveEditorViewModel.ItemsListCache.Where(u => u.Item_Id == index).FirstOrDefault();

            if(item != null)
            {
                return item.Name;
            }

            return "Unknown";
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
