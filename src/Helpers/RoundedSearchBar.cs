/*
 * SearchBar subclass with an empty constructor, so it can be told apart by type.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public class RoundedSearchBar : SearchBar
    {
        public RoundedSearchBar()
        {

        }
    }
}
