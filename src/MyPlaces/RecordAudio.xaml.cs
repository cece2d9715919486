/*
 * A Windows Phone page records microphone audio, keeps each take as a temporary WAV file in
 * isolated storage for playback, and on save renames it and hands it back through the static
 * soundNote. Checking the record toggle starts the recorder. Unchecking it stops the recorder,
 * writes the buffer to a new temp file, binds the player to that file and shows the save button.
 * Saving opens a name prompt. Confirming it moves the temp file to a timestamp name, sets
 * soundNote and navigates back. _audioStream stays open as the player's source until a new take
 * replaces it or the save closes it.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Coding4Fun.Toolkit.Audio;
using Coding4Fun.Toolkit.Audio.Helpers;
using Coding4Fun.Toolkit.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using MyPlaces.Resources;

namespace MyPlaces
{
    public partial class RecordAudio : PhoneApplicationPage
    {
        private MicrophoneRecorder _recorder = new MicrophoneRecorder();
        private IsolatedStorageFileStream _audioStream = null;
        private string tempFileName;

        /// <summary>
        /// Shared with other pages as the result of this page. It is null unless a save on the
        /// current visit completed.
        /// </summary>
        public static SoundData soundNote = new SoundData();

        public RecordAudio()
        {
            InitializeComponent();
            BuildLocalizedApplicationBar();
        }

        private void BuildLocalizedApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            // create an appbar button
            ApplicationBarIconButton appBarSaveButton =
                new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.disk.png",
                                                     UriKind.Relative));
            appBarSaveButton.Text = AppResources.saveSoundButtonText;
            ApplicationBar.Buttons.Add(appBarSaveButton);
            appBarSaveButton.Click += appBarSaveButton_Click;
            // Hidden until a recording exists; RecordAudioUnchecked makes it visible.
            ApplicationBar.IsVisible = false;
        }

        private void appBarSaveButton_Click(object sender, EventArgs e)
        {
            //Show filename popup when the save button is clicked
            InputPrompt fileName = new InputPrompt();
            fileName.Title = AppResources.FileNameTitleText;
            fileName.Message = AppResources.FileNameMessageText;
            fileName.Completed += fileName_Completed;
            fileName.Show();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Cleared on arrival so that backing out without saving leaves the caller seeing null.
            soundNote = null;
        }

        void fileName_Completed(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            //Process popup results and perform file operation
            if (e.PopUpResult == PopUpResult.Ok)
            {
                soundNote = null;
                SoundData sound = new SoundData();
                // The stored name is the current time as a file time plus ".wav". The title the
                // user typed is kept only in Title.
                sound.FilePath = string.Format("{0}.wav", DateTime.Now.ToFileTime());
                sound.Title = e.Result;
                //Move recording from temp to persistent storage
                using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The player and the open temp stream must let go of the file before it is
                    // moved.
                    AudioPlayer.Source = null;
                    _audioStream.Dispose();
                    iso.MoveFile(tempFileName, sound.FilePath);
                    // After a successful move the temp name normally no longer exists, so it is
                    // deleted only if it is still present.
                    if (iso.FileExists(tempFileName))
                        iso.DeleteFile(tempFileName);
                    soundNote = sound;
                }
                if (this.NavigationService.CanGoBack)
                    this.NavigationService.GoBack();
            }
        }

        private void RecordAudioChecked(object sender, RoutedEventArgs e)
        {
            RotateCircle.Begin();
            //Cannot playback while recording
            PlayAudio.IsEnabled = false;
            PlayAudio.Visibility = Visibility.Collapsed;
            _recorder.Start();
            RecordButton.Content = AppResources.RecordingText;
        }

        private void RecordAudioUnchecked(object sender, RoutedEventArgs e)
        {
            _recorder.Stop();
            RecordButton.Content = AppResources.recordButtonText;
            PlayAudio.Visibility = Visibility.Visible;
            PlayAudio.IsEnabled = true;
            ApplicationBar.IsVisible = true;
            RotateCircle.Stop();
            // SaveTempAudio returns without doing anything when the recorder produced no buffer.
            SaveTempAudio(_recorder.Buffer);
        }

        private void SaveTempAudio(MemoryStream buffer)
        {
            if (buffer == null)
                return;

            // A previous take is still attached to the player. It is stopped, detached and closed
            // before its file is deleted below.
            if (_audioStream != null)
            {
                AudioPlayer.Stop();
                AudioPlayer.Source = null;
                _audioStream.Dispose();
            }

            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Deleting the last temp file means repeated recordings leave at most one temp
                // file behind.
                if (tempFileName != null)
                    iso.DeleteFile(tempFileName);
                tempFileName = string.Format("{0}.wav", DateTime.Now.ToFileTime());
                // The raw samples are wrapped as a mono (1 channel), 16-bit WAV at the recorder's
                // sample rate.
                byte[] data = buffer.GetWavAsByteArray(_recorder.SampleRate, 1, 16);
                // Not in a using block: the player reads from this stream, so it stays open until
                // the next take or the save.
                _audioStream = iso.CreateFile(tempFileName);
                _audioStream.Write(data, 0, data.Length);
                AudioPlayer.SetSource(_audioStream);
            }
        }

        private void PlayAudio_Click(object sender, RoutedEventArgs e)
        {
            AudioPlayer.Play();

            // Click fires after the toggle has changed state, so a click that unchecks it stops
            // the playback just started.
            if (PlayAudio.IsChecked == false)
            {
                AudioPlayer.Stop();
            }
        }

        private void PlayAudio_Checked(object sender, RoutedEventArgs e)
        {
            PlayAudio.Content = AppResources.StopPlayingText;
        }

        private void PlayAudio_Unchecked(object sender, RoutedEventArgs e)
        {
            PlayAudio.Content = AppResources.playButtonText;
            // Needed when MediaEnded calls this directly, so the toggle returns to its unchecked,
            // play state.
            PlayAudio.IsChecked = false;
        }

        private void AudioPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            AudioPlayer.Stop();
            // Resets the toggle's label and state once playback finishes on its own.
            PlayAudio_Unchecked(PlayAudio, null);
        }
    }
}
