/*
 * Scales the actor view's label font, image width and column width from App screen size, so layout
 * follows the device rather than fixed values.
 */
using System;
using Xamarin.Forms;

namespace Modie
{
    public partial class ActoresView : ContentView
    {
        public ActoresView()
        {
            // Must run first, because the named elements used below are created here.
            InitializeComponent();
            lblNombreActor.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.025;
            imgActor.WidthRequest = Convert.ToDouble(App.ScreenWidth) * 0.30;
            // For example, a 400-unit screen width gives a 140-unit column around a 120-unit
            // image.
            ColumActores.Width = Convert.ToDouble(App.ScreenWidth) * 0.35;
        }
    }
}
