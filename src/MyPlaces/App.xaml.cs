/*
 * Creates the root frame with its language and flow direction taken from the resources, and makes
 * it the visual root only on its first navigation, unhooking the handler so later navigations
 * leave it alone.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using MyPlaces.Resources;

namespace MyPlaces
{
    public partial class App : Application
    {
        private PhoneApplicationFrame rootFrame;

        public App()
        {
            InitializeComponent();

            rootFrame = new PhoneApplicationFrame();
            rootFrame.Navigated += CompleteInitializePhoneApplication;
            rootFrame.Language = XmlLanguage.GetLanguage(AppResources.ResourceLanguage);
            // Enum.Parse throws unless the resource string is a FlowDirection name, such as
            // LeftToRight.
            rootFrame.FlowDirection = (FlowDirection)Enum.Parse(typeof(FlowDirection), AppResources.ResourceFlowDirection);
        }

        // Show the frame once the first page has been navigated to
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            RootVisual = rootFrame;
            rootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
