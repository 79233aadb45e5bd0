// Stand-in for MvvmLightLibs' GalaSoft.MvvmLight.ViewModelBase (not served): the base class of 001's MainViewModel, which uses none of
// its members.
namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase
    {
    }
}
