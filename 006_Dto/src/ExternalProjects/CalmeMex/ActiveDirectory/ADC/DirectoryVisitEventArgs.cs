/*
 * Carries the directory object reached during a visit, with typed views that cast it to an OU,
 * group or user DTO, and a flag telling first visits apart from repeat ones.
 */
using CalmeMex.ActiveDirectory.Dto;

namespace CalmeMex.ActiveDirectory.ADC
{
    public class DirectoryVisitEventArgs
    {
        public AdObjectDto VisitedAdObject { get; set; }

        /// <summary>
        /// Each typed view uses an as cast, so it yields null when the object is not that DTO type.
        /// </summary>
        public AdOuDto VisitedOu => VisitedAdObject as AdOuDto;

        public AdGroupDto VisitedGroup => VisitedAdObject as AdGroupDto;

        public AdUserDto VisitedUser => VisitedAdObject as AdUserDto;

        public bool FirstVisit { get; set; }


        public DirectoryVisitEventArgs(AdObjectDto objectDto)
        {
            this.VisitedAdObject = objectDto;
            this.FirstVisit = true;
        }

        public DirectoryVisitEventArgs(AdObjectDto objectDto, bool firstVisit)
        {
            this.VisitedAdObject = objectDto;
            this.FirstVisit = firstVisit;
        }
    }
}
