/*
 * Carries a control text and a bookmark attribute alongside the inherited string-matching
 * settings.
 */
using System;


namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto
{
    public class BookmarkMatchOptions : StringMatchOptions
    {
        public string ControlText { get; set; }
        public BookmarkAttribute Attribute { get; set; }
    }
} 
