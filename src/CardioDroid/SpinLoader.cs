using Android.App;
using Android.Content;

namespace CardioDroid
{
    public class SpinLoader
    {
        private ProgressDialog _loading;

        /// <summary>
        /// The dialog is shown as soon as the loader is built.
        /// </summary>
        public SpinLoader(Activity ctx)
        {
            _loading = new ProgressDialog(ctx);
            _loading.SetMessage("Loading. Please wait...");
            _loading.SetTitle(string.Empty);
            _loading.Indeterminate = true;
            _loading.Show();
        }

        public void Show()
        {
            // Spins for as long as the dialog is visible, blocking the calling thread.
            while (_loading.IsShowing)
            {
                continue;
            }
        }

        public void Dismiss()
        {
            _loading.Dismiss();
        }
    }
}
