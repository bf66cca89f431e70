/*
 * Sizes the actor cell's label font and column from App screen dimensions after the XAML loads.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modie
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActoresViewCell : ViewCell
    {
        public ActoresViewCell()
        {
            InitializeComponent();

            lblNombreActor.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.03;
            // For example, an 800-unit screen height gives a 24-point font, and a 400-unit width
            // gives a 100-unit column.
            ColumActores.Width = Convert.ToDouble(App.ScreenWidth) * 0.25;
        }
    }
}
