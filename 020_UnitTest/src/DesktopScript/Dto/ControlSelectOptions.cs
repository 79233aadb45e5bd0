/*
 * Extends the inherited string matching with a control class, an index and an optional control ID,
 * so selections made by index alone or by ID alone match any control text.
 */
using Antlr4.Runtime.Misc;
using System;
using System.Diagnostics.CodeAnalysis;


namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto
{
    public class ControlSelectOptions : StringMatchOptions
    {
        public WindowControlClass ControlClass { get; set; }
        public string CustomControlClass { get; set; }
        public int Index { get; set; }
        public int? ControlId { get; set; }
        /// <summary>
        /// True only for a positive index with no ID and an empty pattern, e.g. Index 2 with a null
        /// pattern.
        /// </summary>
        public bool IndexOnlyMatch => Index > 0 && !ControlId.HasValue && string.IsNullOrEmpty(ControlContentPattern);
        /// <summary>
        /// Index 0 plus an ID and an empty pattern means the ID alone selects the control.
        /// </summary>
        public bool ControlIdOnlyMatch => Index == 0 && ControlId.HasValue && string.IsNullOrEmpty(ControlContentPattern);
        public bool ControlClassIs(string realClassName)
        {
            return WindowControlClassHelper.FromRealClassName(realClassName) == ControlClass;
        }
        public override string ToString()
        {
            return $"({ControlClass} {ContentMatch} '{ControlContentPattern}')[{Index}][ID {ControlId}]";
        } 
        public override bool IsMatchFor(string controlText)
        {
            // Index-only and ID-only selections accept any text and skip the inherited pattern
            // check.
            if (IndexOnlyMatch || ControlIdOnlyMatch) return true;
            return base.IsMatchFor(controlText);
        }
    }
} 
