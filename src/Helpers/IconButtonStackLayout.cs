/*
 * Stacked menu tile with a round icon button above an upper-cased caption. A click creates a page
 * of the stored type and pushes it onto the layout's navigation stack.
 */
using System;
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public class IconButtonStackLayout : StackLayout
    {
        public Type TargetType { get; set; }
        public Iconlabel Iconlabel;
        public ButtonWithoutShadow ButtonWithoutShadow;

        public IconButtonStackLayout(string title, string imagePath, Type targetType)
        {
            // Any exception during construction is swallowed, leaving the tile with only the
            // children added before the failure; for example, a null title throws in Iconlabel
            // before either child is added.
            try
            {
                Iconlabel = new Iconlabel(title);
                ButtonWithoutShadow = new ButtonWithoutShadow(imagePath);
                HorizontalOptions = LayoutOptions.CenterAndExpand;
                VerticalOptions = LayoutOptions.Start;
                Children.Add(ButtonWithoutShadow);
                Children.Add(Iconlabel);
                TargetType = targetType;
                ButtonWithoutShadow.Clicked += ButtonWithoutShadow_Clicked;
            }
            catch (Exception)
            {
            }
        }

        private async void ButtonWithoutShadow_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Activator needs a public parameterless constructor, and the cast needs
                // TargetType to derive from Page. If either fails, or navigation throws, the catch
                // drops the error and no page opens. The push is not animated.
                Page page = (Page)Activator.CreateInstance(TargetType);
                await Navigation.PushAsync(page, false);
            }
            catch (Exception)
            {
            }
        }
    }
}
