/*
 * Works like the icon converter but returns the matching Gen3Pokemon's Image data: null or 0 gives
 * null, a Pokemon_Id row in the shared session gives its image bytes, and a missing row gives the
 * embedded unknown.png.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using PokeCrafter.Domain;

namespace PokeCrafter.Context.Gen3.Converter
{
    public class PokemonSpeciesToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if(value == null)
                return null;

            var id = System.Convert.ToUInt16(value);
            if(id == 0)
                return null;

            var session = AppData.Session;
            // The transaction only wraps the read; it is disposed on each return path without a
            // Commit.
            using(var transaction = AppData.Session.BeginTransaction())
            {
                // Take(1) asks the database for at most one row, and FirstOrDefault gives null
                // when there is none.
                var pokemon = session.QueryOver<Gen3Pokemon>()
                    .Where(u => u.Pokemon_Id == id)
                    .Take(1)
                    .List()
                    .FirstOrDefault();

                if(pokemon != null)
                {
                    return pokemon.Image.Data;
                }

                var myAssembly = Assembly.GetExecutingAssembly();
                using(var resourceStream = myAssembly.GetManifestResourceStream("PokeCrafter.Resources.unknown.png"))
                using(var memoryStream = new MemoryStream())
                {
                    // The fallback bytes are copied out of the resource stream again on every
                    // call.
                    resourceStream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
