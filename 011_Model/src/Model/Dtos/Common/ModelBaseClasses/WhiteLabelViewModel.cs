/*
 * Abstract base that gives view models a white label URL, styling, a logo and a domain flag.
 */
namespace CalmeMex.Model.Common.ViewModelBase
{
    public abstract class WhiteLabelViewModel
    {
        public string WhiteLabelUrl { get; set; }
        public string Css { get; set; }
        public string Logo { get; set; }
        public bool DomainIsWhiteLabelled { get; set; }
    }
}
