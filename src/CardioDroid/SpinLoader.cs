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

        /// <summary>
        /// Shows the dialog again, e.g. after Dismiss, without blocking the calling thread.
        /// </summary>
        public void Show()
        {
            _loading.Show();
        }

        public void Dismiss()
        {
            _loading.Dismiss();
        }
    }
}
