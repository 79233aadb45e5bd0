/*
 * Carries the outcome of starting a process: success flag, error text, the started Process and a
 * missing-file flag.
 */
using System.Diagnostics;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

public class StartProcessResult
{
    public bool Ok { get; set; }
    
    public string ErrorMessage { get; set; }

    public Process Process { get; set; }

    public bool FileNotFound { get; set; }
}
