/*
 * Entry subclass with no members of its own, so it can be told apart by type.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{

    public class MyEntry : Entry
    {
    }
}
