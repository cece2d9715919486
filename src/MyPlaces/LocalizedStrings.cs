/*
 * Exposes one shared string resource set to whatever binds to it.
 */
namespace MyPlaces
{
        /// <summary>
        /// Provides access to string resources.
        /// </summary>
        public class LocalizedStrings
        {
            /// <summary>
            /// Static, so every instance returns the same resource object.
            /// </summary>
            private static MyPlaces.Resources.AppResources _localizedResources = new MyPlaces.Resources.AppResources();

            public MyPlaces.Resources.AppResources LocalizedResources { get { return _localizedResources; } }
        }
}
