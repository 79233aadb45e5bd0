namespace CalmeMex.ActiveDirectory.EventMonitor.ViewModel
{
    public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {

        }
    }
}
