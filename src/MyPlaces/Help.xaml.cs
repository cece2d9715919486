/*
 * Shows help topics as pop-up prompts on a phone page. Each handler builds a fresh Coding4Fun
 * MessagePrompt whose title and body text come from the app's localized resources, wraps the body
 * in a TextBlock, centres the prompt vertically and shows it. The handlers share no state, so the
 * five topics behave independently and repeated taps simply open new prompts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Coding4Fun.Toolkit.Controls;
using Microsoft.Phone.Controls;

namespace MyPlaces
{
    public partial class Help : PhoneApplicationPage
    {
        public Help()
        {
            // Loads the page's XAML layout; it must run before any named elements or event wiring
            // from markup exist.
            InitializeComponent();
        }

        /// <summary>
        /// Opens the about-app prompt; sender and event arguments are ignored, so any tapped
        /// element gives the same text.
        /// </summary>
        private void About_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Built anew on each tap, so nothing is kept after return; the body TextBlock wraps so
            // long help text stays within the prompt's width rather than running off one line.
            MessagePrompt messagePrompt = new MessagePrompt
            {
                Title = MyPlaces.Resources.AppResources.HelpAboutAppTitle,
                Body = new TextBlock()
                {
                    Text = MyPlaces.Resources.AppResources.HelpAboutAppText,
                    TextWrapping = TextWrapping.Wrap
                },
                VerticalAlignment = VerticalAlignment.Center,
            };

            messagePrompt.Show();
        }
        /// <summary>
        /// Same pattern as the about prompt, using the map-usage title and text resources.
        /// </summary>
        private void Map_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MessagePrompt messagePrompt = new MessagePrompt
            {
                Title = MyPlaces.Resources.AppResources.HelpUsingMapTitle,
                Body = new TextBlock()
                {
                    Text = MyPlaces.Resources.AppResources.HelpUsingMapText,
                    TextWrapping = TextWrapping.Wrap
                },
                VerticalAlignment = VerticalAlignment.Center,
            };

            messagePrompt.Show();
        }
        /// <summary>
        /// Same pattern, with the Flickr photos help strings.
        /// </summary>
        private void Flickr_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MessagePrompt messagePrompt = new MessagePrompt
            {
                Title = MyPlaces.Resources.AppResources.HelpFlickrPhotosTitle,
                Body = new TextBlock()
                {
                    Text = MyPlaces.Resources.AppResources.HelpFlickrPhotosText,
                    TextWrapping = TextWrapping.Wrap
                },
                VerticalAlignment = VerticalAlignment.Center,
            };

            messagePrompt.Show();
        }
        /// <summary>
        /// Same pattern, with the saving-places help strings.
        /// </summary>
        private void Favourite_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MessagePrompt messagePrompt = new MessagePrompt
            {
                Title = MyPlaces.Resources.AppResources.HelpSavingPlacesTitle,
                Body = new TextBlock()
                {
                    Text = MyPlaces.Resources.AppResources.HelpSavingPlacesText,
                    TextWrapping = TextWrapping.Wrap
                },
                VerticalAlignment = VerticalAlignment.Center,
            };

            messagePrompt.Show();
        }
        /// <summary>
        /// Same pattern, with the settings help strings.
        /// </summary>
        private void Settings_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MessagePrompt messagePrompt = new MessagePrompt
            {
                Title = MyPlaces.Resources.AppResources.HelpSettingsAppTitle,
                Body = new TextBlock()
                {
                    Text = MyPlaces.Resources.AppResources.HelpSettingsAppText,
                    TextWrapping = TextWrapping.Wrap
                },
                VerticalAlignment = VerticalAlignment.Center,
            };

            messagePrompt.Show();
        }
    }
}
