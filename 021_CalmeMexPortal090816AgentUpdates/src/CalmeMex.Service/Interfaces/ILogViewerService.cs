/*
 * Returns lists of LoggingEvent, either all at once or paged by skip and take, with an overload
 * that also takes a string level.
 */
using CalmeMex.EF.SqlServer.Logging;
using System.Collections.Generic;

namespace CalmeMex.Service.Interfaces
{
    public interface ILogViewerService
    {
        List<LoggingEvent> GetLogEvents();
        List<LoggingEvent> GetLogEvents(int skip, int take);
        List<LoggingEvent> GetLogEvents(string level, int skip, int take);
    }
}
