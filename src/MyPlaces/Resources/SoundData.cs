/*
 * Holds a sound's title and file path as a plain data pair; both stay null until assigned, and
 * neither setter checks its value.
 */
namespace MyPlaces
{
    public class SoundData
    {
        string mTitle;
        string mFilePath;

        public string Title
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;
            }
        }

        public string FilePath
        {
            get
            {
                return mFilePath;
            }
            set
            {
                mFilePath = value;
            }
        }
    }
}
