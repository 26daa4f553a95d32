/*
 * WPF converter from an item index to image bytes: null or 0 gives null (no image), an index found
 * in SaveEditorViewModel.ItemsListCache gives that item's image data, and any other index gives
 * the embedded unknown.png.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using PokeCrafter.Domain;
using System.Collections.Generic;

namespace PokeCrafter.Context.Gen3.Converter
{
    public class ItemIndexToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if(value == null)
                return null;

            // ToUInt16 throws OverflowException for negative values and for values above 65535.
            var index = System.Convert.ToUInt16(value);

            if(index == 0)
                return null;
            
            var item = SaveEditorViewModel.ItemsListCache.Where(u => u.Item_Id == index).FirstOrDefault();

            if(item != null)
            {
                return item.Image.Data;
            }

            // The fallback is read from the resource on every call, so each unknown index gets a
            // fresh byte array.
            var myAssembly = Assembly.GetExecutingAssembly();
            using(var resourceStream = myAssembly.GetManifestResourceStream("PokeCrafter.Resources.unknown.png"))
            using(var memoryStream = new MemoryStream())
            {
                resourceStream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
