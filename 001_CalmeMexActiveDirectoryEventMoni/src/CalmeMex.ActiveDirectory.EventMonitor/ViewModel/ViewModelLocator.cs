/*
 * Points the common service locator at the SimpleIoc default container and registers MainViewModel
 * there.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace CalmeMex.ActiveDirectory.EventMonitor.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        /// <summary>
        /// This works only after the constructor has set the locator provider.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public static void Cleanup()
        {
        }
    }
}
